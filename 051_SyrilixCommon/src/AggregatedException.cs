using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Syrilix.Common
{
    /// <summary>
    /// This Exception wraps any number of inner exceptions, which alltogether form the cause of the exception.
    /// </summary>
    [DebuggerNonUserCode]
    [Serializable]
    public class AggregatedException : Exception
    {
        /// <summary>
        /// Null entries from the params array are stored as given.
        /// </summary>
        private readonly List<Exception> _innerExceptions = new List<Exception>();

        /// <summary>
        /// Returns the inner exceptions which caused this aggregated exception.
        /// </summary>
        public IEnumerable<Exception> InnerExceptions
        {
            get { return _innerExceptions; }
        }

        /// <summary>
        /// Creates a new instance of <see cref="AggregatedException" />.
        /// </summary>
        /// <param name="innerExceptions">The exceptions which caused this aggregated exception.</param>
        public AggregatedException(params Exception[] innerExceptions)
        {
            // A null array leaves the list empty.
            if (innerExceptions == null)
            {
                return;
            }
            foreach (var innerException in innerExceptions)
            {
                _innerExceptions.Add(innerException);
            }
        }

        /// <summary>
        /// Subclasses must implement their own <em>ISerializable</em> constructor if they contain fields which must be serialized/deserialized.
        /// </summary>
        protected AggregatedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ErrorHandling.CheckForNull(nameof(info), info);

            // The key must match the one written in GetObjectData.
            var innerExceptions = info.GetValue("InnerExceptions", typeof(IEnumerable<Exception>)) as IEnumerable<Exception>;
            if (innerExceptions == null)
            {
                throw ErrorHandling.CreateException<SerializationException>("Deserialization of AggregatedException failed.");
            }

            foreach (var ex in innerExceptions)
            {
                _innerExceptions.Add(ex);
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ErrorHandling.CheckForNull(nameof(info), info);
            base.GetObjectData(info, context);
            info.AddValue("InnerExceptions", InnerExceptions, typeof(IEnumerable<Exception>));
        }

        /// <summary>
        /// Returns a concatenated string of all inner exceptions.
        /// </summary>
        /// <returns>A string in the form of InnerException1 + Separator + InnerException2 + Separator + ... For example: <em>"ArgumentException: Couldn't process the argument. ----- NullReferenceException: Object reference 
        /// not set to an instance of an object."</em>.</returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(base.ToString());

            // Base ToString is normally non-empty, so this shortcut rarely applies; otherwise each
            // inner exception follows a separator line of dashes.
            if (stringBuilder.Length == 0 && _innerExceptions.Count == 1)
            {
                stringBuilder.Append(_innerExceptions[0]);
                return stringBuilder.ToString();
            }

            foreach (var innerException in InnerExceptions)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("-----");
                stringBuilder.AppendLine();
                stringBuilder.Append(innerException);
            }
            return stringBuilder.ToString();
        }
    }
}
