namespace Syrilix.OData
{
    /// <summary>
    /// The error body of OData 3 and 4 ("error": code, message, innererror); the inner error's
    /// type and stack trace are the service's own exception's.
    /// </summary>
    internal class ODataJsonError : ODataJsonErrorBase
    {
        public string Message { get; set; }

        public ODataExceptionDescription InnerError { get; set; }

        public override string GetFullMessage()
        {
            var innerMessage = InnerError?.Message;
            if (string.IsNullOrEmpty(innerMessage) || innerMessage == Message)
            {
                return Message;
            }

            return $"{Message} ({innerMessage})";
        }

        public override string GetOriginalStackTrace() => InnerError?.StackTrace ?? string.Empty;

        public override string GetOriginalType() => InnerError?.Type ?? string.Empty;
    }

    /// <summary>
    /// The service-side exception an error body describes.
    /// </summary>
    internal class ODataExceptionDescription
    {
        public string Message { get; set; }

        public string Type { get; set; }

        public string StackTrace { get; set; }
    }
}
