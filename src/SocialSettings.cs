/*
 * Holds social sharing settings and builds share parameters for a share type, id and language.
 */
using System.Linq;
using UnityEngine;

public class SocialSettings : ScriptableObject
{
	public string FBWebGLLink;
	public bool DisableFBSharing;
	
	[SerializeField] private SocialShareSettings[] _shareSettings;

	public SocialShareSettings GetSocialShareSettings(SocialShareType type)
	{
		// Returns the first entry for this type, or the default value when none matches.
		return _shareSettings.FirstOrDefault(x => x.type == type);
	}

	public SocialShareParams GetSocialShareParams(SocialShareType type, string id)
	{
		// Falls back to the current language.
		return GetSocialShareParams(type, id, Language.CurrentLanguage());
	}

	public SocialShareParams GetSocialShareParams(SocialShareType type, string id, LanguageCode langCode)
	{
		return new SocialShareParams(GetSocialShareSettings(type), id, langCode);
	}
}
