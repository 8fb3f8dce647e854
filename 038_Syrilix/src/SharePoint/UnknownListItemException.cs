/*
 * An exception type whose four constructors each hand their arguments unchanged to the base
 * Exception, with no added state or behaviour.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint {
    [Serializable()]
    [System.Diagnostics.DebuggerNonUserCode]
    class UnknownListItemException : Exception {
        public UnknownListItemException()
            : base() {
        }

        public UnknownListItemException(string message)
            : base(message) {
        }

        public UnknownListItemException(string message, System.Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, pairing with the Serializable attribute so
        /// instances can be deserialized.
        /// </summary>
        protected UnknownListItemException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }

    }
}
