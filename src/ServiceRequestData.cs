/*
 * Holds a request's message, user ID, password and set ID, either filled in through the public
 * setters after the parameterless constructor or read from JSON by Map, where each missing field
 * becomes an empty string or 0.
 */
using DorvaDex.Data;

public class ServiceRequestData : ServiceData
{
    public ServiceRequestData()
    {
    }

    public ServiceRequestData(JSONObject json)
    {
        Map(json);
    }

    public string Message
    {
        get;
        set;
    }

    public string UserID
    {
        get;
        set;
    }

    public string Password
    {
        get;
        set;
    }

    public int SetID
    {
        get;
        set;
    }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        Message = JSONUtils.ToJSONString(json, "message", string.Empty);
        UserID = JSONUtils.ToJSONString(json, "user_id", string.Empty);
        Password = JSONUtils.ToJSONString(json, "password", string.Empty);
        // The key is "set id" with a space, unlike the underscored keys above.
        SetID = JSONUtils.ToJSONInt(json, "set id", 0);
    }
}
