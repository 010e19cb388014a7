using UnityEngine;

//Not really a combat popup, more of a Codex panel, just placed here for convenience.
public class ProfilePanel : CodexPanel
{
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh levelLabel;
	public ProgressBar xpBar;

	public void OnEnable()
	{
		// XP is shown relative to the current level's base, so the bar fills from zero to the
		// amount needed for the next level.
		int xp = Managers.Player.XP - Managers.Player.BaseXP;
		int nextXp = Managers.Player.NextXP - Managers.Player.BaseXP;
		nameLabel.text = "" + Managers.Player.PlayerName;
		levelLabel.text = "Level " + Managers.Player.Level;
		// Resetting to zero first makes the bar start from empty each time the panel opens, so the
		// next value is shown from a fresh start.
		xpBar.SetValue(0, 1);
		xpBar.SetValue(xp, nextXp);
		xpBar.SetText(xp + " / " + nextXp);
	}
}
