/*
 * Places a marker on a sphere of the given Radius from a latitude and longitude, tints its ring
 * for hunting battles and broadcasts itself as the selected map target.
 */
using UnityEngine;

public class GlobeMarker : MonoBehaviour
{
	public ParticleSystem ring;
	public float lat;
	public float lon;

	public float Radius = 400;

	public string name
	{
		get;
		private set;
	}
	public int location_id
	{
		get;
		private set;
	}
	public TCombatType battleType
	{
		get;
		private set;
	}
	public string battle_id
	{
		get;
		private set;
	}

	public void setInfo(string name, int location_id, TCombatType battleType, string battle_id, float lat, float lon)
	{
		this.name = name;
		this.location_id = location_id;
		this.battleType = battleType;
		this.battle_id = battle_id;
		lat = Mathf.Deg2Rad * lat;
		// Longitude is negated before conversion, so the markers' east–west direction is mirrored.
		lon = Mathf.Deg2Rad * -lon;

		// Spherical to Cartesian with y up: latitude 0 and longitude 0 give (400, 0, 0), and
		// latitude 90 gives (0, 400, 0).
		Vector3 localPosition = new Vector3 (Radius * Mathf.Cos (lat) * Mathf.Cos (lon), Radius * Mathf.Sin (lat), Radius * Mathf.Cos (lat) * Mathf.Sin (lon));
		
		this.transform.localPosition = localPosition;
		this.gameObject.SetActive (true);

		switch (battleType) 
		{
		case TCombatType.Hunting:
			ring.startColor = new Color (1.0f, 43.0f / 255.0f, 0.0f, 1.0f);
			break;
		case TCombatType.Dungeon:
		case TCombatType.Location:
		default:
			break;
		}
		// The public fields keep the converted radians, with longitude negated, not the degrees
		// passed in.
		this.lat = lat;
		this.lon = lon;
	}

	public float getDistance(Vector3 point)
	{
		// Distance is measured to the world position, not the local position set in setInfo.
		return Vector3.Distance (point, transform.position);
	}

	public void highlightMission()
	{
		Messenger<GlobeMarker>.Broadcast ("MAP_TARGET_SELECTED", this);
	}
}
