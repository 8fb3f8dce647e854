/*
 * Defines the per-entity part of a synchronization history entry, and the record errors inside it,
 * as XML-serializable classes. EntityStatistics copies the counts and errors from any
 * IEntityStatistics and wraps each record error in a RecordError. RecordError stores its exception
 * as an XmlSerializableException element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Syrilix.Data.Synchronization.Common;
using Error = Syrilix.Common.Error;
using Syrilix.Xml;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    public class EntityStatistics : IEntityStatistics
    {
        public EntityStatistics()
        {
            ErrorsSerialization = new RecordError[0];
        }

        /// <summary>
        /// IsAborted is taken from the source but is never written to XML, and AbortingError is
        /// always null here. Neither survives a save and reload.
        /// </summary>
        public EntityStatistics(IEntityStatistics statistic)
        {
            ErrorsSerialization = new RecordError[0];

            EntityName = statistic.EntityName;
            RecordsAdded = statistic.RecordsAdded;
            RecordsChanged = statistic.RecordsChanged;
            RecordsDeleted = statistic.RecordsDeleted;
            IsAborted = statistic.IsAborted;
            AbortingError = null;
            DeletionProtectionThresholdExceeded = statistic.DeletionProtectionThresholdExceeded;

            var errors = new List<RecordError>();
            foreach (var recordError in statistic.Errors)
            {
                errors.Add(new RecordError(recordError));
            }

            ErrorsSerialization = errors.ToArray();
        }

        [XmlIgnore]
        public bool IsAborted { get; }

        /// <summary>
        /// Errors exposes this array directly. Both constructors set it to an array, so Errors is
        /// non-null for objects built in code.
        /// </summary>
        [XmlArray("recordErrors")]
        [XmlArrayItem("recordError")]
        public RecordError[] ErrorsSerialization { get; set; }

        [XmlIgnore]
        public IError AbortingError { get; }

        [XmlAttribute("name")]
        public string EntityName { get; set; }

        [XmlAttribute("recordsAdded")]
        public int RecordsAdded { get; set; }

        [XmlAttribute("recordsDeleted")]
        public int RecordsDeleted { get; set; }

        [XmlAttribute("deletionProtectionThresholdExceeded")]
        public bool DeletionProtectionThresholdExceeded { get; set; }

        [XmlIgnore]
        public IEnumerable<IRecordError> Errors => ErrorsSerialization;

        [XmlAttribute("recordsChanged")]
        public int RecordsChanged { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.schemas.example/schemas/synchronizationHistory")]
    public class RecordError : IRecordError
    {
        public RecordError()
        {
        }

        public RecordError(IRecordError error)
        {
            Error = error.Error;
            RecordKey = error.RecordKey;
        }

        [XmlElement("exception")]
        public XmlSerializableException ErrorSerialization { get; set; }

        [XmlAttribute("key")]
        public string RecordKey { get; set; }

        [XmlIgnore]
        public IError Error
        {
            // Each read builds a new Error from the stored exception, so two reads return
            // different objects. Writing wraps the given error in a serializable exception.
            get { return new Error(ErrorSerialization.CreateWrappedException()); }
            set { ErrorSerialization = new XmlSerializableException(value); }
        }
    }
}
