/// <summary>
/// One building skin, with its price, sprites and purchase flag.
/// </summary>
public class BuildingSkinOption
{
    public string BuildingId;
    public string Name;
    public int Price;
    public bool Purchased;
    public string UISprite;
    public string GameworldSprite;

    public Shop.Status status;
}
