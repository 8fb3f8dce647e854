/*
 * Serializable error record that can be built from an Exception, from an IError, or directly from
 * its four fields, with inner errors nested as a linked chain. The converting constructors walk
 * the inner chain recursively, so every level becomes its own Error. IsValidError lets callers
 * recognize a JSON object with this shape before converting it, and CopyTo moves the fields into
 * an existing instance.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Syrilix.Common.Interfaces;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    #endregion

    [DataContract]
    public class Error
    {
        [DataMember(Name = "type")]
        public string Type { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "stack")]
        public string Stack { get; set; }

        [DataMember(Name = "innerError")]
        public Error InnerError { get; set; }

        [JsonConstructor]
        public Error(string type = null, string message = null, string stack = null, Error innerError = null)
        {
            this.Type = type;
            this.Message = message;
            this.Stack = stack;
            this.InnerError = innerError;
        }

        public Error()
        {
        }

        public Error(Exception exception)
        {
            // The assembly-qualified name is stored, so the type text includes the assembly as
            // well as the full type name.
            this.Type = exception.GetType().AssemblyQualifiedName;
            this.Message = exception.Message;
            this.Stack = exception.StackTrace;

            // Recursion stops at the first exception whose InnerException is null; a chain of
            // three exceptions yields three nested Error objects.
            if(exception.InnerException != null)
            {
                this.InnerError = new Error(exception.InnerException);
            }
        }

        public Error(Synchronization.Common.IError error)
        {
            this.Type = error.Type;
            this.Message = error.Message;
            this.Stack = error.Stack;

            if (error.InnerError != null)
            {
                this.InnerError = new Error(error.InnerError);
            }
        }

        /// <summary>
        /// Only the message is returned; type, stack and inner error are left out.
        /// </summary>
        public override string ToString()
        {
            return this.Message;
        }

        /// <summary>
        /// Checks key presence only. All four names must appear, compared case-sensitively, but
        /// their values may be null; an object with only type, message and stack returns false.
        /// </summary>
        public static bool IsValidError(JObject jsonObject)
        {
            if(jsonObject.Properties().All(x => x.Name != "type"))
            {
                return false;
            }

            if(jsonObject.Properties().All(x => x.Name != "message"))
            {
                return false;
            }

            if(jsonObject.Properties().All(x => x.Name != "stack"))
            {
                return false;
            }

            if(jsonObject.Properties().All(x => x.Name != "innerError"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites all four fields of the target. InnerError is assigned by reference, so both
        /// instances then share the same inner Error object.
        /// </summary>
        public void CopyTo(Error error)
        {
            error.Message = this.Message;
            error.InnerError = this.InnerError;
            error.Stack = this.Stack;
            error.Type = this.Type;
        }
    }
}
