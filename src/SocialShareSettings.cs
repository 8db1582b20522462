using System;

/// <summary>
/// How one kind of share looks on Facebook: the page link and the picture. In both, "{0}" is replaced
/// by the shared thing's id and "{1}" by the language code (lower case).
/// </summary>
[Serializable]
public class SocialShareSettings
{
    public SocialShareType type;
    public string shareLink;
    public string imageURL;
}
