/*
 * Reads a purchase verification reply on top of APIResponse: amount, currency, product, quantity
 * and purchase type as strings, plus the integer amounts hc, sc and sc2.
 */
using DorvaDex.Data;
public class VerifyPurchaseResponse : APIResponse
{
	public string	gross_amount			{get; set;}
	public string 	currency_code			{get; set;}
	public string	product_id				{get; set;}
	public string	quantity_purchased		{get; set;}
	public string	transaction_id			{get; set;}
	public string	purchase_type		{get; set;}

	public int	hc						{get; set;}
	public int	sc						{get; set;}
	public int	sc2						{get; set;}

	public VerifyPurchaseResponse() {}
	public VerifyPurchaseResponse(JSONObject json) : base(json)
	{
		gross_amount 		= JSONUtils.ToJSONString(json, "expected_gross", "0");
		currency_code 		= JSONUtils.ToJSONString(json, "currency_type", "USD");
		product_id			= JSONUtils.ToJSONString(json, "product_id", "com.sollenex.mobile.tyrant.t01");
		quantity_purchased 	= JSONUtils.ToJSONString(json, "quantity", "0");
		purchase_type		= JSONUtils.ToJSONString(json, "purchase_type", "???");
		// hc reads the same quantity field as quantity_purchased, here as an integer.
		hc = JSONUtils.ToJSONInt(json, "quantity", 0);
		sc = JSONUtils.ToJSONInt(json, "sc", 0);
		sc2 = JSONUtils.ToJSONInt(json, "sc2", 0);
		
		// transaction_id holds the raw text of the receipt object and stays null when receipt_json
		// is absent.
		if(json.HasField("receipt_json"))
		{
			JSONObject Receipt = json.GetField("receipt_json");
			transaction_id = Receipt.baseString;
		}
	}

}
