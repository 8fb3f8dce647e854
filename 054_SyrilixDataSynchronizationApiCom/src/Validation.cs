/*
 * Outcome of a single check: a validity flag and, where given, the Error that explains it.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using Newtonsoft.Json;
    using global::System;
    using global::System.Runtime.Serialization;

    #endregion

    [DataContract]
    public class Validation
    {
        /// <summary>
        /// Both members are omitted from serialized output when null, so a result with neither
        /// value set serializes as an empty object.
        /// </summary>
        [DataMember(Name = "isValid", EmitDefaultValue = false)]
        public Nullable<bool> IsValid { get; }

        [DataMember(Name = "error", EmitDefaultValue = false)]
        public Error Error { get; }

        [JsonConstructor]
        public Validation(Nullable<bool> isValid = null, Error error = null)
        {
            this.IsValid = isValid;
            this.Error = error;
        }
    }
}
