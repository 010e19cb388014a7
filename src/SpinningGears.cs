/*
 * On Awake, starts an endless linear iTween rotation of the large gear by 10 about z per loop at
 * GearSpinSpeed; the small gear is not animated here.
 */
using UnityEngine;
using System.Collections;

public class SpinningGears : MonoBehaviour
{
	public tk2dSprite LoadingGearLarge;
	public tk2dSprite LoadingGearSmall;
	public float GearSpinSpeed = 100;

	void Awake () {
		Spin ();
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Spin () {
		Hashtable args = new Hashtable ();
		args.Add ("x", 0);
		args.Add ("y", 0);
		args.Add ("z", 10);
		args.Add ("speed", GearSpinSpeed);
		args.Add ("looptype","loop");
		args.Add ("easetype","linear");
		
		iTween.RotateBy (LoadingGearLarge.gameObject, args);
	}
}
