/*
 * An exception for device data that fails to parse, tagged with a UDFParserErrorType that both
 * constructors require; the second also keeps the exception that caused the failure.
 */
namespace Zentevik.Obtedex.TherapyDataContainers.Exception
{
    /// <summary>
    /// Raised when device data fails to parse
    /// </summary>
    public class UdfException : System.Exception
    {
        #region Constructors
        public UdfException(string message, UDFParserErrorType errorType) : base(message)
        {
            ErrorType = errorType;
        }

        public UdfException(string message, System.Exception innerException, UDFParserErrorType errorType) : base(message, innerException)
        {
            ErrorType = errorType;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Set only by the constructors, so callers can branch on the kind of failure.
        /// </summary>
        public UDFParserErrorType ErrorType { get; private set; }
        #endregion
    }
}
