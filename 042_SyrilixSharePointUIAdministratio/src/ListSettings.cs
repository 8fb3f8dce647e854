/*
 * Holds the settings for one synchronized list: the external source's connection, select statement
 * and primary keys, the target web and list ids, timer-job scheduling, write-back and lock flags,
 * last-run results, email fields, and switches that turn insert, update or delete on or off in
 * each direction. The parameterless constructor leaves Empty true, which marks an instance with no
 * loaded configuration; every other constructor sets Empty to false. The constructor that takes a
 * BdlcConfigurationListItem converts as it copies: numbers become invariant-culture strings, id
 * strings become Guids, and one flag is inverted. IsL2Provider is worked out only inside the
 * constructors, so assigning Provider later never changes it.
 */
using System;
using System.Globalization;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists
{
    public class ListSettings
    {
        public string ConnectionString { get; set; }

        public string Provider { get; set; }

        public string SelectStatement { get; set; }

        public string PrimaryKeys { get; set; }

        public Guid WebId { get; set; }

        public Guid ListId { get; set; }

        public bool HasTimerJob { get; set; }

        public bool UseWriteBack { get; set; }
        
        /// <summary>
        /// Both accessors forward to UseWriteBack, so reading or writing Sync and UseWriteBack
        /// touches the same stored value.
        /// </summary>
        [Obsolete("Renamed to 'UseWriteBack'")]
        public bool Sync
        {
            get { return UseWriteBack; }
            set { UseWriteBack = value; }
        }

        public bool AllowManualUpdates { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// TimeOut and Interval are kept as strings; the configuration-item constructor formats its
        /// numeric values with the invariant culture, so 30 is stored as "30" whatever the server
        /// locale.
        /// </summary>
        public string TimeOut { get; set; }

        public string Interval { get; set; }

        public DateTime NextRun { get; set; }

        /// <summary>
        /// This is a readonly field, not a property, and the constructors set it by comparing
        /// Provider with the SharePoint list provider constant. The parameterless constructor
        /// leaves it false.
        /// </summary>
        public readonly bool IsL2Provider;

        public string LastMessage { get; set; }

        public string LastDuration { get; set; }

        public DateTime LastRun { get; set; }

        /// <summary>
        /// Only the parameterless constructor sets this to true; every constructor that receives
        /// configuration values sets it to false.
        /// </summary>
        public bool Empty { get; set; }

        public int DelayUntilUnlock { get; set; }

        public string EmailAddress { get; set; }

        public string EmailSubject { get; set; }

        public string EmailBody { get; set; }

        public string MappingTable { get; set; }

        /// <summary>
        /// ListCreated is a public field, unlike its neighbours, so it is not listed among the
        /// class's properties.
        /// </summary>
        [Obsolete("Property is deprecated and will not be processed anymore")]
        public bool ListCreated;

        public bool DisableDeleteOnSharePoint { get; set; }

        public bool DisableUpdateOnSharePoint { get; set; }

        public bool DisableInsertOnSharePoint { get; set; }

        public bool DisableDeleteOnExternal { get; set; }

        public bool DisableUpdateOnExternal { get; set; }

        public bool DisableInsertOnExternal { get; set; }

        public bool UseOwnTimerJob { get; set; }

        public bool DoNotRecycle { get; set; }

        public string TimerJobId { get; set; }

        /// <summary>
        /// Apart from Empty, every member keeps its default: strings are null, the Guids are
        /// Guid.Empty and the dates are DateTime.MinValue.
        /// </summary>
        public ListSettings()
        {
            Empty = true;
        }

        /// <summary>
        /// NOT IN USE ANYMORE
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="provider"></param>
        /// <param name="selectStatement"></param>
        /// <param name="primaryKeys"></param>
        /// <param name="webId"></param>
        /// <param name="listId"></param>
        /// <param name="hasTimerJob"></param>
        /// <param name="sync"></param>
        /// <param name="locked"></param>
        /// <param name="timeOut"></param>
        /// <param name="interval"></param>
        /// <param name="nextRun"></param>
        public ListSettings(string connectionString, string provider, string selectStatement, string primaryKeys,
            Guid webId, Guid listId, bool hasTimerJob, bool sync, bool locked, string timeOut, string interval, DateTime nextRun)
        {
            // A null connection string, select statement or primary key list becomes an empty
            // string. Provider, timeOut and interval are stored exactly as passed and may stay
            // null.
            ConnectionString = connectionString ?? string.Empty;
            Provider = provider;
            SelectStatement = selectStatement ?? string.Empty;
            PrimaryKeys = primaryKeys ?? string.Empty;
            WebId = webId;
            ListId = listId;
            HasTimerJob = hasTimerJob;
            TimeOut = timeOut;
            UseWriteBack = sync;
            Empty = false;
            Locked = locked;
            // Provider must be assigned before this comparison, because IsL2Provider cannot be set
            // again after construction.
            IsL2Provider = Provider == Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_VALUE;
            // This overload always allows manual updates and resets the last-run state: LastRun
            // becomes DateTime.MinValue and both LastDuration and LastMessage become empty.
            AllowManualUpdates = true;
            Interval = interval;
            NextRun = nextRun;
            LastDuration = string.Empty;
            LastMessage = string.Empty;
            LastRun = DateTime.MinValue;
        }

        /// <summary>
        /// NOT IN USE ANYMORE, ALLOWMANUALUPDATES IS SET IN NEW CONSTRUCTOR!
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="provider"></param>
        /// <param name="selectStatement"></param>
        /// <param name="primaryKeys"></param>
        /// <param name="webId"></param>
        /// <param name="listId"></param>
        /// <param name="hasTimerJob"></param>
        /// <param name="timeOut"></param>
        /// <param name="sync"></param>
        /// <param name="locked"></param>
        /// <param name="allowManualUpdates"></param>
        /// <param name="interval"></param>
        /// <param name="nextRun"></param>
        /// <param name="lastRun"></param>
        /// <param name="lastDuration"></param>
        /// <param name="lastMessage"></param>
        public ListSettings(string connectionString, string provider, string selectStatement, string primaryKeys,
            Guid webId, Guid listId, bool hasTimerJob, string timeOut, bool sync, bool locked, bool allowManualUpdates, int interval, DateTime nextRun, DateTime lastRun, string lastDuration, string lastMessage)
        {
            ConnectionString = connectionString ?? string.Empty;
            Provider = provider;
            SelectStatement = selectStatement ?? string.Empty;
            PrimaryKeys = primaryKeys ?? string.Empty;
            WebId = webId;
            ListId = listId;
            HasTimerJob = hasTimerJob;
            TimeOut = timeOut;
            UseWriteBack = sync;
            Empty = false;
            Locked = locked;
            IsL2Provider = Provider == Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_VALUE;
            AllowManualUpdates = allowManualUpdates;
            // int.MinValue acts as a "no interval" marker and becomes an empty string; any other
            // value, for example -1 or 15, becomes "-1" or "15".
            Interval = interval != int.MinValue ? interval.ToString(CultureInfo.InvariantCulture) : string.Empty;
            NextRun = nextRun;
            LastRun = lastRun;
            LastMessage = lastMessage;
            LastDuration = lastDuration;
        }

        public ListSettings(BdlcConfigurationListItem configItem)
        {
            ConnectionString = configItem.ConnectionString ?? string.Empty;
            Provider = configItem.Provider;
            IsL2Provider = Provider == Constants.BDLC_PROVIDERS_SHAREPOINTLISTPROVIDER_VALUE;
            SelectStatement = configItem.SelectStatement ?? string.Empty;
            PrimaryKeys = configItem.PrimaryKey ?? string.Empty;
            // new Guid throws if WebId or ListId is null or not in a recognised Guid format, so a
            // malformed configuration item stops construction here.
            WebId = new Guid(configItem.WebId);
            ListId = new Guid(configItem.ListId);
            // A timer job is assumed whenever Interval is 0 or more. For example, -1 gives false
            // and 0 gives true. int.MinValue also gives false, and below it Interval is stored as
            // an empty string.
            HasTimerJob = configItem.Interval > -1;
            Empty = false;
            TimeOut = configItem.Timeout.ToString(CultureInfo.InvariantCulture);
            UseWriteBack = configItem.Sync;
            Locked = configItem.Locked;
            // AllowManualUpdates is the inverse of RestrictManualUpdate.
            AllowManualUpdates = !configItem.RestrictManualUpdate;
            Interval = configItem.Interval != int.MinValue ? configItem.Interval.ToString(CultureInfo.InvariantCulture) : string.Empty;
            NextRun = configItem.NextRun;
            LastRun = configItem.LastRun;
            // Duration is stored as its invariant-culture string, so LastDuration has the same
            // text form whether it came from this constructor or was assigned directly.
            LastDuration = configItem.Duration.ToString(CultureInfo.InvariantCulture);
            LastMessage = configItem.Result;
            DelayUntilUnlock = configItem.DelayUntilUnlock;
            EmailAddress = configItem.EmailAddress;
            MappingTable = configItem.MappingTable;
            DisableDeleteOnSharePoint = configItem.DisableDeleteOnSharePoint;
            DisableInsertOnSharePoint = configItem.DisableInsertOnSharePoint;
            DisableUpdateOnSharePoint = configItem.DisableUpdateOnSharePoint;
            DisableDeleteOnExternal = configItem.DisableDeleteOnExternal;
            DisableInsertOnExternal = configItem.DisableInsertOnExternal;
            DisableUpdateOnExternal = configItem.DisableUpdateOnExternal;
            UseOwnTimerJob = configItem.UseOwnTimerJob;
            DoNotRecycle = configItem.DoNotRecycle;
            TimerJobId = configItem.TimerJobId;
        }
    }
}
