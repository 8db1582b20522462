/*
 * Persisted data that holds the in-app purchase history under member name "1".
 */
using System;
using System.Runtime.Serialization;

[Serializable]
[DataContract]
public class IAPData : BaseData
{
    [DataMember(Name = "1")]
    public IAPHistory IAPHistory = new IAPHistory();
}
