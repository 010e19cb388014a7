/*
 * Reads a ranking board from JSON: a key, labels, a selected index, and a data array turned into
 * ServiceRankingData entries in array order. Rankings is typed as a list of DataObject, so
 * GetRankingForUser casts each entry back; an entry of another type added through the public
 * setter would make that cast throw. Each entry turns its hex color string into a Unity Color and
 * also into a prefixed, alpha-padded text form.
 */
using UnityEngine;
using DorvaDex.Data;
using System.Collections.Generic;
using System.Globalization;

public class ServiceRankingBoardData : ServiceData
{
    public ServiceRankingBoardData()
        : base()
    {
    }

    public ServiceRankingBoardData(JSONObject json)
    {
        Map(json);
    }

    public string Key { get; private set; }
    public string Name { get; private set; }
    public string Note { get; private set; }
    public int SelectedIndex { get; private set; }
    public List<DataObject> Rankings { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        // When ranking_name is missing, the key falls back to the JSON object's own key.
        Key = JSONUtils.ToJSONString(json, "ranking_name", json.Key);
        Name = JSONUtils.ToJSONString(json, "name", string.Empty);
        Note = JSONUtils.ToJSONString(json, "note", string.Empty);
        // Defaults to -1 when select is absent.
        SelectedIndex = JSONUtils.ToJSONInt(json, "select", -1);

        JSONObject rankingList = json.GetField("data");

        Rankings = new List<DataObject>();
        // A missing or empty data array leaves Rankings as an empty list.
        if (rankingList != null && rankingList.list.Count > 0)
        {
            for (int i = 0; i < rankingList.list.Count; i++)
            {
                Rankings.Add(new ServiceRankingData(rankingList.list[i]));
            }
        }
    }

    /// <summary>
    /// Linear scan that returns the first entry with a matching UserID, or null if none matches.
    /// </summary>
    public ServiceRankingData GetRankingForUser( int userID )
    {

        for ( int i = 0; i < Rankings.Count; ++i )
        {
            ServiceRankingData r = (ServiceRankingData)Rankings[i];
            if ( r.UserID == userID ) return r;
        }

        return null;
    }

    public override ServiceData Create(JSONObject json)
    {
        return new ServiceRankingBoardData(json);
    }

    public class ServiceRankingData : ServiceData
    {
        public ServiceRankingData() : base()
        {
            Header = string.Empty;
            Name = string.Empty;
            Description = string.Empty;
            Stat = string.Empty;
            Rank = 0;
            UserID = 0;
            TextColor = new Color();
            Icon = string.Empty;
            WebIcon = string.Empty;
        }

        public ServiceRankingData(JSONObject json)
        {
            Map(json);
        }

        public string Header { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Stat { get; private set; }
        public int Rank { get; private set; }
        public int UserID { get; private set; }
        public Color TextColor { get; private set; }
        public string FormatColor { get; private set; }
        public float Percentage { get; private set; }
        public string Icon { get; private set; }
        public string WebIcon { get; private set; }

        public override void Map(JSONObject json)
        {
            base.Map(json);

            Header = JSONUtils.ToJSONString(json, "header", string.Empty);
            Name = JSONUtils.ToJSONString(json, "name", string.Empty);
            Description = JSONUtils.ToJSONString(json, "desc", string.Empty);
            Stat = JSONUtils.ToJSONString(json, "stat", string.Empty);
            Rank = JSONUtils.ToJSONInt(json, "rank", 0);
            UserID = JSONUtils.ToJSONInt(json, "user_id", 0);
            FormatColor = JSONUtils.ToJSONString(json, "color", "FFFFFF");
            Percentage = JSONUtils.ToJSONFloat(json, "p", 0);
            Icon = JSONUtils.ToJSONString(json, "icon", string.Empty);
            WebIcon = JSONUtils.ToJSONString(json, "web_icon", string.Empty);
            TextColor = new Color();
            // Parses the first six characters as RRGGBB hex pairs. Example: "FF8000" gives (1,
            // 0.502, 0, 1). Any characters after the sixth are ignored here, and a shorter string
            // keeps the default Color. int.Parse throws if a pair is not hex.
            if (FormatColor.Length >= 6)
            {
                //Convert FormatColor to TextColor
                int r = int.Parse(FormatColor.Substring(0, 2), NumberStyles.AllowHexSpecifier);
                int g = int.Parse(FormatColor.Substring(2, 2), NumberStyles.AllowHexSpecifier);
                int b = int.Parse(FormatColor.Substring(4, 2), NumberStyles.AllowHexSpecifier);
                TextColor = new Color((float)r / 255f, (float)g / 255f, (float)b / 255f, 1f);
            }
            // Appends FF when the string is shorter than eight characters, so "FF8000" becomes
            // "^CFF8000FF". A string of eight or more characters is kept as is after the prefix.
            FormatColor = "^C" + FormatColor + (FormatColor.Length < 8 ? "FF" : string.Empty);
        }
    }
}
