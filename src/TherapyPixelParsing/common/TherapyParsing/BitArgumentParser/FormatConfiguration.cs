using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Interfaces;

namespace Zentevik.Obtedex.TherapyParsing.BitArgumentParser
{
    /// <summary>
    /// The formats a packet may hold, deserialized from an XML configuration
    /// </summary>
    public class FormatConfiguration
    {
        /// <summary>
        /// The data records parsed from a packet, in order
        /// </summary>
        public class ParsePacketResult
        {
            /// <summary>
            /// Created once; ParsePacket fills this same list.
            /// </summary>
            private List<DataRecord> _dataRecords = new List<DataRecord>();

            public List<DataRecord> DataRecords
            {
                get { return _dataRecords; }
            }
        }

        #region Accessors
        [XmlElement("Format")]
        public List<Format> Formats { get; set; }
        #endregion

        // Parses one record a format from the start of the payload until no format has the packet's format ID
        public ParsePacketResult ParsePacket(IFormatParsable packet)
        {
            var result = new ParsePacketResult();
            int position = packet.PayloadStart;
            // Only a record's start is checked against the payload end, not its length.
            while (position < packet.PayloadStart + packet.PayloadLength)
            {
                uint formatId = packet.GetFormatId(position);
                // When IDs repeat, the first matching format wins.
                Format format = Formats.FirstOrDefault(f => f.ID == formatId);
                if (format == null)
                {
                    // An unknown ID ends parsing without error, returning the records read so far.
                    break;
                }

                var arguments = new Dictionary<string, ulong>();
                foreach (FormatArgument argument in format.Arguments)
                {
                    // A repeated argument name overwrites the earlier value.
                    arguments[argument.Name] = ReadArgument(packet.RawUDFData, position + argument.Offset, argument.Mask);
                }
                result.DataRecords.Add(new DataRecord(format.ID, arguments));
                position += format.Length;
            }
            return result;
        }

        // Reads the masked bytes at the position as a big-endian number, shifted right past the mask's trailing zeros
        private static ulong ReadArgument(List<byte> data, int position, string hexMask)
        {
            // Throws FormatException on non-hex text and OverflowException beyond 64 bits.
            ulong mask = Convert.ToUInt64(hexMask, 16);
            // Odd digit counts round up: "F00" reads 2 bytes.
            int size = (hexMask.Length + 1) / 2;
            var maskedBytes = new List<byte>();
            for (int i = 0; i < size; i++)
            {
                // Each byte is masked with the mask byte aligned to it, the first byte with the
                // highest.
                maskedBytes.Add((byte) (data[position + i] & (mask >> (8 * (size - 1 - i)))));
            }

            ulong value = 0;
            // Example: mask "0FF0" over 0x12 0x34 masks to 0x02 0x30, then a shift of 4 gives
            // 0x23.
            foreach (byte shiftedByte in ByteManipulator.ShiftByteListRight(maskedBytes, ByteManipulator.GetShift(mask)))
            {
                value = (value << 8) | shiftedByte;
            }
            return value;
        }
    }
}
