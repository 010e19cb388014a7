/*
 * Drives the squad screen for one deck (deck_id), showing its units, power, commander equipment,
 * reserves inventory and repair countdown. The screen has a normal view, an edit view and a scrap
 * view, and each is a layout of four PanelSliders. Refresh is the central redraw and runs on
 * opening, on DECK_UPDATED, on squad selection and on every mode change. While enabled, the popup
 * listens for messages and runs a one-second LocalTimer that calls onUpdateTime. Unit adds,
 * removals and salvage are passed on to the deck and store managers.
 */
using UnityEngine;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;

public class SquadPopup : Popup
{
	public HomeBaseController controller;
	
	public UnitGrid unitGrid;
	public SquadGrid squadGrid;
	public GameObject squadSelectionPanel;
	public UnitGrid reservesGrid;
	public ProgressBar repairTime;
	
	[SerializeField]
	private SquadRepairPanel repairPanel;
	
	public tk2dButton squadButton;
	public GameObject editButton;
	public GameObject editExitButton;
	public GameObject filterButton;
	
	public GeneralFilterPopup filterPanel;
	public GameObject rushWidget;
	public GameObject repairEnergyPanel;
	public GameObject reservesPanel;
	public SquadBox currentSquadBox;
	public tk2dTextMesh rushCostLabel;
	public tk2dTextMesh squadPower;
	public tk2dSprite rushCostIcon;
	
	public UnitInfoThumbnail commanderThumbnail;
	public Popup commanderPopup;
	
	[SerializeField]
	private tk2dTextMesh inventoryLabel;
	
	[SerializeField]
	private EquipmentItem CommanderEquipmentItem;
	
	[SerializeField]
	private GameObject CommanderEquipmentPanel;

	[SerializeField]
	private GameObject scrapCrusherTop;
	[SerializeField]
	private Animation scrapCrusherAnimation;

	private LocalTimer timer;
	private int rushCost;
	private bool isFilterMode;
	/// <summary>
	/// Deck shown by the popup. It is reset to the deck manager's current deck on enable and on
	/// open, and changed by onSquadSelected. SquadBox reads it through getDeckID to choose its
	/// highlight.
	/// </summary>
	private int deck_id = 1;
	private bool isEditMode;
    private bool isScrapMode;
	
	[SerializeField]
	private PanelSlider Navigation;
	
	[SerializeField]
	private PanelSlider Inventory;
	
	[SerializeField]
	private PanelSlider Deck;

	[SerializeField]
	private PanelSlider Salvage;

	/// <summary>
	/// Holds the unit index between onScrapUnit and its confirm callback, onSalvageConfirmed.
	/// </summary>
	private int scrapUnitIndex;

	/// <summary>
	/// Setting either mode clears the other, so these properties never leave edit and scrap both
	/// on.
	/// </summary>
	public bool IsEditMode {
		get { return isEditMode; }
		set { isEditMode = value;  isScrapMode = false; }
	}

	public bool IsScrapMode { 
		get { return isScrapMode; } 
		set { isScrapMode = value; isEditMode = false; }
	}
	
	private void OnEnable()
	{
		deck_id = Managers.Deck.CurrentDeckID;
		Messenger.AddListener("DECK_UPDATED", onDeckUpdated);
		Messenger.AddListener("UPGRADE_CARD_SUCCESS", reservesGrid.LoadInventory );
		Messenger.AddListener("APPLY_TRAIT_SUCCESS", reservesGrid.LoadInventory );
		Messenger<ServiceDeckData>.AddListener("SQUAD_SELECTED", onSquadSelected);
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
		
		// The timer component is added once and reused across enable cycles. NotifyMethod names
		// onUpdateTime as the method to call each one-second interval.
		if ( timer == null ) {
			timer = gameObject.AddComponent<LocalTimer>();
			timer.Interval = (1f);
			timer.NotifyMethod = "onUpdateTime";
		}
		timer.StartTimer();
		
		// Removing the callback before adding it keeps exactly one registration, even though
		// OnEnable runs each time the popup is re-enabled.
		filterPanel.callback -= onFiltersUpdated;
		filterPanel.callback += onFiltersUpdated;
		Refresh();

		if (Managers.Deck.needsRepairs()) {
			repairPanel.GetComponent<NavBarPopout>().Expand();
		}

		// A positive NewTraitID opens the trait popup for the card found at NewTraitUnitIndex.
		if( Managers.Equipment.NewTraitID > 0)
		{
			TraitModificationPopup.Instantiate(Managers.Deck.getCard(Managers.Equipment.NewTraitUnitIndex));
		}
	}
	
	private void OnDisable()
	{
		if ( timer != null ) {
			Messenger.RemoveListener("DECK_UPDATED", onDeckUpdated);
			Messenger<ServiceDeckData>.RemoveListener("SQUAD_SELECTED", onSquadSelected);
			FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
			timer.StopTimer();
		}
		Messenger.RemoveListener("UPGRADE_CARD_SUCCESS", reservesGrid.LoadInventory );
		Messenger.RemoveListener("APPLY_TRAIT_SUCCESS", reservesGrid.LoadInventory );
	}
	
	public override void onShow() {
		controller.setHeliVisible(false);
		CommanderEquipmentPanel.SetActive(Managers.Deck.CommandPodEquipmentEnabled);

		if (scrapCrusherTop != null) {
			scrapCrusherTop.SetActive(true);
		}
	}
	
	public override void onHide() {
		controller.setHeliVisible(true);
		if (scrapCrusherTop != null) {
			scrapCrusherTop.SetActive(false);
		}
	}
	
	/// <summary>
	/// The panel layout depends on the mode: edit shows deck and inventory, scrap shows salvage and
	/// inventory, and normal shows deck and navigation.
	/// </summary>
	public override void OpenPopup()
	{
		if(isEditMode)
		{
			Salvage.SetActiveImmediate(false);
			Deck.SetActiveImmediate(true);
			Inventory.SetActiveImmediate(true);
			Navigation.SetActiveImmediate(false);
		}
        else if (isScrapMode)
        {
            Salvage.SetActiveImmediate(true);
            Deck.SetActiveImmediate(false);
            Inventory.SetActiveImmediate(true);
            Navigation.SetActiveImmediate(false);
        }
		else
		{
			Salvage.SetActiveImmediate(false);
			Deck.SetActiveImmediate(true);
			Inventory.SetActiveImmediate(false);
			Navigation.SetActiveImmediate(true);
		}
		
		// Re-reads the manager's current deck before Refresh, so the popup opens on that deck.
		// setSquadMode(false) then hides the squad list in favour of the reserves panel.
		deck_id = Managers.Deck.CurrentDeckID;
		Refresh();
		setSquadMode(false);
		base.OpenPopup();
		squadGrid.ForceUpdate();
		unitGrid.ForceUpdate();
		Managers.Tutorial.SendEvent("popup", "squad", "1");
		
		Managers.Deck.recordNumCardsInDeck();
	}
	
	public void Refresh()
	{
		// Redraws everything tied to deck_id. The returned deck is read directly, so deck_id has
		// to name an existing deck.
		ServiceDeckData deck = Managers.Deck.GetDeckByID(deck_id);
		// This box shows deck_id itself, so SquadBox's compare against getDeckID always matches
		// and the header always gets the highlighted sprite.
		currentSquadBox.UpdateElement(0, deck);
		
		squadPower.text = deck.PowerLevel.ToString();
        if (isScrapMode)
        {
            setTitle("Scrap Yard");
        }
        else
        {
		    setTitle(deck.Name);
        }
		
		filterPanel.gameObject.SetActive(isFilterMode);
		unitGrid.LoadSquad(deck_id);
		squadGrid.LoadDecks();
		
		
		// The commander thumbnail always loads the same fixed card ID with no extra data,
		// whichever deck is shown.
		commanderThumbnail.LoadCard(new ServiceCardData(1001, null));
		CommanderEquipmentItem.SetItem(deck.EquipmentID);
		
		if (!isEditMode) {
			Managers.Tutorial.SendEvent("launchSquadVisible", "1");
		}
		
		// Shows the reserve count, plus the unit cap when the cap is positive. For example, 12
		// cards with a cap of 50 gives "Reserves: 12/50", while a cap of 0 gives "Reserves: 12".
		string text = "Reserves: " + Managers.Deck.GetNumCardsInReserves ();
		if (Managers.Player.UserData.UnitCap > 0) {
			text += "/" + Managers.Player.UserData.UnitCap;
			
		}
		inventoryLabel.text = text;
		
		if( reservesGrid != null)
		{
			reservesGrid.LoadInventory();
		}
		
		onUpdateTime();
	}
	
	/// <summary>
	/// Called every second by the timer and at the end of Refresh. The seconds left are
	/// RepairEndTime minus GameTime.seconds, cast to int; for example, end 1000 and now 940 gives
	/// 60. While that value is positive, the method shows the progress bar and rush widget and
	/// prices the speed-up. At zero or below, it hides only the rush widget.
	/// </summary>
	public void onUpdateTime()
	{
		ServiceDeckData deck = Managers.Deck.GetDeckByID(deck_id);
		int repairTime = (int) (deck.RepairEndTime - GameTime.seconds);
		if ( repairTime > 0 ) {
			this.repairTime.gameObject.SetActive(true);
			rushWidget.SetActive(true);
			
			rushCost = Managers.Store.getSpeedUpCost(repairTime);
			// A negative cost leaves the label and icon as they were.
			if ( rushCost >= 0 ) {
				rushCostLabel.text = string.Empty + rushCost;
				rushCostIcon.gameObject.SetActive(true);
			}
		}
		else {
			rushWidget.SetActive(false);
		}
	}
	
	/// <summary>
	/// The scrap, edit and exit handlers set both mode fields and call Refresh, so the title and
	/// tutorial event match the new mode. They then slide the panels into the same layout OpenPopup
	/// uses for that mode.
	/// </summary>
	private void onScrapTapped() {
        isEditMode = false;
        isScrapMode = true;
		Refresh();
		
		Salvage.SetActive(true);
		Deck.SetActive(false);
		Inventory.SetActive(true);
		Navigation.SetActive(false);
	}
	
	private void onEditSquadTapped() {
		isEditMode = true;
        isScrapMode = false;
		Refresh();
		
		Salvage.SetActive(false);
		Deck.SetActive(true);
		Inventory.SetActive(true);
		Navigation.SetActive(false);
	}
	
	private void onExitEditModeTapped() {
		isEditMode = false;
        isScrapMode = false;
		Refresh();
		
		Salvage.SetActive(false);
		Deck.SetActive(true);
		Inventory.SetActive(false);
		Navigation.SetActive(true);
	}
	
	private void onFilterButtonTapped() {
		isFilterMode = !isFilterMode;
		filterPanel.gameObject.SetActive(isFilterMode);
	}
	
	private void onFiltersUpdated() {
		reservesGrid.LoadInventory();
	}
	
	private void SetRarity(int rarity) {
		reservesGrid.Filter.Rarity = rarity;
		reservesGrid.LoadInventory();
	}
	
	/// <summary>
	/// Deploying needs at least DeckManager.MinDeckCards units in deck_id; otherwise a message is
	/// shown and the popup stays open. On success the popup closes, deck_id becomes the active deck
	/// and the screen moves to the map.
	/// </summary>
	public void onDeployTapped() {
		int deckCards = Managers.Deck.getNumDeckCards(deck_id);
		if ( deckCards < DeckManager.MinDeckCards ) {
			Managers.ScreenMgr.Say("You must have at least one unit in your squad to deploy it.");
			return;
		}
		
		ClosePopup();
		Managers.Deck.SetActiveDeck(deck_id);
		Managers.ScreenMgr.NavigateTo(TScreen.Map);
	}
	
	public void onUpgradeTapped() {
		controller.onTapUpgradeHeli(4);
	}
	
	public void onDeckUpdated() {
		Refresh();
	}
	
	/// <summary>
	/// Handles SQUAD_SELECTED from SquadBox. Only decks with a positive ID switch the view, so the
	/// reserves entry (ID 0) and locked slots (null) just close the squad list. A switch also makes
	/// the new deck active in the manager and redraws the grid highlights.
	/// </summary>
	public void onSquadSelected(ServiceDeckData deck) {
		if ( deck != null ) {
			if ( deck.DeckID > 0 ) {
				deck_id = deck.DeckID;
				
				Managers.Deck.SetActiveDeck(deck_id);
				
				Refresh();
				squadGrid.ForceUpdate();
			}
		}
		setSquadMode(false);
	}
	
	public int getDeckID() {
		return deck_id;
	}
	
	/// <summary>
	/// Swaps between the squad list and the reserves panel; passing true shows the list.
	/// </summary>
	public void setSquadMode(bool isEnabled) {
		squadGrid.gameObject.SetActive(isEnabled);
		reservesPanel.gameObject.SetActive(!isEnabled);
	}
	
	public override void ClosePopup() {
		Managers.Tutorial.SendEvent("popup", "squad", "0");
		base.ClosePopup();
	}
	
	public void onOpenSquadList() {
		setSquadMode(true);
	}
	
	protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos) {
	}
	
	/// <summary>
	/// Adds the dragged unit to deck_id in the slot carried by the thumbnail.
	/// </summary>
	public void onAddUnit(UnitInfoThumbnail thumb) {
		
		Managers.Deck.AddCardToDeck(deck_id, thumb.getUnitIndex(), thumb.getSlotID());
	}
	
	/// <summary>
	/// Removal goes by unit index alone, with no deck ID passed.
	/// </summary>
	public void onRemoveUnit(UnitInfoThumbnail thumb) {
		Managers.Deck.RemoveCardFromDeck(thumb.getUnitIndex());
	}
	
	public void onCommanderTapped() {
		commanderPopup.OpenPopup();
	}
	
	/// <summary>
	/// Does nothing during the tutorial. Otherwise it stores the unit index and opens a
	/// confirmation with onSalvageConfirmed registered as its callback, which salvages the stored
	/// index.
	/// </summary>
	public void onScrapUnit(UnitInfoThumbnail thumb) {
		
		if (Managers.Tutorial.InTutorial) {
			return;
		}
		scrapUnitIndex = thumb.getUnitIndex();
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onSalvageConfirmed);
		Managers.ScreenMgr.ConfirmPopup.openConfirm("Salvage", "Salvaging will remove this unit and add Scrap.  Continue?", "OK", "Cancel");
	}
	
	public void onTapSquadPower() {
		Managers.ScreenMgr.Tooltip.showTooltip(null, TSprite.UI, "Squad Power", "Represents the total unit power in your squad.");
	}
	
	public void onSalvageConfirmed()
	{
		Managers.Store.SalvageCard(scrapUnitIndex);
		Managers.Audio.PlaySound("salvage");
	}	

	/// <summary>
	/// Needs controller to be set; without it the tap does nothing.
	/// </summary>
	public void OnTapEquipment()
	{
		if (controller != null)
		{
			controller.equipmentPopup.ShowCommanderEquipment();
		}
	}
}
