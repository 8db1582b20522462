/*
 * JSONObject helpers that add a field only when its value is meaningful, or escape a string before
 * adding it.
 */
using SimpleJSON;

public static class JSONExtensions
{
	/// <summary>
	/// Null is passed through unescaped, so the field is still added.
	/// </summary>
	public static void AddFieldEscaped(this JSONObject json, string name, string value) { json.AddField(name, value == null ? value : JSONNode.Escape(value)); }
	public static void AddFieldIfNotZero(this JSONObject json, string name, int value) { if (value != 0) json.AddField(name, value); }
	/// <summary>
	/// Only exactly 0 is skipped; tiny nonzero floats are still written.
	/// </summary>
	public static void AddFieldIfNotZero(this JSONObject json, string name, float value) { if (value != 0) json.AddField(name, value); }
	public static void AddFieldIfTrue(this JSONObject json, string name, bool value) { if (value) json.AddField(name, value); }
	public static void AddFieldIfNotNullAndNotEmpty(this JSONObject json, string name, string value) { if (!string.IsNullOrEmpty(value)) json.AddField(name, value); }
}
