/// <summary>
/// Ignores the first SetSkin call made on it and passes every later call to the fading base class
/// with the transition type forced to None.
/// </summary>
public class BuildingSkinCustomizableHideChildItem : BuildingSkinHideChildItem
{
    bool isStart = true;
    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        if(isStart)
        {
            isStart = false;
        }
        else
        {
            base.SetSkin(value, BuildingTransitionType.None);
        }
    }
}
