/*
 * Wraps errors with an integer code. Constructors that take only an inner exception derive the
 * code from it. An inner CodedException keeps its code, a SocketException gives its
 * SocketErrorCode, and anything else gives 700. The message is the inner CodedException's message,
 * or "System error: " followed by the inner message.
 */
namespace ft220W
{
    using System;

    internal sealed class CodedException : System.Exception
    {
        // Fields
        private int code;
        public static string GetMessage(System.Exception error)
        {
            return error.Message;
        }

        private static int GetCode(System.Exception error)
        {
            if (error is CodedException)
            {
                return ((CodedException)error).GetErrorCode();
            }

            if (error is System.Net.Sockets.SocketException)
            {
                return (int)((System.Net.Sockets.SocketException)error).SocketErrorCode;
            }

            // Fallback code for every exception type that carries no code of its own.
            return 700;
        }

        private static string GetDescription(System.Exception error)
        {
            if (error is CodedException)
            {
                return ((CodedException)error).GetErrorMessage();
            }

            return "System error: " + GetMessage(error);
        }

        public CodedException(System.Exception inner, int code, string message) : base(message, inner)
        {
            this.code = code;
        }

        public CodedException(int code, string message)
            : this(null, code, message)
        {
        }

        public CodedException(System.Exception inner, string message)
            : this(inner, GetCode(inner), message)
        {
        }

        /// <summary>
        /// Chains through the inner-and-message constructor, so both code and message come from
        /// inner.
        /// </summary>
        public CodedException(System.Exception inner) : this(inner, GetDescription(inner))
        {
        }

        public int GetErrorCode()
        {
            return this.code;
        }

        public string GetErrorMessage()
        {
            return this.Message;
        }
    }
}
