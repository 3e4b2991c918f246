/*
 * Outcomes of parsing one code; a CRC failure leaves ParsedCode null.
 */
namespace Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck
{
    public enum PerformanceCheckParsingStatus
    {
        Success,
        CRCFailure,
        NoResult,
        ErrorEncountered
    }
}
