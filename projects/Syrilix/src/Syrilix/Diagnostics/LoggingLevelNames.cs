using Syrilix.Diagnostics;

/// <summary>
/// The other names the parts use for the six logging levels. They are static extension members
/// rather than enum aliases, so a level still prints and parses under its own name; the class
/// stands in the global namespace so that the names resolve wherever LoggingLevel does, also where
/// it is written qualified.
/// </summary>
public static class LoggingLevelNames
{
    extension(LoggingLevel)
    {
        public static LoggingLevel TRACE => LoggingLevel.Trace;
        public static LoggingLevel Verbose => LoggingLevel.Trace;
        public static LoggingLevel All => LoggingLevel.Trace;
        public static LoggingLevel Call => LoggingLevel.Trace;
        public static LoggingLevel InputOutput => LoggingLevel.Trace;
        public static LoggingLevel Detailed => LoggingLevel.Trace;
        public static LoggingLevel Diagnostic => LoggingLevel.Trace;
        public static LoggingLevel Crumbs => LoggingLevel.Trace;
        public static LoggingLevel DEBUG => LoggingLevel.Debug;
        public static LoggingLevel Low => LoggingLevel.Debug;
        public static LoggingLevel Result => LoggingLevel.Debug;
        public static LoggingLevel INFO => LoggingLevel.Info;
        public static LoggingLevel Information => LoggingLevel.Info;
        public static LoggingLevel Informational => LoggingLevel.Info;
        public static LoggingLevel Notice => LoggingLevel.Info;
        public static LoggingLevel Standard => LoggingLevel.Info;
        public static LoggingLevel Report => LoggingLevel.Info;
        public static LoggingLevel Default => LoggingLevel.Info;
        public static LoggingLevel Medium => LoggingLevel.Info;
        public static LoggingLevel Audit => LoggingLevel.Info;
        public static LoggingLevel WARN => LoggingLevel.Warn;
        public static LoggingLevel Warning => LoggingLevel.Warn;
        public static LoggingLevel Yellow => LoggingLevel.Warn;
        public static LoggingLevel Important => LoggingLevel.Warn;
        public static LoggingLevel ERROR => LoggingLevel.Error;
        public static LoggingLevel Exceptional => LoggingLevel.Error;
        public static LoggingLevel FATAL => LoggingLevel.Fatal;
        public static LoggingLevel Critical => LoggingLevel.Fatal;
    }
}
