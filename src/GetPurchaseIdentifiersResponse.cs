/*
 * Reply listing purchase identifiers, read from the identifiers field with ToJSONList after the
 * base parsing.
 */
using DorvaDex.Data;
using System.Collections.Generic;
public class GetPurchaseIdentifiersResponse : GameServiceResponse
{

	public List<ServicePurchaseIdentifierData> Identifiers;

	public GetPurchaseIdentifiersResponse () : base()
	{
	}
	
	public GetPurchaseIdentifiersResponse (JSONObject json) : base(json)
	{
		Identifiers = json.ToJSONList<ServicePurchaseIdentifierData>("identifiers");
	}

}
