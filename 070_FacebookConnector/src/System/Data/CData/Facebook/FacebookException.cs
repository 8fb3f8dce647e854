/*
 * A database exception that carries a numeric code, a kind and a SQL state. The main constructor
 * prefixes the message with the code in brackets and also stores kind and sqlState in Data. The
 * shorter constructors pass kind 0 and an empty state. Serialization writes the code out and reads
 * it back.
 */
using System;

namespace System.Data.CData.Facebook {
    [Serializable]
    public class FacebookException : System.Data.Common.DbException {
        internal int code;
        internal int kind;
        internal string sqlState;

        public FacebookException(int code, string message) :
            this(code, 0, "", message, null) {
        }

        public FacebookException(int code, string message, Exception
            innerException) : this(code, 0, "", message, innerException) {
        }

        /// <summary>
        /// For example, code 201 with message "closed" produces the text "[201] closed".
        /// </summary>
        public FacebookException(int code, int kind, string sqlState, string
            message, Exception innerException) :
        base("[" + code + "] " + message, innerException) {
            this.code = code;
            this.kind = kind;
            this.sqlState = sqlState;
            // The Data entries expose kind and state through the standard Exception.Data
            // dictionary as well as the fields.
            this.Data["ErrorKind"] = kind;
            this.Data["SqlState"] = sqlState;
        }
        /// <summary>
        /// Kind values not defined in ExceptionKind fall back to OtherError, so callers never see
        /// an undefined enum value.
        /// </summary>
        public ExceptionKind Kind {
            get {
                if (Enum.IsDefined(typeof(ExceptionKind), kind))
                    return (ExceptionKind)kind;
                else
                    return ExceptionKind.OtherError;
            }
        }
        /// <summary>
        /// Restores code from the "code" entry that GetObjectData writes; the base constructor
        /// restores the message and inner exception.
        /// </summary>
        protected FacebookException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext ctxt) :
            base(info, ctxt) {
            code = (int)info.GetValue("code", typeof(int));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override
        void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) {
            info.AddValue("code", code);
            base.GetObjectData(info, context);
        }
    }
}
