using UnityEngine;

/// <summary>
/// Combat info tooltip.
/// This controls a tooltip-like popup that displays combat
/// unit info when you tap on their faces in a multiplayer
/// match. There's one of these for both the opponent and
/// the local player.
/// </summary>
public class CombatInfoTooltip : MonoBehaviour
{
	public tk2dTextMesh healthLabel;
	public tk2dTextMesh maxHealthLabel;
	public ProgressBar healthBar;
	public tk2dSprite frame;
	public GameObject healthPanel;
	
	[SerializeField]
	private HealthLevel[] HealthLevels = new HealthLevel[0];
	
	[System.Serializable]
	private class HealthLevel
	{
		public int HealthCap = 30;
		public float Divisor = 5;
		public Color BarColor = Color.black;
	}
	
	/// <summary>
	/// Update the info to display for the provided health values in this frame
	/// </summary>
	public void update(int health, int maxHealth)
	{
		if (health < 0) health = 0;
		
		// Update health
		if (healthLabel != null)
		{
			healthLabel.text = "" + health;
		}
		
		// Update max health
		if (maxHealthLabel != null)
		{
			maxHealthLabel.text = "/" + maxHealth;
		}
		
		// Update health bar
		healthBar.SetValue(health, maxHealth);
		
		// hide health panel at max health
		healthPanel.SetActive(health < maxHealth);
		
		var divisor = 0f;
		var barColor = Color.black;
		for (int i = 0; i < HealthLevels.Length; i++)
		{
			// Walks the levels in array order and stops at the first cap above maxHealth, so
			// levels should be sorted by HealthCap. If none is larger, the last level applies;
			// with an empty array it stays 0 and black. The values are not used after the loop.
			divisor = HealthLevels[i].Divisor;
			barColor = HealthLevels[i].BarColor;
			if (HealthLevels[i].HealthCap > maxHealth) break; // we set the default values before this health cap is reached
		}
	} //end update	
	
	public void update(int health, int maxHealth, int preDamageHealth)
	{
		// Shows the health from before the hit; the health argument is ignored.
		update(preDamageHealth, maxHealth);
	}	

	/// <summary>
	/// This info panel is for the attacker or the defender
	/// </summary>
	public void setDirection(bool attacker)
	{
		if (attacker)
		{
			if (frame != null)
			{
				frame.transform.localScale = Vector3.one;
				frame.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			if (frame != null)
			{
				frame.transform.localScale = new Vector3(-1, 1, 1);
				// A mirrored frame pivots around its origin, so it is moved 15 units left to line
				// up again.
				frame.transform.localPosition = new Vector3(-15, 0, 0);
			}
		}
	}

} // end CombatInfoTooltip
