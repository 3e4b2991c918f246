using System.Collections.Generic;
using System.Linq;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Interfaces;
namespace Zentevik.Obtedex.TherapyParsing.PerformanceCheck
{
    public class PerformanceCheckCodeRawPayloadBlock : IFormatParsable
    {
        //the whole list of raw bytes from instantiated from the pieces of bytes given

        #region Private Members
        private List<byte> _rawUdfData;
        #endregion

        #region Constructors
        // Extract from raw list of bytes
        /// <summary>
        /// Instantiate from an array of bytes collated from a performance check package
        /// </summary>
        /// <param name="dataBlock">The raw bytes to decompose into a payload</param>
        public PerformanceCheckCodeRawPayloadBlock(IEnumerable<byte> dataBlock)
        {
            // Unlike the coded block, no byte is read here, so an empty list is accepted.
            _rawUdfData = dataBlock.ToList();
        }
        #endregion

        #region Accessors

        public int PayloadStart
        {
            get
            {
                // The payload starts at the first byte and spans the whole list.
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
            // Always 0 whatever the position; the coded block reports its code number instead.
            return 0;
        }
        #endregion // Accessors
    }
}
