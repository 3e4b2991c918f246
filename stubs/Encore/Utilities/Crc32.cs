// Stand-in for the maker's Encore.Utilities library (not served by any registry): hands the standard CRC-32 on to System.IO.Hashing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Encore.Utilities
{
    public static class Crc32
    {
        public static UInt32 ComputeCRC(IEnumerable<byte> bytes)
        {
            return System.IO.Hashing.Crc32.HashToUInt32(bytes.ToArray());
        }
    }
}
