/*
 * Immutable API model of one synchronization connection between a left and a right data entity,
 * serialized under the camel-case data member names. ModelConverter fills it in one of two shapes:
 * a valid backend definition sets every member except Error, and an invalid definition sets only
 * Name and Error. All members are set once through the JSON constructor, and every parameter is
 * optional, so any member missing from the JSON stays null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Syrilix.Data.Synchronization.Api.Common.Models;

namespace Syrilix.Data.Synchronization.Api.Common
{
    [DataContract]
    public class Connection
    {
        [DataMember(Name = "name")]
        public string Name { get; }
        [DataMember(Name = "consecutiveErrors")]
        public int? ConsecutiveErrors { get; }
        [DataMember(Name = "initialOverwrite")]
        public bool? InitialOverwrite { get; }
        /// <summary>
        /// Direction is a single string. When converting back, it is split into separate direction
        /// types for the left and right entities.
        /// </summary>
        [DataMember(Name = "direction")]
        public string Direction { get; }
        [DataMember(Name = "schedule")]
        public Schedule Schedule { get; }
        [DataMember(Name = "leftEntity")]
        public DataEntity LeftEntity { get; }
        [DataMember(Name = "rightEntity")]
        public DataEntity RightEntity { get; }
        [DataMember(Name = "mapping")]
        public Mapping Mapping { get; }
        [DataMember(Name = "conflictResolution")]
        public ConflictResolution ConflictResolution { get; }
        /// <summary>
        /// Error is set only for connections whose backend definition could not be loaded.
        /// </summary>
        [DataMember(Name = "error")]
        public Error Error { get; }

        [JsonConstructor]
        public Connection(
            string name = null,
            int? consecutiveErrors = null,
            bool? initialOverwrite = null,
            string direction = null,
            Schedule schedule = null,
            DataEntity leftEntity = null,
            DataEntity rightEntity = null,
            Mapping mapping = null,
            ConflictResolution conflictResolution = null,
            Error error = null)
        {
            Name = name;
            ConsecutiveErrors = consecutiveErrors;
            InitialOverwrite = initialOverwrite;
            Direction = direction;
            Schedule = schedule;
            LeftEntity = leftEntity;
            RightEntity = rightEntity;
            Mapping = mapping;
            ConflictResolution = conflictResolution;
            Error = error;
        }
    }
}
