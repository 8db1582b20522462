/*
 * Groups a store product with its payload string and deposit request data.
 */
using GS.Models.Requests;
using UnityEngine.Purchasing;

public class IAPPendingItem
{
    public Product Product { get; set; }

    public string Payload { get; set; }

    public RequestDeposit DepositData { get; set; }
}
