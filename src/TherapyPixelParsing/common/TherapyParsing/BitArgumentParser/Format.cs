using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zentevik.Obtedex.TherapyParsing.BitArgumentParser
{
    /// <summary>
    /// One format of a configuration: its ID, its length in bytes and its arguments
    /// </summary>
    public class Format
    {
        #region Accessors
        [XmlAttribute]
        public uint ID { get; set; }

        /// <summary>
        /// ParsePacket advances by this many bytes per record; zero makes it loop forever on one
        /// record.
        /// </summary>
        [XmlAttribute]
        public int Length { get; set; }

        [XmlElement("Argument")]
        public List<FormatArgument> Arguments { get; set; }
        #endregion
    }
}
