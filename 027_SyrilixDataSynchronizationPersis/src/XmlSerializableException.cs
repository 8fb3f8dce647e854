/*
 * Converts an error chain into a tree that XmlSerializer can write, and rebuilds a
 * System.Exception chain from that tree. The IError constructor copies the stack, type and
 * message, then recurses through inner errors so that each node holds its own inner node.
 * CreateWrappedException walks the same chain back, one exception per node.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Xml;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    [XmlRoot(IsNullable = false, Namespace = Const.NamespaceSynchronizationHistory)]
    [XmlType(AnonymousType = true, Namespace = Const.NamespaceSynchronizationHistory)]
    public class XmlSerializableException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSerializableException"/> class.
        /// </summary>
        public XmlSerializableException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSerializableException"/> class.
        /// </summary>
        /// <param name="value">The exception.</param>
        public XmlSerializableException(IError value)
        {
            StackTrace = value.Stack;
            Type = value.Type;
            Message = value.Message;

            // Recursion stops at the first null inner error, so a chain of three errors becomes
            // three nested nodes.
            if (value.InnerError != null)
            {
                InnerException = new XmlSerializableException(value.InnerError);
            }
        }

        [XmlElement("stackTrace")]
        public String EncodedStackTrace { get; set; }

        /// <summary>
        /// Only the encoded form is written to XML; this property encodes on set and decodes on
        /// get.
        /// </summary>
        [XmlIgnore]
        public String StackTrace
        {
            get { return EncodedStackTrace.GetSanitizedDecoding(); }
            set { EncodedStackTrace = value.GetSanitizedEncoding(); }
        }

        [XmlElement("innerException")]
        public XmlSerializableException InnerException { get; set; }

        [XmlAttribute("type")]
        public String Type { get; set; }

        [XmlAttribute("message")]
        public String Message { get; set; }

        public Exception CreateWrappedException()
        {
            Type type = typeof(Exception);
            try
            {
                // Type.GetType returns null for an unknown name and throws on a malformed or null
                // one; the catch leaves the Exception default in place.
                type = global::System.Type.GetType(Type);
            }
            catch (Exception)
            {
            }

            // A name that resolves to a type that is not an exception also falls back to
            // Exception.
            if (type == null || !typeof(Exception).IsAssignableFrom(type))
            {
                type = typeof(Exception);
            }

            // Only a public parameterless constructor is used; types without one become a plain
            // Exception.
            ConstructorInfo ci = type.GetConstructor(new Type[0]);
            if (ci == null)
            {
                type = typeof(Exception);
                ci = type.GetConstructor(new Type[0]);
            }


            var exception = (Exception)ci.Invoke(new Object[0]);
            Type exceptionType = typeof(Exception);
            BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance;

            // Exception has no public setters for these values, so they are written into its
            // non-public fields by name.
            exceptionType.GetField("_message", bindingFlags).SetValue(exception, Message, bindingFlags, null, null);
            exceptionType.GetField("_stackTraceString", bindingFlags).SetValue(exception, StackTrace, bindingFlags, null, null);
            if (InnerException != null)
            {
                exceptionType.GetField("_innerException", bindingFlags).SetValue(exception, InnerException.CreateWrappedException(), bindingFlags, null, null);
            }

            return exception;
        }
    }
}
