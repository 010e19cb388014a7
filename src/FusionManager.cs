/*
 * Keeps the fusion recipes handed to setFusionData, indexed by FusionID, and counts the researched
 * ones. It requests unit and item info for callers and starts fusions, recording each one for
 * achievements. getFusionByID relies on setFusionData having built the index first.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using System.Linq;
using Tyrant.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Fusion Manager")]
public class FusionManager : GameManager
{
    protected List<ServiceFusionData> fusionData;
    protected Dictionary<int, ServiceFusionData> fusionLookup;

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public List<ServiceFusionData> getFusionData()
    {
        return fusionData;
    }

    /// <summary>
    /// The result goes to the caller's callback and is not stored here.
    /// </summary>
    public void getFusionDataForUnit(int unit_id, APICallback function)
    {
        StartCoroutine(Service.getUnitInfo(unit_id, function));
    }

    public void getFusionDataForItem(int equip_id, APICallback function)
    {
        StartCoroutine(Service.getItemInfo(equip_id, function));
    }

    /// <summary>
    /// The list is replaced and the index rebuilt. For a duplicate FusionID only the first entry is
    /// indexed, and the later one is logged.
    /// </summary>
    public void setFusionData(List<ServiceFusionData> fusionData)
    {
        this.fusionData = fusionData;

        fusionLookup = new Dictionary<int, ServiceFusionData>();
        foreach (ServiceFusionData fd in fusionData)
        {
            if (fusionLookup.ContainsKey(fd.FusionID))
            {
                Debug.Log("Duplicate fusion id=" + fd.FusionID);
            }
            else
            {
                fusionLookup.Add(fd.FusionID, fd);
            }
        }

        Messenger.Broadcast("FUSIONS_UPDATED");
    }

    public ServiceFusionData getFusionByID(int fusion_id)
    {
        if (fusionLookup.ContainsKey(fusion_id))
        {
            return fusionLookup[fusion_id];
        }

        return null;
    }

    public ServiceFusionData getFusionByUnitID(int unit_id)
    {
        // Unlike getFusionByID this never returns null. Enumerable.First throws when no recipe has
        // that unit ID.
        return fusionData.First(f => f.UnitID == unit_id);
    }

    /// <summary>
    /// Counts only the recipes marked researched, and returns 0 before any data is set.
    /// </summary>
    public int getNumFusions()
    {
        if (fusionData == null) { return 0; }

        int num = 0;
        foreach (ServiceFusionData sfd in fusionData)
        {
            if (sfd.isResearched)
            {
                num++;
            }
        }
        return num;
    }

    public void startFusion(int fusion_id, List<int> components, int trait_id)
    {
        StartCoroutine(Service.startFusion(fusion_id, components, trait_id, onStartFusion));

        // record the fusion for achievements
        ServiceFusionData data = getFusionByID(fusion_id);
        // The achievement is recorded as soon as the request starts, not when it succeeds. ItemID
        // is checked first, so a recipe with both IDs counts as an equipment fusion.
        if (data.ItemID > 0)
        {
            Managers.Achievement.recordFuseEquipment(data.ItemID);
        }
        else if (data.UnitID > 0)
        {
            Managers.Achievement.recordFusion(data.UnitID);
        }
    }

    public void onStartFusion(APIResponse response)
    {
        if (!string.IsNullOrEmpty(response.Response.ResultMessage))
        {
            Managers.ScreenMgr.Say(string.Empty, response.Response.ResultMessage);
        }
    }

}
