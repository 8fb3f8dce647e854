/*
 * Severity values attached to validation results.
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using global::System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// StringEnumConverter writes the EnumMember value, so Warning serializes as "warning" instead
    /// of as a number.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ErrorSeverity
    {

        [EnumMember(Value = "error")]
        Error,

        [EnumMember(Value = "warning")]
        Warning,

        [EnumMember(Value = "success")]
        Success,

        [EnumMember(Value = "information")]
        Information,

    }
}
