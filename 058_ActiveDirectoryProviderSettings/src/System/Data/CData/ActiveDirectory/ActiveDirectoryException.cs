using System;
using System.Data.Common;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace System.Data.CData.ActiveDirectory {
    /// <summary><para>When an exception comes from <c>System.Data.CData.ActiveDirectory</c> data provider.</para></summary>
    [Serializable]
    public class ActiveDirectoryException : DbException
    {
        internal int code;
        internal int kind;
        internal string sqlState;

        /// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryException</c> class with the specified error code and detail message.</summary>
        /// <param name="code">Error code.</param>
        /// <param name="message">Error message.</param>
        public ActiveDirectoryException(int code, String message) : this(code, 0, "", message, null) {
        }

        /// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryException</c> class with the specified error code, detail message, and inner exception.</summary>
        /// <param name="code">Error code.</param>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">Inner exception that is wrapped by this exception. Can be <c>null</c>.</param>
        public ActiveDirectoryException(int code, String message, Exception innerException) : this(code, 0, "", message, innerException) {
        }

        /// <summary>Creates a new instance of <c>System.Data.CData.ActiveDirectory.ActiveDirectoryException</c> class.</summary>
        /// <param name="code">Error code.</param>
        /// <param name="kind">Error kind.</param>
        /// <param name="sqlState">SQL state</param>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">Inner exception that is wrapped by this exception. Can be <c>null</c>.</param>
        public ActiveDirectoryException(int code, int kind, String sqlState, String message, Exception innerException)
            : base("[" + code + "] " + message, innerException) {
            // The raw kind is kept even when it is not a defined ExceptionKind; Kind maps unknown
            // values later.
            this.code = code;
            this.kind = kind;
            this.sqlState = sqlState;
            // Kind and SQL state are also put in Data so callers that only see a DbException can
            // read them.
            this.Data["ErrorKind"] = kind;
            this.Data["SqlState"] = sqlState;
        }

        /// <summary>The five-digit SQL state code, if available. Otherwise, <c>null</c>.</summary>
        public String SqlState {
            get { return sqlState; }
        }

        /// <summary>The kind of the exception.</summary>
        public ExceptionKind Kind {
            get {
                // Any undefined numeric kind is reported as OtherError rather than cast to a value
                // outside the enum.
                if (Enum.IsDefined(typeof(ExceptionKind), kind))
                    return (ExceptionKind)kind;
                else
                    return ExceptionKind.OtherError;
            }
        }

        /// <summary>Initializes a new instance of the <c>System.Data.CData.ActiveDirectory.ActiveDirectoryException</c> class with serialized data.</summary>
        /// <param name="info">The <c>System.Runtime.Serialization.SerializationInfo</c> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="ctxt">The <c>System.Runtime.Serialization.StreamingContext</c> that contains contextual information about the source or destination.</param>
        protected ActiveDirectoryException(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt) {
            // Only the code is restored here; kind and sqlState stay at their defaults after
            // deserialization.
            this.code = (int)info.GetValue("code", typeof(int));
        }

        /// <summary>Sets the <c>System.Runtime.Serialization.SerializationInfo</c> object with the error code and the exception data.</summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // The key "code" must match the one read in the serialization constructor.
            info.AddValue("code", this.code);
            base.GetObjectData(info, context);
        }

    }

}
