using System.Runtime.Serialization;

namespace GS.Models
{
    /// <summary>
    /// A store product as the server names it: the game's key, the store's product id and the price
    /// in USD.
    /// </summary>
    [DataContract]
    public class ProductKey
    {
        [DataMember(Name = "id")]
        public string Id;

        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "price")]
        public float Price;
    }
}
