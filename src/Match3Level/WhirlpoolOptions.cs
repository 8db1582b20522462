/*
 * Three small option classes serializable with XmlSerializer, each public field bound to the XML
 * attribute named in its XmlAttribute tag.
 */
using System.Xml.Serialization;

namespace Match3Level
{
	[System.Serializable]
	public class WhirlpoolOptions
	{
		[XmlAttribute("moves_to_rotation")] public int movesToRotation;

		[XmlAttribute("step_size")] public int stepSize;
	}

	[System.Serializable]
	public class HelpBonusChips
	{
		[XmlAttribute("chance")] public int chance;

		[XmlAttribute("max")] public int max;
	}

	[System.Serializable]
	public class Areal
	{
		[XmlAttribute("x")] public int x;

		[XmlAttribute("y")] public int y;
	}
}
