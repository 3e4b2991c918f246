/*
 * Turns performance check codes into parsed records. A decimal string is depermuted with a fixed
 * bit table and XOR mask into eight bytes. Raw bytes are matched against an embedded XML layout:
 * either the single raw layout, or a per-code-number layout whose CRC byte is also checked. Device
 * packets are walked as a count of length-prefixed codes, and the set of code numbers found
 * selects a PerformanceCheckVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zentevik.Obtedex.TherapyDataContainers;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common;
using Zentevik.Obtedex.TherapyDataContainers.Exception;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;
using Zentevik.Obtedex.TherapyParsing.BitArgumentParser;
using Encore.Logger;

namespace Zentevik.Obtedex.TherapyParsing.PerformanceCheck
{
	/// <summary>
	/// Provides parsing functionality for performance checks.
	/// </summary>
	public static class PerformanceCheckCodeParser
	{
		#region Private Members
        /// <summary>
        /// Position table for BitManipulator.DepermuteNumber, with 64 entries, one per bit of a
        /// ulong; changing any entry changes the bytes every stored code decodes to.
        /// </summary>
        private static readonly byte[] BIT_DEPERMUTATION_POS = new byte[]
        {
            0x07, 0x04, 0x06, 0x01, 0x03, 0x00, 0x05, 0x02, 0x32, 0x24, 0x1E, 0x08,
            0x3A, 0x2B, 0x36, 0x1B, 0x14, 0x20, 0x31, 0x37, 0x09, 0x10, 0x3D, 0x11,
            0x27, 0x12, 0x23, 0x0E, 0x1D, 0x2E, 0x13, 0x17, 0x34, 0x1F, 0x0B, 0x15,
            0x35, 0x0D, 0x1A, 0x39, 0x26, 0x16, 0x30, 0x21, 0x3C, 0x18, 0x33, 0x0C,
            0x2A, 0x3E, 0x22, 0x0F, 0x19, 0x3B, 0x2D, 0x1C, 0x25, 0x0A, 0x29, 0x2F,
            0x28, 0x38, 0x2C, 0x3F
        };

        /// <summary>
        /// Keys are code-number sets compared by content through
        /// HashSet&lt;int&gt;.CreateSetComparer, so order does not matter. Each version accepts a
        /// five-code set and a nine-code set. For example, 1,2,3,4,19 gives ProDuoNoPapYesNiv while
        /// 0,1,2,3,4 gives ProDuo. A set holding any code outside a listed set matches nothing.
        /// </summary>
        private static readonly Dictionary<HashSet<int>, PerformanceCheckVersion> SupportedPerformanceCheckVersions = new Dictionary<HashSet<int>, PerformanceCheckVersion>(HashSet<int>.CreateSetComparer())
            {
                //V1 - No PAP, no NIV
                {new HashSet<int>{0, 1, 2, 3, 4}, PerformanceCheckVersion.ProDuo},
                {new HashSet<int>{0, 1, 2, 3, 4, 5, 6, 7, 8}, PerformanceCheckVersion.ProDuo},
                //V1 - With PAP, no NIV
                {new HashSet<int>{9, 10, 11, 12, 13}, PerformanceCheckVersion.ProDuoPap},
                {new HashSet<int>{9, 10, 11, 12, 13, 14, 15, 16, 17}, PerformanceCheckVersion.ProDuoPap},
                //V2 - No PAP, with NIV
                {new HashSet<int>{19, 1, 2, 3, 4}, PerformanceCheckVersion.ProDuoNoPapYesNiv},
                {new HashSet<int>{19, 1, 2, 3, 4, 5, 6, 7, 8}, PerformanceCheckVersion.ProDuoNoPapYesNiv},
                //V2 - With PAP, with auto NIV
                {new HashSet<int>{9, 10, 11, 18, 13}, PerformanceCheckVersion.ProDuoPapYesAutoNiv},
                {new HashSet<int>{9, 10, 11, 18, 13, 14, 15, 16, 17}, PerformanceCheckVersion.ProDuoPapYesAutoNiv},
            };
        #endregion
        #region Private Methods


        // Returns an enclosing format configuration that houses the expected underlying formats to be parsed
        private static FormatConfiguration GetFormatConfiguration(int codeNumber)
	    {
            // Codes 5–8 and 14–17 share the "Other" layout, and every other number has its own
            // file. For example, 6 loads PerformanceCheckCodeOtherFormatConfiguration.xml and 12
            // loads PerformanceCheckCode12FormatConfiguration.xml.
            string name = (codeNumber > 4 && codeNumber < 9) || (codeNumber > 13 && codeNumber < 18) ? "Other" : codeNumber.ToString();

            const string resourcePath = "Zentevik.Obtedex.TherapyParsing.PerformanceCheck.Configuration.PerformanceCheckCode{0}FormatConfiguration.xml";
            string resourceName = string.Format(resourcePath, name);
            return Utilities.LoadConfigResource(resourceName);
        }

        // Returns an enclosing format configuration that houses the expected underlying formats to be parsed
        private static FormatConfiguration GetRawFormatConfiguration()
        {
            const string resourceName = "Zentevik.Obtedex.TherapyParsing.PerformanceCheck.Configuration.PerformanceCheckCodeRawFormatConfiguration.xml";
            
            return Utilities.LoadConfigResource(resourceName);
        }
        #endregion

        /// <summary>
        /// Returns null when the raw layout yields no data record. The string code, when supplied,
        /// is passed to the record along with the bytes.
        /// </summary>
        public static PerformanceCheckCodeRaw ParsePerformanceCheckCodeRaw(List<byte> rawCode, string obfuscatedCode = null)
        {
            var payloadBlock = new PerformanceCheckCodeRawPayloadBlock(rawCode);
            PerformanceCheckCodeRaw parsedCode = null;
            var configuration = GetRawFormatConfiguration(); 
            var parseResult = configuration.ParsePacket(payloadBlock);
                        
            var parsedPackets = parseResult.DataRecords;
            // The raw block reports format id 0 for every position, and only the first record
            // produced is used.
            var dataRecord = parsedPackets.FirstOrDefault();
            if (dataRecord != null)
            {
                if (obfuscatedCode == null)
                {
                    parsedCode = new PerformanceCheckCodeRaw(dataRecord.Arguments, rawCode);
                }
                else
                {
                    parsedCode = new PerformanceCheckCodeRaw(dataRecord.Arguments, rawCode, obfuscatedCode);
                }
            }

            return parsedCode;
        }

        public static PerformanceCheckCodeRaw ParseObfuscatedPerformanceCheckCodeToRaw(string obfuscatedCode)
        {
            var rawCodeBytes = DeobfuscatePerformanceCheckCode(obfuscatedCode);
            var parsedCode = ParsePerformanceCheckCodeRaw(rawCodeBytes, obfuscatedCode);

            return parsedCode;
        }

        public static PerformanceCheckCodeParseResult ParsePerformanceCheckCodeBlock(List<byte> rawCode, PerformanceCheckVersion version = PerformanceCheckVersion.ProDuo)
        {
            // Start by examining the size of the identifier section to properly parse the number 
            // then parse the number to get the check code information
            var payloadBlock = new PerformanceCheckCodePayloadBlock(rawCode);
            var parseResult =  new PerformanceCheckCodeParseResult();

            int codeNumber = (int) payloadBlock.CodeNumber;
            FormatConfiguration configuration = GetFormatConfiguration(codeNumber);
                        
            FormatConfiguration.ParsePacketResult result = configuration.ParsePacket(payloadBlock);
            var parsedPackets = result.DataRecords;
            // Only a record whose FormatID equals the code number counts; if none matches, payload
            // stays null and the result is returned with neither Status nor ParsedCode set here.
            var dataRecord = parsedPackets.FirstOrDefault(d => d.FormatID == codeNumber);

            PerformanceCheckBase payload = null;
            if (dataRecord != null)
            {
                payload = PerformanceCheckBase.Create(codeNumber, dataRecord.Arguments, version);
            }

            // Validate that the data points in the parsed code are within spec
            // Specifically, validate that CRC produced by system matches the CRC reported on code

            if (payload != null)
            {
                // ComputedCRC is the least significant byte of a CRC-32 over every byte but the
                // last, compared with the CRC field parsed from the code. On mismatch the parsed
                // payload is discarded.
                if (payloadBlock.ComputedCRC != payload.CRC)
                {
                    parseResult.Status = PerformanceCheckParsingStatus.CRCFailure;
                    parseResult.ParsedCode = null;
                }
                else
                {
                    parseResult.ParsedCode = payload;
                }
            }

            return parseResult;
        }

        public static List<byte> DeobfuscatePerformanceCheckCode(string performanceCheckCode)
        {
            UInt64 checkToParse;
            // Accepts only text that parses as an unsigned 64-bit integer; letters, a minus sign
            // or a value above UInt64.MaxValue throw.
            if (!UInt64.TryParse(performanceCheckCode, out checkToParse))
            {
                throw new ArgumentOutOfRangeException(string.Format("Could not convert performance check code to a ulong, Code: {0}", performanceCheckCode));
            }
            
            checkToParse = BitManipulator.DepermuteNumber(checkToParse, BIT_DEPERMUTATION_POS);
            checkToParse ^= 0x3C2D7495A4B269C3; // Provides XOR Mask        
            var rawBytes = BitConverter.GetBytes(checkToParse).ToList();
            // GetBytes always gives eight bytes for a ulong. After reversing on a little-endian
            // host, index 0 holds the most significant byte, which is where ReadCodeNumber takes
            // the code number from.
            rawBytes.Reverse(); // Need to reverse because BitConverter gives us the bytes in little endian

            return rawBytes;
        }

        public static List<PerformanceCheckCodeRaw> ParseDevicePerformanceCheckPacket(DataEnumerator enumerator)

        {
            List<PerformanceCheckCodeRaw>codesFromDevice = new List<PerformanceCheckCodeRaw>();

            // Packet layout: two skipped bytes, a count byte, then for each code an id byte, a
            // size byte and that many code bytes. For example, count 2 with sizes 8 and 8 reads 3
            // + 2×(2+8) = 23 bytes.
            try
            {
                // First step - we just need to skip the noted bytes and they should just be properly sequential
                enumerator.TryGetNext();
                enumerator.TryGetNext();

                byte numberOfCodesInPacket = enumerator.TryGetNext();

                for (; numberOfCodesInPacket > 0; numberOfCodesInPacket--)
                {
                    byte expectedCodeNumber = enumerator.TryGetNext();

                    // The size comes from one byte, so it is 0–255 and only 0 reaches the error
                    // branch; expectedCodeNumber is used only in that log message.
                    int rawCodeSize = enumerator.TryGetNext();
                    if (rawCodeSize > 0)
                    {
                        List<byte> rawCode = enumerator.TryGetRange(rawCodeSize);
                        // Each code must pass its own checksum before parsing. The first failure
                        // aborts the whole packet, so codes already collected are not returned.
                        if (PerformanceCheckHelpers.IsValidChecksum(rawCode))
                        {
                            codesFromDevice.Add(ParsePerformanceCheckCodeRaw(rawCode));
                        }
                        else
                        {
                            Log.LogError("Performance Check: Invalid CRC.", typeof(PerformanceCheckCodeParser));
                            throw new UdfException(string.Format("Performance Check: Packet failed to parse. Reason: {0}", PerformanceCheckParsingStatus.CRCFailure), UDFParserErrorType.PERFORMANCE_CHECK_PARSE_ERROR);
                        }
                    }
                    else
                    {
                        Log.LogError(string.Format("Performance Check: Code size was 0. ID: {0}", expectedCodeNumber), typeof(PerformanceCheckCodeParser));
                        throw new UdfException(string.Format("Performance Check: Packet failed to parse. Reason: {0}", PerformanceCheckParsingStatus.NoResult), UDFParserErrorType.PERFORMANCE_CHECK_CODE_SIZE_NEG_OR_ZERO);
                    }
                }
            }
            catch (UdfException)
            {
                // UdfException raised by the checks above passes through unchanged instead of
                // being rewrapped by the general handler below.
                throw;
            }
            catch (System.Exception e)
            {
                // Any other exception is logged and wrapped as ErrorEncountered, keeping the
                // original as the inner exception.
                Log.LogError("Performance Check: An exception was encountered while parsing code.", e, typeof(PerformanceCheckCodeParser));
                throw new UdfException(string.Format("Performance Check: Packet failed to parse. Reason: {0}", PerformanceCheckParsingStatus.ErrorEncountered), e, UDFParserErrorType.PERFORMANCE_CHECK_CODE_SIZE_NEG_OR_ZERO);
            }

            return codesFromDevice;
        }

        /// <summary>
        /// The overloads chain: strings decode to raw records, raw records reduce to their code
        /// numbers, and the set lookup decides the version.
        /// </summary>
        public static PerformanceCheckVersion GetPerformanceCheckVersion(List<string> obfuscatedCodes)
        {
            var rawCodes = new List<PerformanceCheckCodeRaw>();
            foreach (var obfuscatedCode in obfuscatedCodes)
            {
                rawCodes.Add(ParseObfuscatedPerformanceCheckCodeToRaw(obfuscatedCode));
            }

            return GetPerformanceCheckVersion(rawCodes);
        }

        public static PerformanceCheckVersion GetPerformanceCheckVersion(List<PerformanceCheckCodeRaw> rawCodes)
        {
            var definedCodes = new HashSet<int>();
            foreach (var rawCode in rawCodes)
            {
                // Repeated code numbers collapse in the set, so two copies of a code count once.
                definedCodes.Add((int)rawCode.CodeNumber);
            }

            return GetPerformanceCheckVersion(definedCodes);
        }

        public static PerformanceCheckVersion GetPerformanceCheckVersion(HashSet<int> codeNumbers)
        {
            PerformanceCheckVersion result;
            if (!SupportedPerformanceCheckVersions.TryGetValue(codeNumbers, out result))
            {
                // An unmatched set yields -1 cast to PerformanceCheckVersion rather than an
                // exception.
                return (PerformanceCheckVersion) (-1);
            }

            return result;
        }
	}
}
