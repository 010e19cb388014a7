/*
 * Keeps raid state taken from service responses: OnAPIResponse reads the enabled flag, raids,
 * battles, battleground effects, rewards and per-battle status, and broadcasts a message when
 * rewards or status arrive. Lookups find battles by ID and walk a raid's battle nodes in order,
 * skipping IDs that have no battle data. Startup starts a coroutine that checks the raids once a
 * second and raises NeedsDataRefresh when any raid reports NeedsUpdate. API_Update clears that
 * flag and starts the service status request. Commands and reward claims go straight to Service
 * coroutines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DorvaDex.Data;

public class RaidManager : GameManager {

    public bool IsDisplayed {
        get { return RaidsEnabled; }
    }


    /// <summary>
    /// Starts false and changes only when a response carries "raids_enabled". Otherwise the
    /// previous value holds.
    /// </summary>
    public bool RaidsEnabled { get; private set; }

    private List<ServiceRaidData> currentRaids;
    public List<ServiceRaidData> CurrentRaids { get { return currentRaids; } }

    public List<ServiceRaidBattleData> raidBattles;
    public List<ServiceRaidBattleData> RaidBattles { get { return raidBattles; } }

    public List<ServiceRaidRewardData> RaidRewards { get; private set; } = new List<ServiceRaidRewardData>();

    public List<ServiceBattlegroundEffectData> BattlegroundEffects { get; private set; }

    /// <summary>
    /// Builds a new list typed as the base DataObject. Adding to or removing from the result does
    /// not change RaidRewards.
    /// </summary>
    public List<DataObject> GetRaidRewards() {
        List<DataObject> rewards = new List<DataObject>();

        for(int i = 0; i < RaidRewards.Count; i++) {
            rewards.Add(RaidRewards[i]);
        }

        return rewards;
    }

    public override void Startup() {
        _status = TManagerStatus.Started;
        // CheckForUpdate loops forever, so it runs until this component's coroutines stop.
        // Shutdown only changes the status.
        StartCoroutine(CheckForUpdate());
    }

    public override void Shutdown() {
        _status = TManagerStatus.Shutdown;
    }

    public override void OnAPIResponse(DorvaDex.Data.JSONObject json) {

        if (json.HasField("raids_enabled"))  {
            RaidsEnabled = json.ToJSONInt("raids_enabled", 1) > 0;
        }

        // When raids are off, the raid list becomes empty and the rest of the response is ignored.
        // Battles, effects and rewards keep whatever values they last had.
        if (!RaidsEnabled) {
            currentRaids = new List<ServiceRaidData>();
            return;
        }

        // The lists are passed by ref so the helper can replace them.
        json.FieldValue<ServiceRaidData>("raids", ref currentRaids);
		json.FieldValue<ServiceRaidBattleData>("raid_battles", ref raidBattles);


        // Effects are replaced only when the field is present. Otherwise an empty list is created
        // once, so later lookups never start from null.
        if (json.HasField("battleground_effect_data")) {
            BattlegroundEffects = json.ToJSONList<ServiceBattlegroundEffectData>("battleground_effect_data");
        }
        else if (BattlegroundEffects == null) {
            BattlegroundEffects = new List<ServiceBattlegroundEffectData>();
        }


        // RAID_REWARDS_UPDATED fires only when a rewards field actually arrives, even if it is
        // empty.
        if (json.HasField("raid_rewards"))  {
            RaidRewards = json.ToJSONList<ServiceRaidRewardData>("raid_rewards");
            Messenger.Broadcast("RAID_REWARDS_UPDATED");
        }
        else if (RaidRewards == null) {
            RaidRewards = new List<ServiceRaidRewardData>();
        }


        JSONObject jsonStatus;
        // Each key is a battle ID in text, such as "42", which goes to GetBattleData(42) and reads
        // that battle's status. int.Parse throws FormatException on a non-numeric key. IDs with no
        // battle are skipped, and the status broadcast still fires once after the loop.
        if (json.TryGetField("raid_status", out jsonStatus)) {
            foreach (string jsonKey in jsonStatus)
            {
                ServiceRaidBattleData battleData = GetBattleData(int.Parse(jsonKey));
                if (battleData != null) {
                    battleData.ReadStatus(jsonStatus.GetField(jsonKey));
                }
            }

            Messenger.Broadcast("RAID_STATUS_UPDATED");
        }
    }

    /// <summary>
    /// Returns the first effect whose ID matches. Returns null when no effects are loaded or none
    /// match.
    /// </summary>
    public ServiceBattlegroundEffectData GetBattleGroundEffect(int id) {
        if (BattlegroundEffects == null) {
            return null;
        }
        return BattlegroundEffects.Find(
            delegate(ServiceBattlegroundEffectData fx) {
                return fx.ID == id;
            }
        );
    }

    public ServiceRaidBattleData GetBattleData(int battleID) {
        // The null check sits in the loop condition, so an unset RaidBattles simply returns null.
        for (int i = 0; RaidBattles != null && i < RaidBattles.Count; i++) {
            if (RaidBattles[i].BattleID == battleID) {
                return RaidBattles[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First raid with a matching RaidID, or null.
    /// </summary>
    public ServiceRaidData getRaid(int raidID) {
        return CurrentRaids.Find(
            delegate(ServiceRaidData r) {
                return r.RaidID == raidID;
            }
        );
    }

    /// <summary>
    /// The active raid is taken to be the first entry in the list.
    /// </summary>
    public ServiceRaidData getActiveRaid() {
        if (CurrentRaids.Count > 0) {
            return CurrentRaids[0];
        }

        return null;
    }

    public void SetRaidCommand(int battleID, int orderID) {
        StartCoroutine(Service.SetRaidCommand(battleID, orderID));
    }

    /// <summary>
    /// Lazy iterator: each battle is looked up only as enumeration advances, in BattleNodes order,
    /// and unknown IDs are left out.
    /// </summary>
    public IEnumerator<ServiceRaidBattleData> BattlesInRaid(ServiceRaidData raid) {

        foreach(int battleID in raid.BattleNodes) {
            ServiceRaidBattleData battle = Managers.Raid.GetBattleData(battleID);
            if (battle != null) {
                yield return battle;
            }
        }
    }

    /// <summary>
    /// Same as the overload above, after finding the raid by ID.
    /// </summary>
    public IEnumerator<ServiceRaidBattleData> BattlesInRaid(int raidID) {
		ServiceRaidData raid = getRaid(raidID);
		
		foreach(int battleID in raid.BattleNodes) {
			ServiceRaidBattleData battle = Managers.Raid.GetBattleData(battleID);
			if (battle != null) {
				yield return battle;
			}
		}
    }

    public void API_ClaimRaidReward(int battleID, int eventID, APICallback callback) {
        StartCoroutine(Service.ClaimRaidReward(battleID, eventID, callback));
    }

    /// <summary>
    /// Set only by CheckForUpdate and cleared only by API_Update.
    /// </summary>
    private bool needsDataRefresh = false;
    public bool NeedsDataRefresh { get { return needsDataRefresh; } }

    public void API_Update() {
        needsDataRefresh = false;
        StartCoroutine(Service.UpdateRaidStatus());
    }


    /// <summary>
    /// The flag is never reset inside this loop, so once any raid needs an update it stays true
    /// until API_Update runs.
    /// </summary>
    private IEnumerator CheckForUpdate() {

        while(true) {
            yield return new WaitForSeconds(1f);

            for (int i = 0; CurrentRaids != null && i < CurrentRaids.Count; i++) {
                if (CurrentRaids[i].NeedsUpdate()) {
                    needsDataRefresh = true;
                }
            }
        }

    }
}
