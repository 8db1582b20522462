/*
 * Serializable list of key/value string pairs for one language sheet, loaded by
 * ResourceManager.GetLanguageFileAsset.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Language/LanguageAsset")]
public class LanguageAsset : ScriptableObject
{
	[System.Serializable]
	public struct LanguageData
    {
		public string key;
		public string value;
    }

	public List<LanguageData> values = new List<LanguageData>();
}
