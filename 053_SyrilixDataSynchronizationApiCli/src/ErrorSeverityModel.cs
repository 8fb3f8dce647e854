using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// Defines ErrorSeverityModel
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ErrorSeverityModel
    {
        
        /// <summary>
        /// Enum Error for value: error
        /// </summary>
        [EnumMember(Value = "error")]
        Error = 0,
        
        /// <summary>
        /// Enum Warning for value: warning
        /// </summary>
        [EnumMember(Value = "warning")]
        Warning = 1,
        
        /// <summary>
        /// Enum Success for value: success
        /// </summary>
        [EnumMember(Value = "success")]
        Success = 2,
        
        /// <summary>
        /// Enum Information for value: information
        /// </summary>
        [EnumMember(Value = "information")]
        Information = 3
    }
}
