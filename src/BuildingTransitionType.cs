/// <summary>
/// Why a building changes skin; BuildingSkinComponent.HasFlag maps each value to the bit
/// 1 &lt;&lt; value of BuildingTransitionAnimationType, so the order must stay as it is.
/// </summary>
public enum BuildingTransitionType
{
    None,
    Progress,
    FreeCustomization,
    MakeCustomizable,
    FromCustomize,
    InCustomize
}
