using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyDataContainers.DataParsing.Interfaces
{
    /// <summary>
    /// A block of raw bytes that a format configuration can parse
    /// </summary>
    public interface IFormatParsable
    {
        int PayloadStart { get; }

        int PayloadLength { get; }

        List<byte> RawUDFData { get; }

        /// <summary>
        /// Takes the absolute index into RawUDFData where the next record starts.
        /// </summary>
        uint GetFormatId(int currentPosition);
    }
}
