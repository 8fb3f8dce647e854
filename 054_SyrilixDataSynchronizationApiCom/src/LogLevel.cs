/*
 * Log levels declared from Trace up to Fatal. The string converter writes each one as its
 * lowercase EnumMember value, for example Info as "info".
 */
namespace Syrilix.Data.Synchronization.Api.Common
{
    #region Using directives

    using global::System.Runtime.Serialization;

    #endregion

    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum LogLevel
    {
        [EnumMember(Value = "trace")]
        Trace,

        [EnumMember(Value = "debug")]
        Debug,

        [EnumMember(Value = "info")]
        Info,

        [EnumMember(Value = "warn")]
        Warn,

        [EnumMember(Value = "error")]
        Error,

        [EnumMember(Value = "fatal")]
        Fatal,
    }
}
