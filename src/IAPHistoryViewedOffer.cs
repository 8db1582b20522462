/*
 * Serializable pair of an id and an offer version, with a read-only Id property, a settable
 * OfferVersion and a parameterless constructor for deserialization.
 */
using UnityEngine;

[System.Serializable]
[System.Runtime.Serialization.DataContract]
public class IAPHistoryViewedOffer
{
    [System.Runtime.Serialization.DataMember(Name="1")]
    public string id;
	[System.Runtime.Serialization.DataMember(Name="2")]
    public int ov; 	// Оффер для которого предлагали купить эту покупку

	public string Id { get { return id; } }
	public int OfferVersion
	{
		get { return ov; }
		set { ov = value; }
	}

	public IAPHistoryViewedOffer()
	{
	}

	public IAPHistoryViewedOffer(string id, int offerVersion)
	{
		this.id = id;
		this.ov = offerVersion;
	}
}
