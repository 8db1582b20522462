/*
 * Parses a JSON receipt string and keeps its TransactionID and Payload fields, logging each one;
 * the Store field is only logged.
 */
using UnityEngine;
using SimpleJSON;

public class AppStoreReceipt
{
    public AppStoreReceipt(string receiptString)
    {
        var json = JSONNode.Parse(receiptString);

        string store = json["Store"];
        Debug.Log("Store: " + store);
        TransactionId = json["TransactionID"];
        Debug.Log("TransactionID: " + TransactionId);
        Payload = json["Payload"];
        Debug.Log("Payload: " + Payload);
    }

    public string Payload { get; private set; }
    public string TransactionId { get; private set; }
}
