/*
 * Wraps one raw performance check code as an IFormatParsable block that a FormatConfiguration
 * parses from position 0 across its full length. The constructor copies the bytes and derives
 * CodeNumber from the first byte at once. GetFormatId returns that number for every position.
 * ComputedCRC lazily produces the checksum byte that the parser compares with the CRC parsed from
 * the code.
 */
using System.Collections.Generic;
using System.Linq;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Interfaces;


namespace Zentevik.Obtedex.TherapyParsing.PerformanceCheck
{
    public class PerformanceCheckCodePayloadBlock : IFormatParsable
    {
        //the whole list of raw bytes from instantiated from the pieces of bytes given

        #region Private Members
        private List<byte> _rawUdfData;
        /// <summary>
        /// Cached result of ComputedCRC, where 0 means not yet computed, so a checksum that really
        /// is 0 is recomputed on each access.
        /// </summary>
        private byte _computedCRC;
        #endregion

        #region Constructors
        // Extract from raw list of bytes
        /// <summary>
        /// Instantiate from an array of bytes collated from a performance check package
        /// </summary>
        /// <param name="dataBlock">The raw bytes to decompose into a payload</param>
        public PerformanceCheckCodePayloadBlock(IEnumerable<byte> dataBlock)
        {
                _rawUdfData = dataBlock.ToList();
                // Runs in the constructor, so an empty input throws here when the first byte is
                // indexed.
                CodeNumber = ReadCodeNumber();
        }
        #endregion

        #region Accessors
        public uint CodeNumber { get; private set; }

        public int PayloadStart
        {
            get
            {
                return 0; 
            }
        }

        public int PayloadLength
        {
            get
            {
                if (RawUDFData != null)
                {
                    return RawUDFData.Count;
                }
                return 0;
            }
        }

        public List<byte> RawUDFData
        {
            get { return _rawUdfData; }
        }

        public uint GetFormatId(int currentPosition)
        {
            return this.CodeNumber;
        }

        private byte ReadCodeNumber()
        {
            byte firstByte = RawUDFData[0];

            // Keeps only the bits set in 0x7C (bits 2 through 6) and shifts them down by the count
            // GetShift reports for that mask, so the first byte's other bits never affect the code
            // number.
            byte maskedValue = (byte) (firstByte & 0x7C);
            int shiftCount = ByteManipulator.GetShift(0x7C);
            List<byte> singleByteShiftList = new List<byte>() {maskedValue};

            List<byte> shiftedList = ByteManipulator.ShiftByteListRight(singleByteShiftList, shiftCount);
            return shiftedList[0];
        }

        #region Computed Data
        public byte ComputedCRC
        {
            get
            {
                if (_computedCRC == 0)
                {
                    _computedCRC = PerformanceCheckHelpers.ComputeCRC(RawUDFData);
                }
                return _computedCRC;
            }
        }

        #endregion // Computed Data
        #endregion // Accessors
    }
}
