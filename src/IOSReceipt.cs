/*
 * Unpacks a receipt string in three JSON layers: the outer object gives Store, TransactionID and
 * Payload; Payload is itself JSON holding json and signature; and that json string is parsed again
 * for orderId. Each value is logged when DebugMode2 is set.
 */
using SimpleJSON;

public class IOSReceipt
{
    public string Payload
    { get; private set; }

    public string JSON
    { get; private set; }

    public string Signature
    { get; private set; }

    public string OrderId
    { get; private set; }

    public IOSReceipt(string receiptString)
    {
        var tmpResult = SimpleJSON.JSON.Parse(receiptString);

        // Store and TransactionID are read only for logging and are not kept.
        string store = tmpResult["Store"];
        if (ResourceManager.GetGeneralSettings().DebugMode2) UnityEngine.Debug.Log($"Store: {store}");

        string transactionId = tmpResult["TransactionID"];
        if (ResourceManager.GetGeneralSettings().DebugMode2) UnityEngine.Debug.Log($"TransactionID: {transactionId}");

        Payload = tmpResult["Payload"];
        if (ResourceManager.GetGeneralSettings().DebugMode2) UnityEngine.Debug.Log($"Payload: {Payload}");

        var tmpPayload = SimpleJSON.JSON.Parse(Payload);

        JSON = tmpPayload["json"];
        if (ResourceManager.GetGeneralSettings().DebugMode2) UnityEngine.Debug.Log($"JSON: {JSON}");

        Signature = tmpPayload["signature"];
        if (ResourceManager.GetGeneralSettings().DebugMode2) UnityEngine.Debug.Log($"Signature: {Signature}");

        var tmpJson = SimpleJSON.JSON.Parse(tmpPayload["json"]);

        OrderId = tmpJson["orderId"];
        if (ResourceManager.GetGeneralSettings().DebugMode2) UnityEngine.Debug.Log($"OrderId: {OrderId}");
    }

    /// <summary>
    /// A receipt whose inner json gives no orderId, or an empty one, counts as a test purchase.
    /// </summary>
    public bool IsTestPurchase()
    {
        return string.IsNullOrEmpty(OrderId);
    }
}
