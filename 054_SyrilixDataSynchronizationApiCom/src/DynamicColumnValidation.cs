/*
 * Result of checking a dynamic column expression: a severity, an optional position given by line
 * and character, and a message. Every member has EmitDefaultValue false, so any null member is
 * omitted from the output rather than written as null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using global::System;

    #endregion

    [DataContract]
    public class DynamicColumnValidation
    {
        /// <summary>
        /// Serialized through ErrorSeverity's string converter, so it appears as "error",
        /// "warning", "success" or "information".
        /// </summary>
        [DataMember(Name = "severity", EmitDefaultValue = false)]
        public Nullable<ErrorSeverity> Severity { get; }

        [DataMember(Name = "line", EmitDefaultValue = false)]
        public Nullable<int> Line { get; }

        [DataMember(Name = "character", EmitDefaultValue = false)]
        public Nullable<int> Character { get; }

        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; }

        [JsonConstructor]
        public DynamicColumnValidation(Nullable<ErrorSeverity> severity = null, Nullable<int> line = null, Nullable<int> character = null, string message = null)
        {
            Severity = severity;
            Line = line;
            Character = character;
            Message = message;
        }
    }
}
