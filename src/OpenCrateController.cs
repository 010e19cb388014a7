/*
 * Holds a crate effect's resource path and an optional callback: PlayVFX spawns that prefab from
 * Resources as a child of this object, and DisplayUnit invokes the callback if one is set.
 */
using UnityEngine;
using System;


public class OpenCrateController : MonoBehaviour 
{
	private string vfxName;
	public Action Callback_DisplayUnit;
	
	public string VFXName
	{
		get{ return vfxName; }
		set{ vfxName = value; }
	}

	private void DisplayUnit()
	{
		if( Callback_DisplayUnit != null )
			Callback_DisplayUnit();
	}

	private void PlayVFX()
	{
		GameObject vfxHolder = Resources.Load(VFXName) as GameObject;
		GameObject tempNode = Instantiate(vfxHolder, transform.position, transform.rotation) as GameObject;
		tempNode.transform.parent = transform;
		// Parenting keeps the world rotation, so the prefab's own local rotation is reapplied
		// relative to this object.
		tempNode.transform.localRotation = vfxHolder.transform.localRotation;
	}
}
