/*
 * Serializable list of six target platforms, numbered zero to five.
 */
namespace DTDEditor
{
	[System.Serializable]
	public enum DTDPlatform
	{
		Android,
		iOS,
		MacOS,
		Windows,
		WebGL,
		WinStore
	}
}
