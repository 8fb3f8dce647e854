using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// Defines LogLevelModel
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LogLevelModel
    {
        
        /// <summary>
        /// Enum Trace for value: trace
        /// </summary>
        [EnumMember(Value = "trace")]
        Trace = 0,
        
        /// <summary>
        /// Enum Debug for value: debug
        /// </summary>
        [EnumMember(Value = "debug")]
        Debug = 1,
        
        /// <summary>
        /// Enum Info for value: info
        /// </summary>
        [EnumMember(Value = "info")]
        Info = 2,
        
        /// <summary>
        /// Enum Warn for value: warn
        /// </summary>
        [EnumMember(Value = "warn")]
        Warn = 3,
        
        /// <summary>
        /// Enum Error for value: error
        /// </summary>
        [EnumMember(Value = "error")]
        Error = 4,
        
        /// <summary>
        /// Enum Fatal for value: fatal
        /// </summary>
        [EnumMember(Value = "fatal")]
        Fatal = 5
    }
}
