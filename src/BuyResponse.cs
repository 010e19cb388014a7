/*
 * Purchase reply that adds the player's maximum energy and stamina, each 0 when absent, to
 * everything APIResponse parses and pushes.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class BuyResponse : APIResponse
{
	public int MaxEnergy { get; set; }
	public int MaxStamina { get; set; }

	public BuyResponse() : base()
	{
		// The parameterless form starts Cards as an empty list rather than null.
		Cards = new List<ServiceCardData>();
	}
	
	public BuyResponse(JSONObject json) : base(json)
	{
		MaxEnergy = json.ToJSONInt("max_energy", 0);
		MaxStamina = json.ToJSONInt("max_stamina", 0);
	}

	public override string ToString ()
	{
		return string.Format ("[BuyResponse: UserData={0}, Cards={1}]", userData, Cards);
	}
}
