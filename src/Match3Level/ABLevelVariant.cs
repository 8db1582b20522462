// ReSharper disable InconsistentNaming
using System.Xml.Serialization;

#pragma warning disable 1591
#pragma warning disable 661
#pragma warning disable 659

namespace Match3Level
{
    #region Level data

    public class ABLevelVariant
    {
        /// <summary>
        /// Read from the filename attribute; it stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute("filename")] public string filename;
    }

    #endregion
}
