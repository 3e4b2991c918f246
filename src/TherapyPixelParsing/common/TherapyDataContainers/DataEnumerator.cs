using System.Collections.Generic;
using System.Linq;

namespace Zentevik.Obtedex.TherapyDataContainers
{
    /// <summary>
    /// Reads the bytes of a device packet in order
    /// </summary>
    public class DataEnumerator
    {
        #region Private Members
        private List<byte> _data;
        /// <summary>
        /// Index of the next byte to read; starts at 0.
        /// </summary>
        private int _position;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiate over the bytes of a device packet
        /// </summary>
        /// <param name="packetBytes">The bytes to read</param>
        public DataEnumerator(IEnumerable<byte> packetBytes)
        {
            // Copied into a list, so later changes to the source are not seen.
            _data = packetBytes.ToList();
        }
        #endregion

        // Throws when no byte is left
        public byte TryGetNext()
        {
            // The index check throws before the position moves, so a failed read consumes nothing.
            byte next = _data[_position];
            _position++;
            return next;
        }

        // Throws when fewer than count bytes are left
        public List<byte> TryGetRange(int count)
        {
            // A failed range read leaves the position unchanged.
            List<byte> range = _data.GetRange(_position, count);
            _position += count;
            return range;
        }
    }
}
