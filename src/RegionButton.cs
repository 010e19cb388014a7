/*
 * Holds a map region's ID, name, state and marker, and reads its mesh renderer's bounds centre or
 * swaps the renderer's material.
 */
using UnityEngine;

public class RegionButton : MonoBehaviour 
{
	public int regionID;
	public string regionName;
	public State state = State.Dark;
	public BattleData marker;

	public Vector3 getCenter()
	{
		return GetComponent<MeshRenderer>().bounds.center;
	}

	public void setMaterial(Material material)
	{
		GetComponent<MeshRenderer>().material = material;
	}

	public enum State
	{
		Dark,
		Danger,
		Safe,
		Recon
	}
}
