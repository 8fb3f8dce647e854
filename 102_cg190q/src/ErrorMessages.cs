/*
 * Supplies error text and builds the RQ values thrown across this code: b passes the shared
 * instance v with the code, message and arguments to mR.a, and T picks the text to use for a given
 * code and message.
 */
using System;
using EvdeFen.Sql;

namespace cg190q
{
    internal class ErrorMessages : Ax
    {
        public static ErrorMessages v = new ErrorMessages();
        private ApJ<string, string> localizedMessages = null;

        protected internal ErrorMessages()
        {
            localizedMessages = new ApJ<string, string>();
            localizedMessages.k("Column {0} is required", "");
            localizedMessages.k("Operator {0} not supported", "");
        }
        public string T(string code, string message)
        {
            // The message is returned as given unless code equals mR.j and TextHelpers.tk returns
            // false for the text localizedMessages holds for that message; in that case the
            // looked-up text is returned instead.
            string text = message;
            bool K = !code.Equals(mR.j);
            if (!K)
            {
                string localized = localizedMessages.k(message);
                K = TextHelpers.tk(localized);
                if (!K)
                {
                    text = localized;
                }
            }
            string result = text;
            return result;
        }

        public static RQ b(string code, string message, params object[] args)
        {
            RQ error = mR.a(v, code, message, args);
            return error;
        }
    }
}
