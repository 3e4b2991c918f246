using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zentevik.Obtedex.TherapyDataContainers;
using Zentevik.Obtedex.TherapyDataContainers.Exception;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;
using Zentevik.Obtedex.TherapyParsing.PerformanceCheck;

namespace TherapyParsing.Tests
{
    public class PerformanceCheckCodeParserTests
    {
        private static readonly List<string> CODES_0_TO_4 = new List<string>
        {
            "13479206845413042518", "11902944777774603192", "11204198502685182798", "15851349033523298882", "16682075133874954306"
        };

        /// <summary>
        /// Expected to parse as code 1; the last byte is its CRC, as CODE_3's last byte 0xCF is in
        /// the block test.
        /// </summary>
        private static readonly byte[] CODE_1 = { 0x85, 0xA1, 0xB2, 0xC3, 0xD4, 0xE5, 0xF6, 0x90 };
        private static readonly byte[] CODE_3 = { 0x8D, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0xCF };

        [Fact]
        public void DeobfuscateDepermutesAndUnmasksTheCode()
        {
            Assert.Equal(CODE_3, PerformanceCheckCodeParser.DeobfuscatePerformanceCheckCode("15851349033523298882"));
            // A string containing letters is expected to raise ArgumentOutOfRangeException rather
            // than return bytes.
            Assert.Throws<ArgumentOutOfRangeException>(() => PerformanceCheckCodeParser.DeobfuscatePerformanceCheckCode("12AB"));
        }

        [Fact]
        public void VersionFromCodeNumbersIgnoresOrderAndIsMinusOneWhenUnknown()
        {
            Assert.Equal(PerformanceCheckVersion.ProDuo, PerformanceCheckCodeParser.GetPerformanceCheckVersion(new HashSet<int> { 0, 1, 2, 3, 4 }));
            // Number 18 stands in the place of 12, so this set does not merely run from 9 to 13.
            Assert.Equal(PerformanceCheckVersion.ProDuoPapYesAutoNiv, PerformanceCheckCodeParser.GetPerformanceCheckVersion(new HashSet<int> { 9, 10, 11, 18, 13 }));
            // Three numbers match no version, and the result is -1 cast to the enum rather than an
            // exception.
            Assert.Equal((PerformanceCheckVersion) (-1), PerformanceCheckCodeParser.GetPerformanceCheckVersion(new HashSet<int> { 0, 1, 2 }));
        }

        [Fact]
        public void ParsesRawCodesFromBytesAndFromObfuscatedCodes()
        {
            PerformanceCheckCodeRaw fromBytes = PerformanceCheckCodeParser.ParsePerformanceCheckCodeRaw(CODE_1.ToList());
            Assert.Equal(1u, fromBytes.CodeNumber);
            Assert.Equal(CODE_1, fromBytes.RawCode);

            PerformanceCheckCodeRaw fromCode = PerformanceCheckCodeParser.ParseObfuscatedPerformanceCheckCodeToRaw(CODES_0_TO_4[1]);
            Assert.Equal(1u, fromCode.CodeNumber);
            Assert.Equal(CODE_1, fromCode.RawCode);
            Assert.Equal(CODES_0_TO_4[1], fromCode.ObfuscatedCode);
        }

        [Fact]
        public void ParsesACodeBlockThroughItsOwnConfiguration()
        {
            // CODE_3's last byte 0xCF is read back as the CRC, and the version passed in is stored
            // on the parsed code.
            PerformanceCheckCodeParseResult result = PerformanceCheckCodeParser.ParsePerformanceCheckCodeBlock(CODE_3.ToList(), PerformanceCheckVersion.ProDuoPap);

            Assert.Equal(PerformanceCheckParsingStatus.Success, result.Status);
            Assert.Equal(3, result.ParsedCode.CodeNumber);
            Assert.Equal(0xCF, result.ParsedCode.CRC);
            Assert.Equal(PerformanceCheckVersion.ProDuoPap, result.ParsedCode.Version);
        }

        [Fact]
        public void ParsesCodesFiveToEightAndFourteenToSeventeenThroughTheOtherConfiguration()
        {
            var code17 = new List<byte> { 0xC5, 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC, 0x25 };

            // No version is passed here; the test only checks code number 17 and CRC 0x25.
            PerformanceCheckCodeParseResult result = PerformanceCheckCodeParser.ParsePerformanceCheckCodeBlock(code17);

            Assert.Equal(17, result.ParsedCode.CodeNumber);
            Assert.Equal(0x25, result.ParsedCode.CRC);
        }

        [Fact]
        public void ACodeBlockWithAWrongCRCFailsWithoutAParsedCode()
        {
            List<byte> code = CODE_3.ToList();
            // Changing the CRC byte from 0xCF to 0x95 is enough to give CRCFailure.
            code[7] = 0x95;

            PerformanceCheckCodeParseResult result = PerformanceCheckCodeParser.ParsePerformanceCheckCodeBlock(code);

            Assert.Equal(PerformanceCheckParsingStatus.CRCFailure, result.Status);
            Assert.Null(result.ParsedCode);
        }

        [Fact]
        public void ReadsEachCodeOfADevicePacketInOrder()
        {
            // Each code is preceded by its code number and the value 8, its length: 3 and 8 before
            // CODE_3, then 1 and 8 before CODE_1.
            var packet = new List<byte> { 0xAA, 0xBB, 2, 3, 8 };
            packet.AddRange(CODE_3);
            packet.AddRange(new byte[] { 1, 8 });
            packet.AddRange(CODE_1);

            List<PerformanceCheckCodeRaw> codes = PerformanceCheckCodeParser.ParseDevicePerformanceCheckPacket(new DataEnumerator(packet));

            // The codes come back in packet order, 3 then 1.
            Assert.Equal(new uint[] { 3, 1 }, codes.Select(c => c.CodeNumber));
            Assert.Equal(CODE_3, codes[0].RawCode);
        }

        [Fact]
        public void ADevicePacketThatCannotBeParsedThrowsUdfException()
        {
            // The last byte of CODE_3 is swapped for 0x95, so the packet reader raises
            // PERFORMANCE_CHECK_PARSE_ERROR instead of returning a code with a bad CRC.
            List<byte> badChecksum = new List<byte> { 0, 0, 1, 3, 8 }.Concat(CODE_3.Take(7)).Concat(new byte[] { 0x95 }).ToList();
            var badChecksumError = Assert.Throws<UdfException>(() => PerformanceCheckCodeParser.ParseDevicePerformanceCheckPacket(new DataEnumerator(badChecksum)));
            Assert.Equal(UDFParserErrorType.PERFORMANCE_CHECK_PARSE_ERROR, badChecksumError.ErrorType);

            // The same leading bytes with 0 in place of 8 give the size error.
            var sizeZeroError = Assert.Throws<UdfException>(() => PerformanceCheckCodeParser.ParseDevicePerformanceCheckPacket(new DataEnumerator(new byte[] { 0, 0, 1, 3, 0 })));
            Assert.Equal(UDFParserErrorType.PERFORMANCE_CHECK_CODE_SIZE_NEG_OR_ZERO, sizeZeroError.ErrorType);

            // Only one byte follows the 8, so the read runs short; the test requires only that the
            // UdfException carries an inner exception.
            var cutShortError = Assert.Throws<UdfException>(() => PerformanceCheckCodeParser.ParseDevicePerformanceCheckPacket(new DataEnumerator(new byte[] { 0, 0, 1, 3, 8, 0x8D })));
            Assert.NotNull(cutShortError.InnerException);
        }

        [Fact]
        public void VersionFromObfuscatedCodes()
        {
            Assert.Equal(PerformanceCheckVersion.ProDuo, PerformanceCheckCodeParser.GetPerformanceCheckVersion(CODES_0_TO_4));
        }
    }
}
