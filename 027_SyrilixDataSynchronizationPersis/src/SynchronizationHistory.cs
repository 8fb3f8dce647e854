/*
 * Persists the statistics of synchronization runs as an XML history. History wraps an array of
 * SynchronizationStatistics entries. Each entry holds run times, counters, an optional aborting
 * error, skipped-item groups and per-entity statistics. Typed properties are views over string or
 * wrapper fields that XmlSerializer reads and writes, so times, versions and errors are converted
 * on each get and set. The copying constructor turns any ISynchronizationStatistics into this
 * serializable form. Reading a time or version back throws if the stored text cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Error = Syrilix.Common.Error;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    public class SynchronizationStatistics : ISynchronizationStatistics
    {
        /// <summary>
        /// Only the entity array is initialised. The time strings stay null, so StartTime and
        /// EndTime throw until they are set, and the null skipped-items array reads as empty.
        /// </summary>
        public SynchronizationStatistics()
        {
            EntityStatisticsSerialization = new EntityStatistics[0];
        }

        public SynchronizationStatistics(ISynchronizationStatistics statistics)
        {
            ErrorHandling.CheckForNull(nameof(statistics), statistics);

            StartTime = statistics.StartTime;
            EndTime = statistics.EndTime;
            // The aborting error is copied only when the run was not aborted intentionally. After
            // an intentional abort, AbortingError stays null.
            if (!statistics.IsAborted)
            {
                AbortingError = statistics.AbortingError;
            }

            SkippedDueToErrorCount = statistics.SkippedDueToErrorCount;
            WarningCount = statistics.WarningCount;
            ProductVersion = statistics.ProductVersion;
            UnchangedCount = statistics.UnchangedCount;
			SuccessfulCount = statistics.SuccessfulCount;
            IsAborted = statistics.IsAborted;

            var entityStatistics = new List<EntityStatistics>();
            if (statistics.EntityStatistics != null)
            {
	            foreach (var one in statistics.EntityStatistics)
	            {
		            entityStatistics.Add(new EntityStatistics(one));
	            }
			}

            EntityStatisticsSerialization = entityStatistics.ToArray();

            // SkippedIntentionallyCount is not set here. Any 'intentionally' group returned by the
            // source's SkippedItems is copied as an ordinary entry, so it is stored once and not
            // added again by the getter.
            var skippedEntries = new List<SkippedItems>();
            if (statistics.SkippedItems != null)
            {
				foreach (var skipped in statistics.SkippedItems)
				{
					skippedEntries.Add(new SkippedItems { Count = skipped.Count, Reason  = skipped.Reason});
				}
			}

			SkippedItemsSerialization = skippedEntries.ToArray();
		}

        [XmlAttribute("abortedIntentionally")]
        public bool IsAborted { get; set; }

        [XmlAttribute("endTime")]
        public string EndTimeSerialization { get; set; }

        [XmlAttribute("startTime")]
        public string StartTimeSerialization { get; set; }

        [XmlElement("abortingError")]
        public XmlSerializableException AbortingErrorSerialization { get; set; }

        [XmlArray("skippedRecords")]
        [XmlArrayItem("skippedRecordsEntry")]
        public SkippedItems[] SkippedItemsSerialization { get; set; }

        [XmlElement("entityStatistics")]
        public EntityStatistics[] EntityStatisticsSerialization { get; set; }

        /// <summary>
        /// Neither constructor fills this count. When it is read from XML and is above zero, it
        /// appears in SkippedItems as an extra group.
        /// </summary>
        [XmlAttribute("recordsSkippedIntentionally")]
        public int SkippedIntentionallyCount { get; set; }

        [XmlIgnore]
        public DateTime EndTime
        {
            get
            {
	            // A missing attribute also ends in the exception, since null fails both parsing
	            // passes.
	            if (SerializerHelper.TryParseDateTime(EndTimeSerialization, out DateTime result))
                {
                    return result;
                }

                throw new SerializationException("Invalid history entry: The attribute 'endTime' contains the value '" +
                                                 EndTimeSerialization +
                                                 "' which could not be converted into a date format!");
            }
            set
            {
                // The round-trip 'o' format keeps seven fractional digits. For UTC or local values
                // it also adds the Z or offset that SerializerHelper's strict pattern needs. A
                // value of unspecified kind has no suffix and is read back by the lenient pass
                // instead.
                const string DATE_FORMAT = "o";
                EndTimeSerialization = value.ToString(DATE_FORMAT);
            }
        }

        [XmlIgnore]
        public DateTime StartTime
        {
            get
            {
	            if (SerializerHelper.TryParseDateTime(StartTimeSerialization, out DateTime result))
                {
                    return result;
                }

                throw new SerializationException("Invalid history entry: The attribute 'startTime' contains the value '" +
                                                 StartTimeSerialization +
                                                 "' which could not be converted into a date format!");
            }
            set
            {
                const string DATE_FORMAT = "o";
                StartTimeSerialization = value.ToString(DATE_FORMAT);
            }
        }

        [XmlIgnore]
        public IError AbortingError
        {
            get
            {
                if (AbortingErrorSerialization == null)
                {
                    return null;
                }

                // Each read wraps the stored exception in a new Error; a null element means there
                // is no aborting error.
                return new Error(AbortingErrorSerialization.CreateWrappedException());
            }
            set
            {
                if (value == null)
                {
                    AbortingErrorSerialization = null;
                    return;
                }

                AbortingErrorSerialization = new XmlSerializableException(value);
            }
        }

        [XmlIgnore]
        public IEnumerable<IEntityStatistics> EntityStatistics => EntityStatisticsSerialization;

        [XmlIgnore]
        public IEnumerable<ISkippedItems> SkippedItems
        {
            get
            {
                var skippedLines = SkippedItemsSerialization;
                var resultList = new List<ISkippedItems>();
                if (skippedLines != null)
                {
                    resultList.AddRange(skippedLines);
                }

                // For example, two stored groups and SkippedIntentionallyCount 5 give three items,
                // the last with Count 5 and Reason 'intentionally'.
                if (SkippedIntentionallyCount > 0)
                {
                    resultList.Add(new SkippedItems { Count = SkippedIntentionallyCount, Reason = "intentionally"});
                }

                return resultList;
            }
        }

        [XmlAttribute("recordsSuccessfullySynchronized")]
	    public int SuccessfulCount { get; set; }

	    [XmlAttribute("recordsSkippedDueToError")]
        public int SkippedDueToErrorCount { get; set; }

        [XmlAttribute("warningCount")]
        public int WarningCount { get; set; }

        [XmlAttribute("productVersion")]
        public string ProductVersionString { get; set; }

        [XmlIgnore]
        public Version ProductVersion
        {
            get
            {
                // An empty or missing attribute means no version. Otherwise the Version
                // constructor parses the text, and it throws on malformed input.
                if (!String.IsNullOrEmpty(ProductVersionString))
                    return new Version(ProductVersionString);

                return null;
            }
            set
            {
                ProductVersionString = value?.ToString();
            }
        }

        [XmlAttribute("recordsUnchanged")]
        public int UnchangedCount { get; set; }
    }

    [Serializable]
    [XmlType("history", Namespace = "http://www.schemas.example/schemas/synchronizationHistory")]
    [XmlRoot(Namespace = "http://www.schemas.example/schemas/synchronizationHistory", IsNullable = false)]
    public class History
    {
        /// <summary>
        /// Starts with an empty entry array, so a new history serializes an empty entries element.
        /// </summary>
        public History()
        {
            Entries = new SynchronizationStatistics[0];
        }

        /// <summary>
        /// Each source object is converted through the copying constructor of
        /// SynchronizationStatistics, which checks it for null.
        /// </summary>
        public History(IEnumerable<ISynchronizationStatistics> history)
        {
            var entries = new List<SynchronizationStatistics>();
            foreach (var statistics in history)
            {
                var synchronizationStatistics = new SynchronizationStatistics(statistics);
                entries.Add(synchronizationStatistics);
            }

            Entries = entries.ToArray();
        }

        [XmlArray("entries")]
        [XmlArrayItem("entry", IsNullable = false)]
        public SynchronizationStatistics[] Entries { get; set; }
    }
}
