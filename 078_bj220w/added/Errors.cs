using System;
using System.Runtime.Serialization;

namespace bj220w {
    /// <summary>
    /// The part's error: the name of what raised it (its Source; callers give "" or their type's name), the
    /// message and the exception that caused it.
    /// </summary>
    [Serializable]
    internal class uT : Exception {
        public uT(string source, string message) : this(source, message, null) {
        }

        public uT(string source, string message, Exception inner) : base(message, inner) {
            Source = source;
        }

        protected uT(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
