/*
 * Drives the raid screen. ShowRaid stores the raid, starts a one-second countdown and asks
 * RaidMapTransition to fly in. The transition then calls InstantiateModel, SnapTo and SpawnUI,
 * which build one BattleButton per battle node and one LineRenderer per link, both keyed by battle
 * ID. Selection, left/right cycling, guild orders and battle launch all act on the inherited
 * selectedButton. A RAID_STATUS_UPDATED message refreshes the raid, every button's data and the
 * link looks in place, and HideRaid flies back out and destroys what was spawned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class RaidMapController : MapInputInterface
{
	[SerializeField]
	private RaidMapTransition transition;
	[SerializeField]
	private Transform meshLocator;
	[SerializeField]
	private MapInfoPanel infoBox;
	[SerializeField]
	private Transform commands;
	[SerializeField]
	private LineRenderer activeLinkPrefab;
	[SerializeField]
	private tk2dTextMesh raidTitle;
	[SerializeField]
	private tk2dTextMesh raidTimeRemaining;
	[SerializeField]
	private ParticleSystemController selectionReticle;

	/// <summary>
	/// Map button the raid was opened from; its ServiceData supplies the mesh name, nodes and
	/// links, and its transform is the fly-in and fly-out target.
	/// </summary>
	private BattleButton raidParentButton;
	private ServiceRaidData raid;
	private int selectedRaidID;
	private LocalTimer localTimer;
	private GameObject raidMesh;
	private Dictionary<int, BattleButton> buttons = new Dictionary<int, BattleButton>();
	/// <summary>
	/// Lines keyed by source battle ID, then by destination battle ID, matching the raid's
	/// BattleLinks.
	/// </summary>
	private Dictionary<int, Dictionary<int, LineRenderer>> links = new Dictionary<int, Dictionary<int, LineRenderer>>();
	/// <summary>
	/// Starting at long.MaxValue makes a raid that has already ended or reset count as a crossing
	/// on the first tick, so one server update fires.
	/// </summary>
	private long prevTimeUntilEnd = long.MaxValue;
	private long prevTimeUntilReset = long.MaxValue;
	
	[SerializeField]
	private GameObject guildOrderSelectionIndicator;
	private tk2dButton selectedGuildOrder;

	private Color lineColorPositiveA = new Color(0.494f, 1.0f, 0.298f);
	private Color lineColorPositiveB = new Color(0.0f, 1.0f, 0.991f);

	[SerializeField]
	private float raidBossSelectionScale = 1.0f;

	[SerializeField]
	private float raidMobSelectionScale = 1.0f;

	public MapInfoPanel InfoBox
	{
		get { return this.infoBox; }
	}

	public override ParticleSystemController SelectionReticle
	{
		get { return this.selectionReticle; }
	}

    protected override float SelectionReticleScale
	{
		get { return this.selectedButton.battleData.IsRaidBoss ? this.raidBossSelectionScale : this.raidMobSelectionScale; }
	}

	public BattleButton RaidParentButton
	{
		get { return this.raidParentButton; }
	}

    private void Start()
	{
		Messenger.AddListener("RAID_STATUS_UPDATED", this.OnRaidStatusUpdated);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("RAID_STATUS_UPDATED", this.OnRaidStatusUpdated);
	}

	/// <summary>
	/// Refreshes in place, so it relies on raid having been set by ShowRaid and on buttons being
	/// keyed by the same battle IDs the server returns.
	/// </summary>
	private void OnRaidStatusUpdated()
	{
		// Update server information.
        this.raid = Managers.Raid.getRaid(this.raid.RaidID);


		foreach(BattleButton button in this.buttons.Values)
		{
			// As long as ServiceRaidBattleData is common across the client and these classes, should be safe
			int myOriginalRaidId = button.battleData.raid_id;

			// raid_id is copied over because BattleData is built from the server record alone and,
			// as in SpawnUI, gets its raid ID set afterwards.
			button.battleData = new BattleData(Managers.Raid.GetBattleData((button.battleData.ServiceData as ServiceRaidBattleData).BattleID));
			button.battleData.raid_id = myOriginalRaidId ;

			button.SetSprite(button.battleData.IconName);
		}

		// Update graphic lines.
		if (this.links.Count > 0)
		{
			foreach(ServiceRaidData.BattleLink link in this.raid.BattleLinks)
			{
				// A link that SpawnUI skipped has no entry, so the lookup throws; logging each
				// failure separately lets the remaining links still update.
				try
				{
					this.UpdateLink(this.links[link.Source][link.Dest],this.buttons[link.Source].battleData, this.buttons[link.Dest].battleData, link.StatusOnDeath > 0 );

				}
				catch(Exception ex)
				{
					UnityEngine.Debug.LogException(ex);
				}
			}
		}

        // Update details.
		this.infoBox.PopulateWith(this.selectedButton);
	}

	/// <summary>
	/// Loads Map/&lt;MeshName&gt; from Resources and places it at the origin of the given parent. A
	/// holo ring quad, if found, becomes the transition's floor at alpha 0 so the fly-in can fade
	/// it up.
	/// </summary>
	public void InstantiateModel(Transform parent)
	{
        ServiceRaidData serviceRaidData = this.raidParentButton.battleData.ServiceData as ServiceRaidData;

        raidMesh = UnityEngine.Object.Instantiate(Resources.Load("Map/" + serviceRaidData.MeshName)) as GameObject;

        raidMesh.transform.parent = parent;
        this.raidMesh.transform.localPosition = Vector3.zero;

		Transform quad = this.raidMesh.transform.Find("holo_ring/polySurface6/Quad");

		if (quad != null)
		{
			this.transition.floor = quad.renderer;
			this.transition.floor.material.color = new Color(this.transition.floor.material.color.r, this.transition.floor.material.color.g, this.transition.floor.material.color.b, 0);
		}
    }

	/// <summary>
	/// Setting transform.parent keeps world pose. Parenting the mesh to the transition object while
	/// that object is moved here and unrotated therefore carries the mesh along. The mesh is then
	/// placed on meshLocator, at once for a duration of 0 or less, otherwise by iTween.
	/// </summary>
	public void SnapTo(float duration)
	{
		this.raidMesh.transform.parent = this.transition.transform;
		this.transition.transform.position = this.transform.position;
		this.transition.transform.rotation = Quaternion.identity;
		this.raidMesh.transform.parent = this.transform;

		if(duration <= 0)
		{
			this.raidMesh.transform.position = meshLocator.position;
			this.raidMesh.transform.rotation = meshLocator.rotation;
		}
		else
		{
			iTween.MoveTo(raidMesh, meshLocator.position, duration);
			iTween.RotateTo(raidMesh, meshLocator.eulerAngles, duration);
		}
	}

	/// <summary>
	/// The timer is added once and reused by later raids. buttons is emptied here but filled only
	/// when the transition calls SpawnUI after landing.
	/// </summary>
	public void ShowRaid(ServiceRaidData raid, BattleButton raidParentButton, bool immediate = false)
	{
		this.raid = raid;

		if(localTimer == null)
		{
			this.localTimer = this.gameObject.AddComponent<LocalTimer>();
			this.localTimer.Interval = 1.0f;
			this.localTimer.NotifyMethod = "updateRaidTimer";
			this.localTimer.StartTimer();
		}

		this.gameObject.SetActive(true);
		this.buttons = new Dictionary<int, BattleButton>();

		this.raidParentButton = raidParentButton;
		this.transition.ToRaidView(raidParentButton.transform, immediate);

		this.selectedRaidID = raid.RaidID;
        this.raidTitle.text = raid.Name;

        this.updateRaidTimer();

        this.commands.parent.gameObject.SetActive(Managers.Guild.isGuildLeader());
    }

	/// <summary>
	/// Called by name from the LocalTimer. A server update fires only on the tick where a countdown
	/// goes from positive to zero or below, for example 1 then 0; later negative ticks don't repeat
	/// it.
	/// </summary>
	private void updateRaidTimer()
	{
		long timeUntilEnd = raid.EndTime - DorvaDex.AbstractManagers.GameTime.seconds;
        long timeUntilReset = raid.ResetTime - DorvaDex.AbstractManagers.GameTime.seconds;

		if (prevTimeUntilEnd > 0 && timeUntilEnd <= 0 ||
			prevTimeUntilReset > 0 && timeUntilReset <= 0 )
		{
			Managers.Raid.API_Update();
		}

		prevTimeUntilEnd = timeUntilEnd;
		prevTimeUntilReset = timeUntilReset;

        // Reset wins over end: end -30 with reset -5 shows the reset notice, and end -30 with
        // reset 600 counts down the reset. A value of exactly 0 still counts down.
        if (timeUntilReset < 0)
        {
            this.raidTimeRemaining.text = "Raid has reset.  Please refresh.";
            this.raidTimeRemaining.color = Color.green;
        }
		else if (timeUntilEnd < 0)
		{
            this.raidTimeRemaining.text = "Resets in " + FormatUtils.TimeFull(timeUntilReset);
			this.raidTimeRemaining.color = Color.red;
		}
		else
		{
            this.raidTimeRemaining.text = "Ends in " + FormatUtils.TimeFull(timeUntilEnd);
			this.raidTimeRemaining.color = Color.yellow;
		}
	}

	/// <summary>
	/// Needs raidMesh, since buttons go under its Nodes child. Battles without server data get no
	/// button, and links missing an end get no line. Battle IDs and source/dest pairs must be
	/// unique, as Dictionary.Add throws on a repeat.
	/// </summary>
	public void SpawnUI()
	{
		// Build dictionary of buttons.
		ServiceRaidData serviceRaidData = this.raidParentButton.battleData.ServiceData as ServiceRaidData;
		foreach(int battleId in serviceRaidData.BattleNodes)
		{
			ServiceRaidBattleData serviceBattleData = Managers.Raid.GetBattleData(battleId);
			if (serviceBattleData == null)
			{
				continue;
			}

			BattleData battleData = new BattleData(serviceBattleData);
			battleData.raid_id = serviceRaidData.RaidID;

			Transform _parent = this.raidMesh.transform.Find("Nodes");
			BattleButton button = BattleButton.Instantiate(
                _parent,
				"battle" + battleId,
				battleData.IconName);

			if (button != null)
			{
				button.battleData = battleData;
				button.SetTagSprite(this.GetCommandSpriteName(button.battleData.CommandID));
				this.buttons.Add(battleId, button);
			}
		}

		// Build list of lines.
		foreach(ServiceRaidData.BattleLink link in serviceRaidData.BattleLinks)
		{
			if (!this.buttons.ContainsKey(link.Source) || !this.buttons.ContainsKey(link.Dest))
			{
				continue;
			}
			ServiceRaidData.BattleLink capturedLink = link;
			BattleButton source = this.buttons[link.Source];
			BattleButton dest = this.buttons[link.Dest];

			LineRenderer newLink = UnityEngine.Object.Instantiate(this.activeLinkPrefab) as LineRenderer;
			newLink.transform.parent = this.transform;

			LineRendererAnchor.Create(newLink, source.transform, 0);
			LineRendererAnchor.Create(newLink, dest.transform, 1);

			this.UpdateLink(newLink, source.battleData, dest.battleData, link.StatusOnDeath > 0);

			if (!this.links.ContainsKey(link.Source))
			{
				this.links.Add(link.Source, new Dictionary<int, LineRenderer>());
			}
			this.links[link.Source].Add(link.Dest, newLink);
		}

		this.selectedButton = this.FindInitialSelectedButton();
		if (this.selectedButton != null)
		{
			this.OnSelectBattle(this.selectedButton);
		}
	}

	/// <summary>
	/// Shown by default and hidden if the destination is locked or dead. With a dead source,
	/// reverse (StatusOnDeath above 0) gives the bright colours scrolling at 1, otherwise black to
	/// white at -0.1. A live source keeps its current colours.
	/// </summary>
	private void UpdateLink(LineRenderer line, BattleData source, BattleData dest, bool reverse)
	{
		line.gameObject.SetActive(true);

        if (dest.IsLocked || dest.IsDead)
        {
            line.gameObject.SetActive(false);
        }
        else if (source.IsDead)
        {
            if (reverse)
            {
                line.SetColors(lineColorPositiveA, lineColorPositiveB);
                line.animation["arrow_line_scroll"].speed = 1.0f;
            }
            else
            {
                line.SetColors(Color.black, Color.white);
                line.animation["arrow_line_scroll"].speed = -0.1f;
            }
		}
	}

	/// <summary>
	/// Clearing PreviouslySelectedBattleID sends the next raid to the boss fallback. Destroying
	/// every child except meshLocator removes the link lines and the reparented mesh, along with
	/// the node buttons under it.
	/// </summary>
	public void HideRaid()
	{
		this.PreviouslySelectedBattleID = string.Empty;
		this.transition.ToMapView(this.raidParentButton.transform);
        this.gameObject.SetActive(false);
		this.buttons = new Dictionary<int, BattleButton>();
		this.links = new Dictionary<int, Dictionary<int, LineRenderer>>();
		foreach(Transform transform in this.transform)
		{
            if (transform != meshLocator)
            {
                UnityEngine.Object.Destroy(transform.gameObject);
            }
		}
	}

	/// <summary>
	/// Picks the active button matching PreviouslySelectedBattleID. Failing that, it takes the last
	/// active unlocked raid boss found, and failing that, whichever button the dictionary yields
	/// first, active or not.
	/// </summary>
	private BattleButton FindInitialSelectedButton()
	{
		if (this.buttons.Count == 0) { return null; }

		BattleButton button = null;
		foreach (BattleButton candidate in this.buttons.Values)
		{
			if (!candidate.gameObject.activeSelf) { continue; }
			BattleData battleData = candidate.battleData;
			if (this.PreviouslySelectedBattleID == battleData.ServiceData.SelectionID)
			{
				button = candidate;
				break;
			}
		}

		// If there is no previously selected battle, then select the raid boss battle.
		if (button != null) { return button; }
		foreach (BattleButton candidate in this.buttons.Values)
		{
			if (!candidate.gameObject.activeSelf) { continue; }
			BattleData battleData = candidate.battleData;
			if (battleData.IsRaidBoss && !battleData.IsLocked)
			{
				button = candidate;
			}
		}

		if (button != null) { return button; }
		foreach (BattleButton candidate in this.buttons.Values) { return candidate; }
		
		return null;
	}

	public void ShowRankings()
	{
		Managers.ScreenMgr.RankingPopup.LoadRankingBoard("raid", "" + (this.selectedButton.battleData.ServiceData as ServiceRaidBattleData).BattleID);
	}

	/// <summary>
	/// Tapping the current order clears it and sends command 0. Any other order takes its ID from
	/// the last character of its name, so a name ending in 3 gives 3; order names must end in one
	/// digit.
	/// </summary>
	public void SetGuildOrder(tk2dButton button)
	{
		int id = 0;
		if (this.selectedGuildOrder == button)
		{
			this.selectedGuildOrder = null;
			this.guildOrderSelectionIndicator.SetActive(false);
		}
		else
		{
			this.selectedGuildOrder = button;
			this.guildOrderSelectionIndicator.SetActive(true);
			this.guildOrderSelectionIndicator.transform.position = this.selectedGuildOrder.transform.position;
			id = int.Parse(button.name.Substring(button.name.Length - 1, 1));
		}

		this.selectedButton.SetTagSprite(this.GetCommandSpriteName(id));
		Managers.Raid.SetRaidCommand((this.selectedButton.battleData.ServiceData as ServiceRaidBattleData).BattleID, id);
	}

	/// <summary>
	/// Icons are children of commands named Icon plus the ID. With no such child this returns null,
	/// and GetCommandSpriteName returns a null name.
	/// </summary>
	private tk2dSprite GetCommandSprite(int commandID)
	{
		Transform iconObject = this.commands.Find("Icon" + commandID);
		return (iconObject == null) ? null : iconObject.GetComponent<tk2dSprite>();
	}

	private string GetCommandSpriteName(int commandID)
	{
		tk2dSprite sprite = this.GetCommandSprite(commandID);
		return (sprite == null) ? null : sprite.CurrentSprite.name;
	}

	private BattleButton getBattleButton(int battle_id)
	{
		return this.buttons[battle_id];
	}

	/// <summary>
	/// Cycles BattleNodes with wraparound: with 5 nodes, index 4 plus 1 gives 0 and index 0 minus 1
	/// gives 4. An ID not in the list gives -1, so right lands on 0 and left on the last node.
	/// </summary>
	private void SwitchSelected(int direction)
	{
		ServiceRaidBattleData selectedBattleData = this.selectedButton.battleData.ServiceData as ServiceRaidBattleData;
		int selectedBattleID = 0;
		int.TryParse(this.selectedButton.battleData.battle_id, out selectedBattleID);

		ServiceRaidData raidData = Managers.Raid.getRaid(this.selectedRaidID);
		int nodeIndex = raidData.BattleNodes.IndexOf(selectedBattleID);
		nodeIndex += direction;
		if (nodeIndex < 0)
		{
			nodeIndex = raidData.BattleNodes.Count - 1;
		}
		else if (nodeIndex >= raidData.BattleNodes.Count)
		{
			nodeIndex = 0;
		}

		BattleButton button = this.getBattleButton(raidData.BattleNodes[nodeIndex]);
		this.OnSelectBattle(button);
	}

	#region Subclass handlers.
	/// <summary>
	/// The first failing check shows a message and stops: repairs, locked, defeated, guild
	/// membership, then an item requirement above 0 that the player owns none of. A missing raid
	/// stops silently.
	/// </summary>
	public override void OnConfirm()
	{
		if (Managers.Deck.needsRepairs())
		{
			Managers.ScreenMgr.Say(string.Empty, Managers.Deck.NeedsRepairsMessage);
			return;
		}

		if (this.selectedButton.battleData.IsLocked)
		{
			Managers.ScreenMgr.Say(this.selectedButton.battleData.IsLockedMessage);
		}
		else if (this.selectedButton.battleData.IsDead)
		{
			Managers.ScreenMgr.Say("This Raid Battle has been defeated.");
		}
		else if (!Managers.Guild.IsInGuild)
		{
			Managers.ScreenMgr.Say("You must be in a Guild to initiate this Raid.");
		}
		else
		{
			ServiceRaidData raid = Managers.Raid.getRaid(this.selectedButton.battleData.raid_id);

			if (raid == null)
			{
				return;
			}

			if (raid.ItemRequirement > 0 && Managers.Inventory.getNumOwned(raid.ItemRequirement) <= 0)
			{
				string equipmentName = Managers.Equipment.getEquipmentName(raid.ItemRequirement);
				if (string.IsNullOrEmpty(equipmentName))
				{
					Managers.ScreenMgr.Say("You need an item to initiate this Raid.");
				}
				else
				{
				Managers.ScreenMgr.Say("You need " + equipmentName + " to initiate this Raid.");
				}

				return;
			}
			
			Managers.Combat.CombatType = TCombatType.Raid;
			Managers.Combat.StartRaidBattle(this.selectedButton.battleData.raid_id, int.Parse(this.selectedButton.battleData.battle_id));

			this.BeginBattle();
		}
	}

	public override void OnExit()
	{
		this.HideRaid();
	}
	#endregion

	#region MapInputInterface
	public override void OnDoAction()
	{
		Managers.ScreenMgr.InfopediaPopup.OpenRaid(this.RaidParentButton.battleData.raid_id);
	}

	public override void OnTapLeft()
	{
		this.SwitchSelected(-1);
	}

	public override void OnTapRight()
	{
		this.SwitchSelected(1);
	}

	/// <summary>
	/// Clearing selectedGuildOrder makes the next SetGuildOrder tap set an order rather than toggle
	/// one off. The indicator shows only for a command ID above 0, placed on that command's icon
	/// when it exists.
	/// </summary>
	public override void OnSelectBattle(BattleButton button)
	{
		Managers.Audio.PlaySound("map_click");
		this.selectedButton = button;
		this.selectedGuildOrder = null;
		this.infoBox.PopulateWith(button);
		this.guildOrderSelectionIndicator.SetActive(button.battleData.CommandID > 0);

		if (button.battleData.CommandID > 0)
		{
			tk2dSprite sprite = this.GetCommandSprite(button.battleData.CommandID);
			if (sprite != null)
			{
				this.guildOrderSelectionIndicator.transform.position = sprite.transform.position;
			}
		}
	}

	public override void OnRequestMoreInfo()
	{
	}
	#endregion
}
