/// <summary>
/// Status and action values for Facebook payments, plus a payment record with a fixed id and a
/// status that can change.
/// </summary>
public enum FBPaymentStatus { Listed, SendedToClient, ConsumedOnClient, WaitingForServer, ConsumedOnServer }
public enum FBPaymentAction { ListPurchases, ConsumePurchase }

public class FBPayment
{    
    public FBPayment(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }
    public FBPaymentStatus Status { get; set; }
}
