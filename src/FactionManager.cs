/*
 * Holds faction lists, faction level data, the player's faction info and a level requirement, all
 * pushed in through setters. Join and leave requests go through the shared service.
 * FACTION_INFO_UPDATED is broadcast when the player's faction info is set and again after each
 * join or leave response.
 */
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;
using UnityEngine.UI;
using Tyrant.Data;

public class FactionManager : GameManager
{
    public List<ServiceFactionData> factions { get; private set; }
    public List<ServiceFactionLevelData> factionLevels { get; private set; }
    public ServiceFactionInfoData factionInfo { get; private set; }

    public int levelReq { get; private set; }

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public void setConfig(int level_req)
    {
        levelReq = level_req;
    }

    public void UpdateFactions(List<ServiceFactionData> data)
    {
        factions = data;
    }

    public void UpdateFactionLevels(List<ServiceFactionLevelData> data)
    {
        factionLevels = data;
    }

    public void UpdateMyFaction(ServiceFactionInfoData factionInfo)
    {
        this.factionInfo = factionInfo;
        Messenger.Broadcast("FACTION_INFO_UPDATED");
    }

    public ServiceFactionInfoData getMyFactionInfo()
    {
        return factionInfo;
    }

    public int getMyFactionID()
    {
        // Returns 0 when no faction info has been set.
        if (factionInfo == null)    { return 0; }

        return factionInfo.id;
    }

    public ServiceFactionData getFaction(int faction_id)
    {
        // A linear search that returns null when the list was never set or no faction has that ID.
        if (factions != null)
        {
            foreach (ServiceFactionData fd in factions)
            {
                if (fd.id == faction_id)
                    return fd;
            }
        }

        return null;
    }

    public void joinFaction(int faction_id)
    {
        StartCoroutine(Service.joinFaction(faction_id, onFactionUpdated));
    }

    public void leaveFaction()
    {
        StartCoroutine(Service.leaveFaction(onFactionUpdated));
    }

    public void onFactionUpdated(APIResponse response)
    {
        // The response is not read here and factionInfo is unchanged, so listeners still see the
        // old info until UpdateMyFaction is called.
        Messenger.Broadcast("FACTION_INFO_UPDATED");
    }
}
