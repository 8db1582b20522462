/// <summary>
/// A journal page for a character that can also be fed; it gets the feeding events as well.
/// </summary>
public class UIFeedableCharacterCustomizationScreen : UICharacterCustomizationScreen
{
}
