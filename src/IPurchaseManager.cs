using System.Collections.Generic;

/// <summary>
/// The platform's in-app purchase component, as Managers.IAP.
/// </summary>
public interface IPurchaseManager
{
    List<WarBondData> Items { get; }
    bool IsTransactionPending { get; }
    string getBundleCost(string bundle_id);
    void Purchase(string bundle);
    void RefreshItems();
}
