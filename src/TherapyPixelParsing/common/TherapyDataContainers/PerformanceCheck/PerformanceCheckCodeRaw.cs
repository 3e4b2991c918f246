using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck
{
    /// <summary>
    /// A performance check code as read from the device, before it is parsed for its version
    /// </summary>
    public class PerformanceCheckCodeRaw
    {
        #region Constructors
        /// <summary>
        /// Instantiate from the parsed arguments of a raw code
        /// </summary>
        /// <param name="arguments">The parsed arguments by name</param>
        /// <param name="rawCode">The raw bytes of the code</param>
        public PerformanceCheckCodeRaw(Dictionary<string, ulong> arguments, List<byte> rawCode) : this(arguments, rawCode, null)
        {
        }

        /// <summary>
        /// Instantiate from the parsed arguments of a raw code and the code shown by the device
        /// </summary>
        /// <param name="arguments">The parsed arguments by name</param>
        /// <param name="rawCode">The raw bytes of the code</param>
        /// <param name="obfuscatedCode">The code shown by the device</param>
        public PerformanceCheckCodeRaw(Dictionary<string, ulong> arguments, List<byte> rawCode, string obfuscatedCode)
        {
            // Throws KeyNotFoundException without a "CodeNumber" argument; the cast keeps the low
            // 32 bits.
            CodeNumber = (uint) arguments["CodeNumber"];
            // The list is kept as given, not copied.
            RawCode = rawCode;
            // Null when built from bytes alone; set when parsed from the code the device shows.
            ObfuscatedCode = obfuscatedCode;
        }
        #endregion

        #region Accessors
        public uint CodeNumber { get; private set; }

        public List<byte> RawCode { get; private set; }

        public string ObfuscatedCode { get; private set; }
        #endregion
    }
}
