using System;
using System.Runtime.Serialization;

/// <summary>
/// The id of a game object (building, skin, shop item, quest) as saved. Made through
/// ObjectIdSettings, which also turns the old plain-name fields of a save into ids.
/// </summary>
[Serializable]
[DataContract]
public class SerializableID
{
    [DataMember(Name = "1")]
    public string id;

    public string StringID
    {
        get { return id; }
    }

    public void Initialize(ObjectIdSettings.IdList list, string name)
    {
        id = list.Register(name);
    }
}
