/*
 * Serializable purchase history record for one product key, holding a purchase count, the last
 * purchase time and an offer version. AddPurchase merges a later purchase into an existing record.
 */
using UnityEngine;

[System.Serializable]
[System.Runtime.Serialization.DataContract]
public class IAPHistoryItem
{
    [System.Runtime.Serialization.DataMember(Name="1")]
    [SerializeField] private string key;        // Ключ покупки
    [System.Runtime.Serialization.DataMember(Name="2")]
    [SerializeField] private int count;         // Количество покупок
    [System.Runtime.Serialization.DataMember(Name="3")]
    [SerializeField] private int lasttime;      // Время последней покупки
    [System.Runtime.Serialization.DataMember(Name="4")]
    [SerializeField] private int ov;            // Версия оффера
    public string                   ProductKey          { get { return key; } }
    public int                      PurchaseCount       { get { return count; } }
    public int                      LastPurchaseUnixTime{ get { return lasttime; } }
    public int                      OfferVersion        { get { return ov; } }

    // Ctor для сериализаци
    public IAPHistoryItem()
    {
    }

    public IAPHistoryItem(string key, int count, int lasttime, int offerVersion)
    {
        this.key    = key;
        this.count  = count;
        this.lasttime = lasttime;
        this.ov     = offerVersion;
    }

    /// <summary>
    /// The count adds up, while the time and the version keep the larger value, so an older
    /// purchase never moves them back; for example, lasttime 1000 merged with 900 stays 1000.
    /// </summary>
    public void AddPurchase(int count, int lastTime, int offerVersion)
    {
        this.count += count;
        this.lasttime = Mathf.Max( lastTime, this.LastPurchaseUnixTime);
        this.ov = Mathf.Max(this.OfferVersion, offerVersion);
    }
}
