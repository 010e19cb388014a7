/*
 * Popup hosting the infopedia tabs: cards, equipment, skills and events, plus a detail panel for
 * one unit or item. OpenPopup fills every list, resets to the cards tab when needed and activates
 * the current panel; the Open* entry points call it first and then move to a specific page. Header
 * taps switch tabs at once through JumpTo. Moves to and from the detail panel slide through
 * TransitionTo, and ActivateNav hides navigation only while the detail panel is showing.
 * currentPanel is the state shared by all of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfopediaPopup : Popup
{
	[SerializeField]
	private GeneralFilterPopup filterPanel;
	
	//The header buttons and linked panels

	[SerializeField]
    private InfoPair CardsInfoPair;
	[SerializeField]
    private InfoPair EquipInfoPair;
	[SerializeField]
    private InfoPair SkillInfoPair;
	[SerializeField]
    private InfoPair EventInfoPair;
	
	//Third panel
	[SerializeField]
	private UnitInfopediaPanel UnitPanel;
	
	[SerializeField]
	private GameObject Navigation;
	
	private InfopediaPanel currentPanel;
	/// <summary>
	/// Ensures the header buttons are shifted only once across repeated openings.
	/// </summary>
	private bool headerButtonsShifted = false;
    
	//Strings for button sprites
	private string activeButtonSprite = "generic_button_amber";
	private string inactiveButtonSprite = "generic_button_blue";
	
	protected override void Awake()
	{
		base.Awake();
		currentPanel = CardsInfoPair.Panel; 
		SetActiveButton(CardsInfoPair.ButtonSprite);
	}

	#region Data Loading

	/// <summary>
	/// When raids are not displayed, hides the events header button and moves the other three right
	/// by 120 world units.
	/// </summary>
	private void UpdateRaidDisplay()
	{
		if (!Managers.Raid.IsDisplayed && !headerButtonsShifted)
		{
			headerButtonsShifted = true;
			EventInfoPair.ButtonSprite.gameObject.SetActive(false);
			
			Vector3 offset = new Vector3(120,0,0);
			
			//shift the others
			CardsInfoPair.ButtonSprite.transform.position += offset;
			EquipInfoPair.ButtonSprite.transform.position += offset;
			SkillInfoPair.ButtonSprite.transform.position += offset;
		}
	}
	
	private void LoadCards() {
		//Generate card list and sort it
		List<Tyrant.Data.Card> cards = Managers.Card.GetPlayerAttainableCards();
		// Orders by Fusion, then Rarity, then ID, each ascending. Compare-by-subtraction relies on
		// the differences fitting in an int.
		cards.Sort(delegate(Tyrant.Data.Card a, Tyrant.Data.Card b) {
			int compare = a.Fusion - b.Fusion;
			if (compare != 0) {
				return compare;
			}
			compare = a.Rarity - b.Rarity;
			if (compare != 0) {
				return compare;
			}
			compare = a.ID - b.ID;
			return compare;
		});
		
		//Filter card list
		List<DorvaDex.Data.DataObject> filtered = new List<DorvaDex.Data.DataObject>(cards.Count);
		foreach (Tyrant.Data.Card card in cards) {
			// Cards are matched against their level 1 stats.
			if (filterPanel.Filter.Matches(card, card.getLevel(1))) {
				filtered.Add(card);
			}
		}
		
		CardsInfoPair.Panel.LoadData(filtered);
	}
	
	private void LoadEquipment() {
		//Generate equipment list and sort it
		List<ServiceEquipmentData> equipment = Managers.Equipment.getEquipmentData();
		equipment.Sort(delegate(ServiceEquipmentData x, ServiceEquipmentData y)
		{
			// Null entries sort first; the rest sort by rarity, then by name.
			if (x == null && y == null) return 0;
			else if (x == null) return -1;
			else if (y == null) return 1;
			if (x.Rarity.CompareTo(y.Rarity) != 0) {
				return x.Rarity.CompareTo(y.Rarity);
			}
			return x.Name.CompareTo(y.Name);
		});
		
		//Filter equipment list
		List<DorvaDex.Data.DataObject> filtered = new List<DorvaDex.Data.DataObject>(equipment.Count);
		foreach (ServiceEquipmentData gear in equipment) {
			if (filterPanel.Filter.Matches(gear)) {
				filtered.Add(gear);
			}
		}
		
		EquipInfoPair.Panel.LoadData(filtered);
	}
	#endregion
	
	public override void OpenPopup() 
	{
		// Any filter change reloads both the card and equipment lists, leaving the skill and event
		// lists untouched.
		filterPanel.callback = () => {LoadCards();LoadEquipment();}; //reload on filter change
        filterPanel.Filter.FusionLevel = 0;
		UpdateRaidDisplay();
		LoadCards();
		LoadEquipment();

        //Get skills
        List<Tyrant.Data.SkillType> skillList = Managers.Card.GetVisibleSkills();
        List<DorvaDex.Data.DataObject> returnList = DorvaDex.Data.DataObject.convertDataList<Tyrant.Data.SkillType>(skillList);
        SkillInfoPair.Panel.LoadData(returnList);

        // The events list is loaded only when raids are enabled, so otherwise it keeps whatever it
        // held before.
        if (Managers.Raid.RaidsEnabled)
        {
            returnList = DorvaDex.Data.DataObject.convertDataList<ServiceRaidData>(Managers.Raid.CurrentRaids);
            EventInfoPair.Panel.LoadData(returnList);
        }

        // All panels are disabled first, so exactly the one activated below is visible.
        DeactivatePanels();
		//Activate the current panel 
		if (currentPanel == null || currentPanel == UnitPanel)
		{
			currentPanel = CardsInfoPair.Panel;
			SetActiveButton(CardsInfoPair.ButtonSprite);
		}
		
		currentPanel.Activate();
		ActivateNav(true);
		
		base.OpenPopup();
	}
	
	public void OpenUnit(int unit_id)
	{
		// OpenPopup runs first so the lists are loaded and a list panel is current before the
		// transition to the detail page.
		OpenPopup();
		filterPanel.gameObject.SetActive(false);
		
		OpenCard(Managers.Card.GetCardByID(unit_id));
	}
	
	public void OpenItem(int item_id)
	{
		OpenPopup();
		filterPanel.gameObject.SetActive(false);
		
		OpenEquipment(Managers.Equipment.getEquipmentByID(item_id));
	}
	
	public void OpenRaid(int raid_id) 
	{
		OpenPopup();
		JumpTo(EventInfoPair.Panel);
		// If no current raid has this ID, the events tab still shows, but the header highlight
		// does not move to it.
		ServiceRaidData tapped = Managers.Raid.CurrentRaids.Find(r=>r.RaidID == raid_id);
		if (tapped != null)
		{
			(EventInfoPair.Panel as EventInfoPanel).onViewRaid(tapped);
			SetActiveButton(EventInfoPair.ButtonSprite);
		}
	}

	public override void ClosePopup() 
	{
		base.ClosePopup();
		Managers.Audio.PlaySound(CloseTappedSound);
	}

	private void DeactivatePanels()
	{
		CardsInfoPair.Panel.gameObject.SetActive(false);
		EquipInfoPair.Panel.gameObject.SetActive(false);
		SkillInfoPair.Panel.gameObject.SetActive(false);
		EventInfoPair.Panel.gameObject.SetActive(false);
		
		UnitPanel.gameObject.SetActive(false);
	}

	private void SetActiveButton(tk2dBaseSprite button)
	{
		//reset all buttons
		CardsInfoPair.ButtonSprite.SetSprite(inactiveButtonSprite);
		EquipInfoPair.ButtonSprite.SetSprite(inactiveButtonSprite);
		SkillInfoPair.ButtonSprite.SetSprite(inactiveButtonSprite);
		EventInfoPair.ButtonSprite.SetSprite(inactiveButtonSprite);
		//set the desired
		button.SetSprite(activeButtonSprite);
	}
	
	private void ActivateNav(bool isActive)
	{
		if (Navigation != null)
		{
			Navigation.SetActive(isActive);
		}
	}
	
	
	private void JumpTo(InfopediaPanel panel) {
		//switch immediately from currentPanel -> panel
		if (panel != currentPanel)
		{
			// The old panel is disabled and parked at -SlideMagnitude at once, with no animation.
			currentPanel.Deactivate();
			panel.Activate();
			currentPanel = panel;
		}
		ActivateNav(panel!=UnitPanel);
	}
	
	public void TransitionTo(InfopediaPanel panel, int directionalMultiplier = 1)
	{
		//perform slide animation on currentPanel -> panel
		if (panel != currentPanel && currentPanel!=null)
		{
			// The outgoing panel slides off by its own magnitude in the direction given: 1 moves
			// it left, -1 moves it right.
			currentPanel.Deactivate(0-currentPanel.SlideMagnitude*directionalMultiplier);
			// Start point of the incoming panel. With both magnitudes at 1400, this is 1400 + 0 =
			// 1400, which becomes -1400 when the multiplier is -1.
			int middle = (panel.SlideMagnitude + (currentPanel.SlideMagnitude-1400)/2);
			panel.Activate(middle*directionalMultiplier);
			currentPanel = panel;
		}
		ActivateNav(panel!=UnitPanel);
	}
	
	//Specific jump methods
	
	public void OpenEquipment(ServiceEquipmentData item, bool isReversed = false)
	{
		// A null item sends the user back to the equipment tab with a message instead of opening
		// the detail page.
		if (item != null) {
			TransitionTo(UnitPanel);
			UnitPanel.LoadItem(item, isReversed);
		    setTitle(HeaderName + " - " + item.Name);
        }
        else {
            OnTapEquipment();
            Managers.ScreenMgr.Say("That equipment is invalid");
        }
	}
	
	public void OpenCard(Tyrant.Data.Card unit, bool isReversed = false)
	{
		TransitionTo(UnitPanel);
        UnitPanel.LoadUnit(unit, isReversed);
		setTitle(HeaderName + " - " + unit.Name);
	}
	
	public void ReturnToUnits()
	{
		// A multiplier of -1 reverses the slide, so the detail page leaves to the right and the
		// list returns from the left.
		TransitionTo(CardsInfoPair.Panel, -1);
		setTitle(HeaderName);
		SetActiveButton(CardsInfoPair.ButtonSprite);
	}
	
	public void ReturnToEquipment()
	{
		TransitionTo(EquipInfoPair.Panel, -1);
		setTitle(HeaderName);
		SetActiveButton(EquipInfoPair.ButtonSprite);
	}
	
	private void LoadData(InfopediaPanel panel)
	{
		
	}
	
	//Button Presses
	#region buttonTaps
	public void OnTapUnits()
	{
		JumpTo(CardsInfoPair.Panel);
		Managers.Audio.PlaySound(ButtonTappedSound);
		SetActiveButton(CardsInfoPair.ButtonSprite);
	}
	
	public void OnTapEquipment()
	{
		JumpTo(EquipInfoPair.Panel);
		Managers.Audio.PlaySound(ButtonTappedSound);
		SetActiveButton(EquipInfoPair.ButtonSprite);
	}
	
	public void OnTapSkills()
	{
		JumpTo(SkillInfoPair.Panel);
		Managers.Audio.PlaySound(ButtonTappedSound);
		// Only the skills and events taps hide the filter panel; tapping units or equipment does
		// not show it again.
		filterPanel.gameObject.SetActive(false);
		SetActiveButton(SkillInfoPair.ButtonSprite);
	}

	public void OnTapEvents()
	{
		JumpTo(EventInfoPair.Panel);
		Managers.Audio.PlaySound(ButtonTappedSound);
		filterPanel.gameObject.SetActive(false);
		SetActiveButton(EventInfoPair.ButtonSprite);		
	}
	#endregion

	/// <summary>
	/// Links a tab panel to its header button; the attribute lets the pair be set in the Unity
	/// inspector.
	/// </summary>
	[System.Serializable]
	private struct InfoPair
	{
		public InfopediaPanel Panel;
		public tk2dBaseSprite ButtonSprite;
	}
}
