using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck
{
    /// <summary>
    /// A parsed performance check code
    /// </summary>
    public class PerformanceCheckBase
    {
        #region Private Members
        private Dictionary<string, ulong> _arguments;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiate from the parsed arguments of a code
        /// </summary>
        /// <param name="codeNumber">The number of the code</param>
        /// <param name="arguments">The parsed arguments by name</param>
        /// <param name="version">The performance check version of the device</param>
        protected PerformanceCheckBase(int codeNumber, Dictionary<string, ulong> arguments, PerformanceCheckVersion version)
        {
            CodeNumber = codeNumber;
            _arguments = arguments;
            Version = version;
        }
        #endregion

        /// <summary>
        /// The constructor is protected, so code outside subclasses builds instances here.
        /// </summary>
        public static PerformanceCheckBase Create(int codeNumber, Dictionary<string, ulong> arguments, PerformanceCheckVersion version)
        {
            return new PerformanceCheckBase(codeNumber, arguments, version);
        }

        #region Accessors
        public int CodeNumber { get; private set; }

        public PerformanceCheckVersion Version { get; private set; }

        public byte CRC
        {
            // Throws KeyNotFoundException without a "CRC" argument; the cast keeps the low 8 bits,
            // so 0x1CF reads as 0xCF.
            get { return (byte) _arguments["CRC"]; }
        }
        #endregion
    }
}
