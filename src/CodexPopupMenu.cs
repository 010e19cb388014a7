/*
 * Popup that shows one of four codex panels at a time and tracks the visible one in currentPanel.
 * OpenCodex opens the popup, which always shows the profile panel first, and then switches to the
 * panel named by the string; an unrecognised name leaves the profile panel showing.
 */
using UnityEngine;

public class CodexPopupMenu : Popup {
	public ProfilePanel ProfilePanel;
	public CodexUnitPopup UnitsPanel;
	public SkillsPanel SkillsPanel;
	public GameObject RankingsPanel;
	private GameObject currentPanel;

	public static CodexPopupMenu Instance { get; set; }

	
	// Use this for initialization
	protected override void Awake() {
		// Instance is set here, so the static OpenCodex works only after this object has run
		// Awake.
		Instance = this;
		base.Awake ();
	}

	public override void OpenPopup()
	{
		base.OpenPopup ();
		
		onProfileTapped();	
	}

	public override void ClosePopup()
    {


        base.ClosePopup ();
    }

	/// <summary>
	/// The old panel is turned off before the new one is turned on, so only one panel is active.
	/// Picking the same panel again turns it off and on, which runs its OnEnable again, as
	/// CodexUnitPopup relies on.
	/// </summary>
	private void openPanel(GameObject panel)
	{
		if (currentPanel != null) 
		{
			currentPanel.SetActive(false);
		}

		currentPanel = panel;
		panel.SetActive (true);

	}

	private void onProfileTapped()
	{
		openPanel (ProfilePanel.gameObject);
	}

	private void onUnitsTapped()
	{
		openPanel (UnitsPanel.gameObject);
	}

	private void onSkillsTapped()
	{
		openPanel (SkillsPanel.gameObject);
	}

	private void onRankingsTapped()
	{
		openPanel (RankingsPanel.gameObject);
	}

	public static void OpenCodex(string panel)
	{
		Instance.OpenPopup ();

		switch (panel) 
		{
		case "Profile":
			Instance.onProfileTapped();
			break;
		case "Skills":
			Instance.onSkillsTapped();
			break;
		case "Rankings":
			Instance.onRankingsTapped();
			break;
		case "Units":
			Instance.onUnitsTapped();
			break;
		}
	}

}
