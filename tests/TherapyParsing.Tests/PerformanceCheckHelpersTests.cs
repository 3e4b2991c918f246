/*
 * Tests the CRC helpers: the computed CRC is the low byte of a CRC-32 over every byte but the
 * last, and a code is valid when its last byte equals that value.
 */
using System.Collections.Generic;
using System.Text;
using Xunit;
using Zentevik.Obtedex.TherapyParsing.PerformanceCheck;

namespace TherapyParsing.Tests
{
    public class PerformanceCheckHelpersTests
    {
        [Fact]
        public void ComputeCRCIsTheLowByteOfTheCRC32OfAllButTheLastByte()
        {
            // The standard CRC-32 check value of ASCII "123456789" is 0xCBF43926, so 0x26 is
            // expected and the trailing 0xAA must be left out of the sum.
            var bytes = new List<byte>(Encoding.ASCII.GetBytes("123456789")) { 0xAA };

            Assert.Equal(0x26, PerformanceCheckHelpers.ComputeCRC(bytes));
        }

        [Fact]
        public void IsValidChecksumComparesTheLastByteWithTheComputedCRC()
        {
            var code = new List<byte> { 0x81, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x4D };
            Assert.True(PerformanceCheckHelpers.IsValidChecksum(code));

            // Changing only the last byte from 0x4D to 0x4E makes the same code invalid.
            code[7] = 0x4E;
            Assert.False(PerformanceCheckHelpers.IsValidChecksum(code));
        }
    }
}
