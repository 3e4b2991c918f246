/*
 * Kinds of performance check parse failure that a UdfException carries.
 */
namespace Zentevik.Obtedex.TherapyDataContainers.Exception
{
    public enum UDFParserErrorType
    {
        PERFORMANCE_CHECK_PARSE_ERROR,
        PERFORMANCE_CHECK_CODE_SIZE_NEG_OR_ZERO
    }
}
