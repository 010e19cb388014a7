/*
 * Reads the common envelope of a service reply: timestamp, version, a success flag and result
 * messages.
 */
using System;
using DorvaDex.Data;
using System.Collections.Generic;


public class ServiceBasicData : ServiceData
{
	public ServiceBasicData() {}

	public ServiceBasicData(JSONObject json)
	{
		Map(json);
	}

	public string TimeStamp { get; set; }
	public string Version { get; set; }
	public bool Result { get; set; }
	public List<string> ResultMessages { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);

		TimeStamp = JSONUtils.ToJSONString(json, "time", string.Empty);
		Version = JSONUtils.ToJSONString(json, "version", string.Empty);
		// A missing result field counts as success.
		Result = JSONUtils.ToJSONBool(json, "result", true);
		ResultMessages = JSONUtils.ToJSONStringList(json, "result_message");

		// The mere presence of invalid_credentials overwrites Version with a marker string,
		// whatever the field holds.
		if (json.HasField("invalid_credentials"))
			Version = "INVALID CREDENTIALS";
	}

	/// <summary>
	/// Joins the messages with no separator, so ["Saved", "OK"] gives "SavedOK"; a null or empty
	/// list gives an empty string.
	/// </summary>
	public string ResultMessage
	{
		get
		{
			if (ResultMessages == null || ResultMessages.Count == 0)
				return string.Empty;

			string result = string.Empty;
			foreach (string msg in ResultMessages)
			{
				result += msg;
			}
			return result;
		}
	}
}
