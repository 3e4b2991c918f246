using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common
{
    public class ByteManipulator
    {
        // Returns the number of trailing zero bits of the mask
        public static int GetShift(ulong mask)
        {
            int shift = 0;
            // The zero check stops an endless loop; a zero mask gives 0.
            while (mask != 0 && (mask & 1) == 0)
            {
                mask >>= 1;
                shift++;
            }
            return shift;
        }

        // Shifts the big-endian number held in the list right by count bits, keeping its length
        public static List<byte> ShiftByteListRight(List<byte> bytes, int count)
        {
            int byteShift = count / 8;
            int bitShift = count % 8;
            var shiftedList = new List<byte>();
            for (int i = 0; i < bytes.Count; i++)
            {
                int source = i - byteShift;
                // Example: {0x12, 0x34} shifted by 4 gives {0x01, 0x23}.
                int high = source >= 0 ? bytes[source] >> bitShift : 0;
                // With bitShift 0 this part lies wholly above bit 7 and the byte cast drops it.
                int low = source > 0 ? bytes[source - 1] << (8 - bitShift) : 0;
                shiftedList.Add((byte) (high | low));
            }
            return shiftedList;
        }
    }
}
