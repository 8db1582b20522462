/// <summary>
/// One share ready to post: the kind's settings filled with the shared thing's id and the language.
/// </summary>
public class SocialShareParams
{
    private readonly SocialShareSettings _settings;
    private readonly string _id;
    private readonly string _langCode;

    public SocialShareParams(SocialShareSettings settings, string id, LanguageCode langCode)
    {
        _settings = settings;
        _id = id;
        _langCode = langCode.ToString().ToLower();
    }

    public string GetFBShareLink()
    {
        return string.Format(_settings.shareLink, _id, _langCode);
    }

    public string GetImageURL()
    {
        return string.Format(_settings.imageURL, _id, _langCode);
    }
}
