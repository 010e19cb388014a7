/*
 * Records how often one mission has been completed, read from a JSON entry whose key is the
 * mission id; IsCompleted is true once Completions is above 0.
 */
using DorvaDex.Data;
using Tyrant.Utils;

public class ServiceMissionCompletionData : ServiceData
{
    public ServiceMissionCompletionData()
    {
    }

    public ServiceMissionCompletionData(JSONObject json)
    {
        Map(json);
    }

    #region Properties
    public int MissionID
    {
        get;
        set;
    }

    public int Completions
    {
        get;
        set;
    }

    public int Level
    {
        get;
        set;
    }

    public override string ToString()
    {
        return string.Format("[ServiceMissionCompletionData: MissionID={0}, Completions={1}, Level={2}]", MissionID, Completions, Level);
    }

    public bool IsCompleted
    {
        get
        {
            return Completions > 0;
        }
    }
    #endregion

    #region Overides
    //EXAMPLE:
    //{"1":{"number":9,"complete":2}}
    public override void Map(JSONObject json)
    {
        base.Map(json);
        // In the example, the key "1" gives MissionID 1, number 9 gives Completions 9 and complete
        // 2 gives Level 2, so the id comes from the entry's key rather than from a field.
        MissionID = json.Key.ToInt();
        Completions = json.ToJSONInt("number");
        Level = json.ToJSONInt("complete");
    }
    #endregion
}
