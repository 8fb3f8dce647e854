using System;

namespace rto220B
{
    /// <summary>
    /// Class for mapping exception constants to their error messages
    /// </summary>
    internal class dZK
    {
        // Extraction Index Constants
        public static string[] W = {
        "/json/errors/[1]/message"
        };

		// Extraction Messaging Constants
        public static string[] S = {
        "/json/errors/[1]/code"
        };

		// Presence Check Constants
        public static string[] e = {
        "/json/errors/[1]/code",
        "/json/errors/[1]/code"
        };

		// Exception Check Constants
        public static string[] P = {
        "88","SERVICE_UNAVAILABLE"
        };

        private dZK()
        {
        }
    }
}
