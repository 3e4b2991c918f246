using System.Xml.Serialization;

namespace Zentevik.Obtedex.TherapyParsing.BitArgumentParser
{
    /// <summary>
    /// One argument of a format: the bits under the hexadecimal mask at the byte offset
    /// </summary>
    public class FormatArgument
    {
        #region Accessors
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Offset { get; set; }

        /// <summary>
        /// Hexadecimal; its digit count sets how many bytes are read, so "00FF" reads two.
        /// </summary>
        [XmlAttribute]
        public string Mask { get; set; }
        #endregion
    }
}
