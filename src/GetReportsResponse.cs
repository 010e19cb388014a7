/*
 * Reply carrying battle reports: each battle_reports entry that has a data field becomes a
 * ServiceReportData and the rest are dropped. reports is always a list, and it is empty when no
 * entry qualifies.
 */
using DorvaDex.Data;
using System.Collections.Generic;

public class GetReportsResponse : GameServiceResponse
{
	public List<DataObject> reports { get; private set; }

	public GetReportsResponse() : base()
	{
		reports = new List <DataObject>();
	}

	public GetReportsResponse (JSONObject json) : base(json)
	{
		reports = new List <DataObject>();
		if(json.HasField("battle_reports"))
		{
			foreach (JSONObject rep in json.GetField("battle_reports").list)
			{
				if(rep.HasField("data"))
				{
					reports.Add(new ServiceReportData(rep));
				}
			}
		}
	}
}
