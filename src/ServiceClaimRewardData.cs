/*
 * Parses one claimable reward tier from JSON: its id, the rewarded unit or item id, the crate
 * model, the tier, two cost requirements and the earned flag.
 */
using DorvaDex.Data;

public class ServiceClaimRewardData : ServiceData
{
    public readonly int ID;
    public readonly int UnitID;
    public readonly int ItemID;
    public readonly string Model;
    public readonly int Tier;
    public readonly int PrimaryCost;
    public readonly int SecondaryCost;
    public readonly bool Earned;

    /// <summary>
    /// These are not parsed here and start as true, so both costs display white until they are
    /// changed.
    /// </summary>
    public bool PrimaryCostReached = true;
    public bool SecondaryCostReached = true;

    public ServiceClaimRewardData(JSONObject json) : base(json)
    {
        // Readonly fields can be filled through out parameters only inside a constructor, which is
        // why parsing happens here.
        json.FieldValue("id", out ID, 0);

        JSONObject reward = json.Path(new string[] { "reward" });
        JSONObject rewardUnit = reward.Path(new string[] { "unit" });
        JSONObject rewardItem = reward.Path(new string[] { "item" });
        // A reward without a unit or item section leaves that id at 0, which RewardBox treats as
        // absent.
        if (rewardUnit != null)
        {
            rewardUnit.FieldValue("id", out UnitID, 0);
        }
        if (rewardItem != null)
        {
            rewardItem.FieldValue("id", out ItemID, 0);
        }

        json.FieldValue("model", out Model, string.Empty);
        // Under req, min_rank becomes PrimaryCost and min_points becomes SecondaryCost.
        json.Path(new string[] { "req" }).FieldValue("min_rank", out PrimaryCost, 0);
        json.Path(new string[] { "req" }).FieldValue("min_points", out SecondaryCost, 0);
        json.FieldValue("tier", out Tier, 0);
        // Earned defaults to true when the field is missing.
        json.FieldValue("earned", out Earned, true);
    }

    public ServiceClaimRewardData()
    {
    }

    public override ServiceData Create(JSONObject json)
    {
        return new ServiceClaimRewardData(json);
    }
}
