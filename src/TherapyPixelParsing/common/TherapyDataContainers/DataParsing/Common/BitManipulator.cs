namespace Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common
{
    public class BitManipulator
    {
        // Bit i of the result is bit positions[i] of the value, bit 0 being the least significant
        public static ulong DepermuteNumber(ulong value, byte[] positions)
        {
            ulong result = 0;
            for (int i = 0; i < positions.Length; i++)
            {
                // Example: value 0b110 with positions {2, 0} gives 0b01. Positions must be below
                // 64.
                result |= ((value >> positions[i]) & 1UL) << i;
            }
            return result;
        }
    }
}
