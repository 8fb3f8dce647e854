/*
 * Protocol-failure exception whose message is the given text. Only for null is it replaced by a
 * fixed text saying that communication broke on an unrecognizable message.
 */
using System;
using EvdeFen.Sql;

namespace PostgresDriver {
    internal sealed class ProtocolException : Exception {
        public ProtocolException(string aM) : base(BuildMessage(aM)) {
        }

        public static string BuildMessage(string aM) {
            string x;
            if (aM != null) {
                x = aM;
            }
            else {
                x = string.Format("{0} {1}", "Communication with server broken.", "Unrecognizable or wrong message.");
            }

            var aP = x;
            return aP;
        }
    }
}
