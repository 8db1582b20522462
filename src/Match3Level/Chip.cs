/*
 * One chip entry read from XML: a chip number and its probability.
 */
using System;
using System.Xml.Serialization;

namespace Match3Level
{
	[Serializable]
	public class Chip
	{
		[XmlAttribute("number")]
		public int num;
		[XmlAttribute("probability")]
		public int probability;
	}
}
