/// <summary>
/// The game's languages; the names are the codes of the language files
/// (Resources/Languages/{code}_{sheet}) and of the saved choice.
/// </summary>
public enum LanguageCode
{
    EN,
    RU,
    ZH_CN,
    FR,
    DE,
    IT,
    ES,
    ZH_TW,
    ID,
    KO,
    JA,
    TR,
    NO,
    PT_BR
}
