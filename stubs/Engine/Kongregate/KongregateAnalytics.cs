// Stand-in for the Kongregate SDK's analytics (KongregateAPI.Analytics): there is no analytics service, so
// events and purchase reports go nowhere; it holds the common-properties callback and has no automatic
// properties.
using System;
using System.Collections.Generic;

public class KongregateAnalytics
{
    private Func<Dictionary<string, object>> commonPropertiesCallback;

    public void SetCommonPropsCallback(Func<Dictionary<string, object>> onCommonPropertiesCallback)
    {
        commonPropertiesCallback = onCommonPropertiesCallback;
    }

    /// <summary>
    /// The automatic properties as a JSON object: there are none.
    /// </summary>
    public string GetAutoPropertiesJSON()
    {
        return "{}";
    }

    public void AddEvent(string eventName, Dictionary<string, object> eventParams)
    {
    }

    public void StartPurchase(string productId, int quantity, Dictionary<string, object> vars)
    {
    }

    public void FinishPurchase(string status, string transactionId, Dictionary<string, object> vars)
    {
    }

    public void FinishPurchaseWithProductId(string status, string productId, string receipt, Dictionary<string, object> vars)
    {
    }
}
