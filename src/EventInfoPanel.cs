using UnityEngine;
using System.Collections;

public class EventInfoPanel : InfopediaPanel
{
	//Panels in slider
	public PanelSlider EventListSlider, RaidSlider;
	public RaidDetailsPanel RaidDetails;
	public PanelSlider FakeRaidElement;
	public tk2dTextMesh FakeRaidLabel;

    [SerializeField]
    private SelectRaidPopup selectRaidPopup;

	private PanelSlider currentPanel; //Panel currently being shown
	/// <summary>
	/// Grid row that is hidden while its fake copy is on screen. ToEvents re-enables it, and
	/// StartOnRaid only searches for one while this is null.
	/// </summary>
	private RaidButtonElement hiddenElement;

	public override void Activate()
	{
		base.Activate();

        EventListSlider.SetActiveImmediate(true);
		RaidSlider.SetActiveImmediate(false);
		// This call overrides the two lines above, so activation always ends with the raid panel
		// showing the currently active raid.
		onViewRaid(Managers.Raid.getActiveRaid());
	}

	public override void Activate(int fromPosition)
	{
		base.Activate(fromPosition);

        EventListSlider.SetActiveImmediate(true);
		RaidSlider.SetActiveImmediate(false);
		onViewRaid(Managers.Raid.getActiveRaid());
	}

	public void Awake() 
	{
		currentPanel = EventListSlider;
	}
	
	//Transition to the raid panel from the event list
	private IEnumerator ToRaid(ServiceRaidData raid)
	{
		// Finds the grid row whose data is this exact raid object. Every grid element must be a
		// RaidButtonElement, or the cast yields null.
		hiddenElement = Grid.getElements().Find(ge => (ge as RaidButtonElement).GetData() == raid) as RaidButtonElement;
		
		//Start where the element is
		Vector3 pos = FakeRaidElement.transform.position;
		pos.y = hiddenElement.transform.position.y; 
		FakeRaidElement.transform.position = pos;
		// Records the row's spot as the fake element's resting position, so ToEvents slides it
		// back over the real row.
		FakeRaidElement.InactivePosition = FakeRaidElement.transform.localPosition;
		
		//Activate the fake element
		hiddenElement.gameObject.SetActive(false);
		FakeRaidElement.gameObject.SetActive(true);
		
		FakeRaidLabel.text = raid.Name;
		
		bool stageReady = false;
		// Each callback clears itself first, so it fires only for this slide and not for later
		// ones on the same slider.
		EventListSlider.SetCallback(()=>{EventListSlider.SetCallback(null); stageReady = true;});
		EventListSlider.SetActive(false);
		while(!stageReady)
			yield return null;
		
		//Shift the element
		stageReady = false;
		FakeRaidElement.SetCallback(()=>{FakeRaidElement.SetCallback(null); stageReady = true;});
		// Nothing waits for this slide, so the fake row's move and the raid panel's entry run at
		// the same time.
		FakeRaidElement.SetActive(true);
		
		//Show the raid panel
		RaidDetails.LoadRaid(raid);
		// The fake row's button is re-enabled only after the raid panel has fully arrived.
		RaidSlider.SetCallback(()=>{FakeRaidElement.GetComponent<tk2dButton>().enabled = true; RaidSlider.SetCallback(null);});
		RaidSlider.SetActive(true);
	}
	
	//Transition to the event list from the raid panel
	public IEnumerator ToEvents()
	{
		//Hide the raid panel
		bool stageReady = false;
		RaidSlider.SetCallback(()=>{RaidSlider.SetCallback(null); stageReady = true;});
		RaidSlider.SetActive(false);
		while(!stageReady)
			yield return null;
		
		stageReady = false;
		FakeRaidElement.SetCallback(()=>{FakeRaidElement.SetCallback(null); stageReady = true;});
		// The fake row must be back in place before the list slides in, so that the swap in the
		// last callback is not visible.
		FakeRaidElement.SetActive(false, false);
		while(!stageReady)
			yield return null;
		
		stageReady = false;
		// When the list finishes showing, the real row is restored and the fake one is hidden.
		EventListSlider.SetCallback(()=>{if (hiddenElement != null) hiddenElement.gameObject.SetActive(true); FakeRaidElement.gameObject.SetActive(false); EventListSlider.SetCallback(null);});
		EventListSlider.SetActive(true);
	}
	
	public void TransitionToRaid(ServiceRaidData raid)
	{
		StartCoroutine(ToRaid(raid));
	}
	
	public void onViewRaid(ServiceRaidData raid)
	{
        // Places the fake row before the sliders are snapped, so the raid view opens already in
        // its end state.
        StartOnRaid(raid);

        RaidSlider.SetActiveImmediate(true);
        EventListSlider.SetActiveImmediate(false);
        RaidDetails.LoadRaid(raid);
	}

    /// <summary>
    /// Shows the fake row with the raid name and an active button. It hides the matching grid row
    /// only the first time, because a row already cached in hiddenElement is reused for later
    /// raids.
    /// </summary>
    public void StartOnRaid(ServiceRaidData raid)
    {
        FakeRaidElement.SetActiveImmediate(true);
        FakeRaidLabel.text = raid.Name;

        FakeRaidElement.GetComponent<tk2dButton>().enabled = true;

        //Find the element that starts off the screen
        if (hiddenElement == null)
        {
            Grid.ForceUpdate(); // getElements() needs to be updated before calling Find() otherwise a NullReferenceException will be thrown
            if (Grid.getElements() != null)
            {
                hiddenElement = Grid.getElements().Find(ge => (ge as RaidButtonElement).GetData() == raid) as RaidButtonElement;
                hiddenElement.gameObject.SetActive(false);

                Vector3 pos = FakeRaidElement.transform.position;
                pos.y = hiddenElement.transform.position.y;
                // This stores a world position with the row's y, while ToRaid stores a local
                // position.
                FakeRaidElement.InactivePosition = pos;
            }
        }
    }

	public void onViewRaidBattle(ServiceRaidData raid, ServiceRaidBattleData battle)
	{
		StartOnRaid(raid);
		
		RaidSlider.SetActiveImmediate(true);
		EventListSlider.SetActiveImmediate(false);
		RaidDetails.LoadRaid(raid);
		RaidDetails.LoadBattle(battle);
	}

    public void onViewEvents(tk2dButton source)
    {
        // Anchors the raid selection popup to the tapped button, then opens it with index 0
        // selected.
        selectRaidPopup.GetComponent<UITransition>().SetAnchor(source.transform);
        selectRaidPopup.OpenWithRaidSelected(0);
    }
}
