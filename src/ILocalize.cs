/// <summary>
/// A component that sets its texts or images again when the language is switched
/// (UIMainController.LocalizeActiveObjects calls it).
/// </summary>
public interface ILocalize
{
    void OnLanguageSwitch();
}
