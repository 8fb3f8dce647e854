using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Syrilix.Data.Synchronization.Api.Client
{
    /// <summary>
    /// Defines SynchronizationStageModel
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SynchronizationStageModel
    {
        
        /// <summary>
        /// Enum Preparing for value: preparing
        /// </summary>
        [EnumMember(Value = "preparing")]
        Preparing = 0,
        
        /// <summary>
        /// Enum ReadingLeft for value: readingLeft
        /// </summary>
        [EnumMember(Value = "readingLeft")]
        ReadingLeft = 1,
        
        /// <summary>
        /// Enum ReadingRight for value: readingRight
        /// </summary>
        [EnumMember(Value = "readingRight")]
        ReadingRight = 2,
        
        /// <summary>
        /// Enum Synchronizing for value: synchronizing
        /// </summary>
        [EnumMember(Value = "synchronizing")]
        Synchronizing = 3,
        
        /// <summary>
        /// Enum WritingLeft for value: writingLeft
        /// </summary>
        [EnumMember(Value = "writingLeft")]
        WritingLeft = 4,
        
        /// <summary>
        /// Enum WritingRight for value: writingRight
        /// </summary>
        [EnumMember(Value = "writingRight")]
        WritingRight = 5,
        
        /// <summary>
        /// Enum WrappingUp for value: wrappingUp
        /// </summary>
        [EnumMember(Value = "wrappingUp")]
        WrappingUp = 6,
        
        /// <summary>
        /// Enum Aborting for value: aborting
        /// </summary>
        [EnumMember(Value = "aborting")]
        Aborting = 7,
        
        /// <summary>
        /// Enum None for value: none
        /// </summary>
        [EnumMember(Value = "none")]
        None = 8
    }
}
