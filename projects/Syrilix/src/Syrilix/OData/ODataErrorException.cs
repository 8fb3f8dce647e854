using System;

namespace Syrilix.OData
{
    /// <summary>
    /// An error that the OData service answered with, carrying its code and the service-side
    /// exception's type and stack trace.
    /// </summary>
    [Serializable]
    public class ODataErrorException : Exception
    {
        public ODataErrorException(string message, string code, string originalType, string originalStackTrace)
            : base(message)
        {
            Code = code;
            OriginalType = originalType;
            OriginalStackTrace = originalStackTrace;
        }

        public string Code { get; }

        public string OriginalType { get; }

        public string OriginalStackTrace { get; }
    }
}
