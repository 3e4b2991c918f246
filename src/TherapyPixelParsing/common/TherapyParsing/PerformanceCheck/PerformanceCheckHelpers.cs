using System;
using System.Collections.Generic;
using System.Linq;
using Encore.Utilities;

namespace Zentevik.Obtedex.TherapyParsing.PerformanceCheck
{
    public class PerformanceCheckHelpers
    {
        public static byte ComputeCRC(List<byte> checkCodeBytes)
        {
            //Check code byte sequence: the bytes are computed by removing the 8-bit checksum(*)
            //from the end of Check Code #x, then computing the checksum of the remaining bytes.
            int size = checkCodeBytes.Count - 1;
            // Every byte but the last, which is the stored checksum; an empty list gives no bytes
            // here rather than failing.
            IEnumerable<byte> bytes = checkCodeBytes.Take(size);
            UInt32 crc = Crc32.ComputeCRC(bytes);
            var bytesCrc = BitConverter.GetBytes(crc);
            byte crcComputed;
            // Both branches pick the least significant byte of the 32-bit CRC.
            if (BitConverter.IsLittleEndian)
            {
                crcComputed = bytesCrc.First(); // Little Endian - bytes go from LSB to MSB
            }
            else
            {
                crcComputed = bytesCrc.Last(); // Big Endian - bytes go from MSB to LSB
            }
            return crcComputed;
        }

        public static byte ReadCRC(List<byte> checkCodeBytes)
        {
            //In this situation, the individual Check Code is represented by a hash among a unique collection
            //of elements.  The final byte is the CRC and needs to be validated.  The algorithm used to test is:
            //Take all the bytes in the Check Code(*) except the last one - that's the CRC byte. 
            //On these bytes, compute a 32-bit Cyclic Redundancy Check.  The other bytes are not used.
            //Take the least significant byte of the 32-bit CRC and compare it to the Check Code's final byte
            return checkCodeBytes.Last();
        }

        public static bool IsValidChecksum(List<byte> bytes)
        {
            byte readCRC = ReadCRC(bytes);
            byte computedCRC = ComputeCRC(bytes);
            // True only when the last byte equals the low byte of the CRC over the other bytes.
            return readCRC == computedCRC;
        }
    }
}
