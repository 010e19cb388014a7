using UnityEngine;

//Not really a combat popup, more of a Codex panel, just placed here for convenience.
public class SkillsPanel : CodexPanel
{
	public SkillsGrid skillGrid;

	public void OnEnable()
	{
		// Skills reload on every enable, so the list follows the current skill table.
		skillGrid.LoadSkills();
	}
}
