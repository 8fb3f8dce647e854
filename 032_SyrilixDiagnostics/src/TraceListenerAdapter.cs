/*
 * Forwards all System.Diagnostics trace text to Logger at Trace level, whether written with Write
 * or WriteLine.
 */
namespace Syrilix.Diagnostics
{
    public class TraceListenerAdapter : System.Diagnostics.TraceListener
    {
        public override void Write(string message)
        {
            Logger.Write(LoggingLevel.Trace, message);
        }

        public override void WriteLine(string message)
        {
            // No line break is appended here.
            Logger.Write(LoggingLevel.Trace, message);
        }
    }
}
