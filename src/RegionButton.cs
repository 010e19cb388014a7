using UnityEngine;

/// <summary>
/// A clickable map region whose centre is taken from its mesh bounds.
/// </summary>
public class RegionButton : MonoBehaviour 
{
	public int regionID;
	public string regionName;
	public State state = State.Dark;
	public BattleData marker;

	public Vector3 getCenter()
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();
		return mr.bounds.center;
	}

	public void setMaterial(Material material)
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();
		mr.material = material;
	}

	public enum State
	{
		Dark,
		Danger,
		Safe,
		Recon
	}
}
