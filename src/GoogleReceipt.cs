/*
 * Unpacks a Google Play receipt that is nested as JSON inside JSON. The outer receipt gives
 * TransactionID and the Payload string, Payload gives the json and signature strings, and json
 * gives orderId. Each value is logged as it is read.
 */
using System.Security.Cryptography;
using SimpleJSON;
using UnityEngine;

public class GoogleReceipt
{
    public string Payload { get; private set; }
    public string JSON { get; private set; }
    public string Signature { get; private set; }
    public string TransactionId { get; private set; }
    public string OrderId { get; private set; }

    public GoogleReceipt(string receiptString)
    {
        JSONNode node = JSONNode.Parse(receiptString);
        var store = (string)node["Store"];
        Debug.Log("Store: " + store);

        TransactionId = (string) node["TransactionID"];
        Debug.Log("TransactionID: " + TransactionId);

        Payload = (string)node["Payload"];
        Debug.Log("Payload: " + Payload);

        JSONNode payloadNode = JSONNode.Parse(Payload);
        JSON = (string) payloadNode["json"];
        Debug.Log("JSON: " + JSON);
        Signature = (string)payloadNode["signature"];
        Debug.Log("Signature: " + Signature);

        JSONNode jsonNode = JSONNode.Parse((string)payloadNode["json"]);
        OrderId = (string) jsonNode["orderId"];
        Debug.Log("OrderId: " + OrderId);
    }

    /// <summary>
    /// A receipt whose json has a null or empty orderId is treated as a test purchase.
    /// </summary>
    public bool IsTestPurchase()
    {
        return string.IsNullOrEmpty(OrderId);
    }
}
