using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyParsing.BitArgumentParser
{
    /// <summary>
    /// The arguments parsed from a packet under one format
    /// </summary>
    public class DataRecord
    {
        #region Constructors
        /// <summary>
        /// Instantiate from a format's ID and the arguments parsed under it
        /// </summary>
        /// <param name="formatId">The ID of the format</param>
        /// <param name="arguments">The parsed arguments by name</param>
        public DataRecord(uint formatId, Dictionary<string, ulong> arguments)
        {
            FormatID = formatId;
            // One entry per format argument, keyed by name; kept as given, not copied.
            Arguments = arguments;
        }
        #endregion

        #region Accessors
        public uint FormatID { get; private set; }

        public Dictionary<string, ulong> Arguments { get; private set; }
        #endregion
    }
}
