/*
 * Reads a raid's definition from JSON: ids, reset time, images, the battle node id list, and the
 * links between battles. The JSON constructor fills BattleLinks from raid_links.raid_link before
 * calling Map, while the parameterless constructor leaves it unassigned. NeedsUpdate is meant to
 * be polled repeatedly. Each call compares the time remaining until end and reset with the values
 * stored by the previous call.
 */
using UnityEngine;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;
using System.Collections.Generic;

public class ServiceRaidData : ServiceBattleData
{
    public readonly List<BattleLink> BattleLinks;

    /// <summary>
    /// Store/track previous remaining time.
    /// Used to detect when the end or reset time has just been passed,
    /// requiring this object to be updated
    /// </summary>
    private long prevTimeUntilEnd = long.MinValue;
    private long prevTimeUntilReset = long.MinValue;

	public ServiceRaidData() : base() {}

    public ServiceRaidData(JSONObject json)
        : base(json)
    {
		json.Path("raid_links")
			.FieldValue(
				"raid_link"
				, ref BattleLinks
            );

        Map(json);
    }

    public int RaidID { get; set; }
    public long ResetTime { get; private set; }
    public int ItemRequirement { get; set; }
    public string MeshName { get; set; }
    public string Thumbnail { get; set; }
    public string ImageName { get; set; }
    public string WebImageName { get; set; }
    public List<int> BattleNodes { get; set; }
    public bool IsHidden { get; set; }

    public override TCombatType BattleType
    {
        get { return TCombatType.Raid; }
    }

    public override string SelectionID
    {
        get { return "Raid" + RaidID; }
    }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        JSONObject obj = null;

        RaidID = JSONUtils.ToJSONInt(json, "id", 0);
        ResetTime = JSONUtils.ToJSONLong(json, "reset_time", 0);
        ItemRequirement = JSONUtils.ToJSONInt(json, "item_req", 0);
        MeshName = JSONUtils.ToJSONString(json, "map_mesh", "0");
        Thumbnail = JSONUtils.ToJSONString(json, "thumbnail", string.Empty);
        ImageName = JSONUtils.ToJSONString(json, "image", string.Empty);
        WebImageName = JSONUtils.ToJSONString(json, "web_image", string.Empty);

        // Without raid_battle, BattleNodes becomes an empty list rather than null.
        if (json.TryGetField("raid_battle", out obj))
        {
            BattleNodes = JSONUtils.ToJSONIntList(obj, "raid_battle_id");
        }
        else
        {
            BattleNodes = new List<int>();
        }

        // Any positive hidden value marks the raid hidden.
        IsHidden = JSONUtils.ToJSONInt(json, "hidden", 0) > 0;
    }

    public override ServiceData Create(JSONObject json)
    {
        return new ServiceRaidData(json);
    }

    public bool NeedsUpdate()
    {
        var remainingTimeEnd = EndTime - GameTime.seconds;
        var remainingTimeReset = ResetTime - GameTime.seconds;

        // This is true only on the call where a countdown crosses from positive to zero or below.
        // Example: the previous call saw 5 seconds left and this one sees -1, so it returns true;
        // on the next call the stored -1 gives false. Because both stored values start at
        // long.MinValue, the first call never reports, even if the raid has already expired.
        bool needsUpdate =
            (prevTimeUntilEnd > 0 && remainingTimeEnd <= 0) ||
            (prevTimeUntilReset > 0 && remainingTimeReset <= 0);

        prevTimeUntilEnd = remainingTimeEnd;
        prevTimeUntilReset = remainingTimeReset;

        return needsUpdate;
    }

	/// <summary>
	/// One link between two raid battles read from JSON. Any field missing from the JSON becomes 0.
	/// </summary>
	public class BattleLink : ServiceData
	{
        public readonly int Source;
        public readonly int Dest;
        public readonly int Effect;
        public readonly int StatusOnDeath;

		public BattleLink(){}

		public BattleLink( JSONObject json )
		{
			json.FieldValue( "src", out Source, 0 );
			json.FieldValue( "dst", out Dest, 0 );
			json.FieldValue( "effect", out Effect, 0 );
			json.FieldValue( "ondeath", out StatusOnDeath, 0 );
		}

        public override DorvaDex.Data.ServiceData Create(DorvaDex.Data.JSONObject json)
        {
			return new BattleLink( json );
        }
	}
}
