namespace Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck
{
    /// <summary>
    /// The outcome of parsing one performance check code
    /// </summary>
    public class PerformanceCheckCodeParseResult
    {
        #region Accessors
        public PerformanceCheckParsingStatus Status { get; set; }

        /// <summary>
        /// Null on CRCFailure.
        /// </summary>
        public PerformanceCheckBase ParsedCode { get; set; }
        #endregion
    }
}
