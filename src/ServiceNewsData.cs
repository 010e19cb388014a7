/*
 * Reads one news item from JSON: its id, date string, title, picture name and body text; ToString
 * lists every field except the id.
 */
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceNewsData : ServiceData
{
	public ServiceNewsData() { }

	public ServiceNewsData(JSONObject json)
	{
		Map(json);
	}

	#region properties
	public int ID { get; set; }
	public string Date { get; set; }
	public string Title { get; set; }
	public string Picture { get; set; }
	public string Text { get; set; }
	#endregion

	public override void Map (JSONObject json)
	{
		base.Map (json);

		ID = json.ToJSONInt("id");
		// Date stays the raw string from JSON, with no parsing here.
		Date = json.ToJSONString("date");
		Title = json.ToJSONString("title");
		Picture = json.ToJSONString("picture");
		Text = json.ToJSONString("text");
	}

	public override string ToString()
	{
		return string.Format("[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]", Date, Title, Picture, Text);
	}
}
