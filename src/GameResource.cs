/*
 * Resource entry that pairs a resource type with an amount; a custom serializer writes both under
 * short keys, with the type stored as an int.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(ExtendedSaveItemSerializer<GameResource>))]
public class GameResource
{
    public GameResource()
    {
    }

    public GameResource(GameResourceType type)
    {
        Id = type;
    }

    [ExtendedDataMember("i", typeof(int), DataMemberSerializationOptions.Required, null)]
    public GameResourceType Id { get; private set; }

    [ExtendedDataMember("a", null, DataMemberSerializationOptions.Required, null)]
    public int Amount { get; set; }
}
