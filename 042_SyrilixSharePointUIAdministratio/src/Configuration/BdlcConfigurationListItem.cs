/*
 * Wraps one item of the configuration list that drives scheduled runs and exposes its columns as
 * typed properties. Getters read through GetFieldValue and map missing or empty values to
 * sentinels: DateTime.MinValue, Int32.MinValue, null or false. SetFieldValue turns those same
 * sentinels back into null, so a value read and then written unchanged stays empty. All changes
 * stay on the in-memory SPListItem until SaveChanges, or a method that calls it, runs Update. The
 * lock, NextRun, Interval and DelayUntilUnlock values together decide whether a run is due and
 * whether an existing lock still counts.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Syrilix.SharePoint.UI.Administration.Lists.Security;

namespace Syrilix.SharePoint.UI.Administration.Lists.Configuration
{

    public class BdlcConfigurationListItem
    {

        #region Internal Constant Field Definitions

        /// <summary>
        /// Internal column names that the properties below map to. TITLE and PRIMARY_KEY are the
        /// same column, so the short form of the primary key is stored in Title.
        /// </summary>
        internal const string TITLE = "Title";
        internal const string LINKTITLE_NOMENU = "LinkTitleNoMenu";
        internal const string PRIMARY_KEY = "Title";
        internal const string LAST_RUN = "bdlcLastRun";
        internal const string NEXT_RUN = "bdlcNextRun";
        internal const string INTERVAL = "bdlcInterval";
        internal const string RESULT = "bdlcResult";
        internal const string WEB_ID = "bdlcWebId";
        internal const string LIST_ID = "bdlcListId";
        internal const string DURATION = "bdlcDuration";
        internal const string CONNECTION_STRING = "bdlcConnectionString";
        internal const string CONNECTION_PROVIDER = "bdlcConnectionProvider";
        internal const string SELECT_STATEMENT = "bdlcSelectStatement";
        internal const string LINK_TO_LIST = "bdlcLink";
        internal const string LOCKED = "bdlcLocked";
        internal const string STRUCTURE_CREATED = "bdlcStructureCreated";
        internal const string TIMEOUT = "bdlcTimeout";
        internal const string SYNC = "bdlcSync";
        internal const string RESTRICTMANUALUPDATE = "bdlcRestrictManualUpdate";
        internal const string DELAYUNTILUNLOCK = "bdlcDelayUntilUnlock";
        internal const string EMAILADDRESS = "bdlcEmail";
        internal const string EMAILBODY = "bdlcEmailBody";
        internal const string EMAILSUBJECT = "bdlcEmailSubject";
        internal const string MAXEMAILSPERERROR = "bdlcMaxEmailsPerError";
        internal const string EMAILSPERERRORCOUNTER = "bdlcCounterEmailsPerError";
        internal const string LOGLEVEL = "bdlcLogLevel";
        internal const string MAPPINGTABLE = "bdlcMappingTable";
        internal const string LOGFILE = "bdlcLogFile";
        internal const string DISABLEDELETEONSHAREPOINT = "bdlcDisableDeleteOnSharePoint";
        internal const string DISABLEUPDATEONSHAREPOINT = "bdlcDisableUpdateOnSharePoint";
        internal const string DISABLEINSERTONSHAREPOINT = "bdlcDisableInsertOnSharePoint";
        internal const string DISABLEDELETEONEXTERNAL = "bdlcDisableDeleteOnExternal";
        internal const string DISABLEUPDATEONEXTERNAL = "bdlcDisableUpdateOnExternal";
        internal const string DISABLEINSERTONEXTERNAL = "bdlcDisableInsertOnExternal";
        /// <summary>
        /// Holds the full primary key. Title only receives it when it fits within
        /// Constants.MAX_LENGTH; see PrimaryKey.
        /// </summary>
        internal const string LONGPRIMARYKEY = "bdlcPrimaryKeyLong";
        internal const string USEOWNTIMERJOB = "bdlcUseOwnTimerJob";
        internal const string TIMERJOBID = "bdlcTimerJobId";
        internal const string DONOTRECYCLE = "bdlcDoNotRecycle";

        #endregion

        #region Member Fields

        /// <summary>
        /// Every read and write goes through this item. Nothing here calls Update except
        /// SaveChanges, so setters and Clear methods only change the in-memory item.
        /// </summary>
        private readonly SPListItem _listItem;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the wrapped item's own UniqueId.
        /// </summary>
        public Guid ParentItemId
        {
            get
            {
                return _listItem.UniqueId;
            }
        }

        public int ItemId
        {
            get
            {
                return _listItem.ID;
            }
        }

        public DateTime Modified
        {
            get
            {
                // Casts the built-in Modified value directly, without the null handling used by
                // the typed helpers.
                return (DateTime)_listItem["Modified"];
            }
        }

        public DateTime LastRun
        {
            get { return DateTimeValue(LAST_RUN); }
            set { SetFieldValue(LAST_RUN, value); }
        }

        public string Provider
        {
            get { return StringValue(CONNECTION_PROVIDER); }
            set { SetFieldValue(CONNECTION_PROVIDER, value); }
        }

        public DateTime NextRun
        {
            get { return DateTimeValue(NEXT_RUN); }
            set { SetFieldValue(NEXT_RUN, value); }
        }

        /// <summary>
        /// The getter prefers the long key and falls back to Title when the long key is null or
        /// empty.
        /// </summary>
        public string PrimaryKey
        {
            get 
            {
                var shortKey = StringValue(PRIMARY_KEY);
                var longKey = StringValue(LONGPRIMARYKEY);
                return String.IsNullOrEmpty(longKey) ? shortKey : longKey;
            }
            // The long column is always written. Title is written only when the value is no longer
            // than Constants.MAX_LENGTH, so a longer value leaves the previous Title in place. A
            // null value throws on Length after the long column has already been set.
            set 
            {
                SetFieldValue(LONGPRIMARYKEY, value);
                if (!(value.Length > Constants.MAX_LENGTH))
                    SetFieldValue(PRIMARY_KEY, value);
            }
        }

        public int Interval
        {
            get { return Int32Value(INTERVAL); }
            set { SetFieldValue(INTERVAL, value); }
        }

        public int DelayUntilUnlock
        {
            get { return Int32Value(DELAYUNTILUNLOCK); }
            set { SetFieldValue(DELAYUNTILUNLOCK, value); }
        }

        public string Result
        {
            get { return StringValue(RESULT); }
            set { SetFieldValue(RESULT, value); }
        }

        public string WebId
        {
            get { return StringValue(WEB_ID); }
            private set { SetFieldValue(WEB_ID, value); }
        }

        public string ListId
        {
            get { return StringValue(LIST_ID); }
            private set { SetFieldValue(LIST_ID, value); }
        }

        public int Duration
        {
            get { return Int32Value(DURATION); }
            set { SetFieldValue(DURATION, value); }
        }

        public string ConnectionString
        {
            // The column stores the RijndaelCiphering.Encrypt output of what was assigned here,
            // and the getter runs it back through Decrypt. SelectStatement below works the same
            // way.
            get { return RijndaelCiphering.Decrypt(StringValue(CONNECTION_STRING)); }
            set { SetFieldValue(CONNECTION_STRING, RijndaelCiphering.Encrypt(value)); }
        }

        public string SelectStatement
        {
            get { return RijndaelCiphering.Decrypt(StringValue(SELECT_STATEMENT)); }
            set { SetFieldValue(SELECT_STATEMENT, RijndaelCiphering.Encrypt(value)); }
        }

        public SPFieldUrlValue LinkToList
        {
            get { return HyperLinkValue(LINK_TO_LIST); }
            private set { SetFieldValue(LINK_TO_LIST, value); }
        }

        public bool Locked
        {
            get { return BoolValue(LOCKED); }
            set { SetFieldValue(LOCKED, value); }
        }

        public bool StructureCreated
        {
            get { return BoolValue(STRUCTURE_CREATED); }
            set { SetFieldValue(STRUCTURE_CREATED, value); }
        }

        public int Timeout
        {
            get { return Int32Value(TIMEOUT); }
            set { SetFieldValue(TIMEOUT, value); }
        }

        public bool Sync
        {
            get { return BoolValue(SYNC); }
            set { SetFieldValue(SYNC, value); }
        }

        public bool RestrictManualUpdate
        {
            get { return BoolValue(RESTRICTMANUALUPDATE); }
            set { SetFieldValue(RESTRICTMANUALUPDATE, value); }
        }

        public string EmailAddress
        {
            get { return StringValue(EMAILADDRESS); }
            set { SetFieldValue(EMAILADDRESS, value); }
        }

        public string EmailSubject
        {
            get { return StringValue(EMAILSUBJECT); }
            set { SetFieldValue(EMAILSUBJECT, value); }
        }

        public string EmailBody
        {
            get { return StringValue(EMAILBODY); }
            set { SetFieldValue(EMAILBODY, value); }
        }

        public int MaxEmailsPerError
        {
            get { return Int32Value(MAXEMAILSPERERROR); }
            set { SetFieldValue(MAXEMAILSPERERROR, value); }
        }

        public int EmailsPerErrorCounter
        {
            get { return Int32Value(EMAILSPERERRORCOUNTER); }
            set { SetFieldValue(EMAILSPERERRORCOUNTER, value); }
        }

        public TraceSeverity LogLevel
        {
            get
            {
                var logLevel = StringValue(LOGLEVEL);
                // Only the exact, case-sensitive text "High" maps to TraceSeverity.High. Null,
                // empty or any other text gives Verbose.
                return !String.IsNullOrEmpty(logLevel) && logLevel.Equals("High") ? TraceSeverity.High : TraceSeverity.Verbose;
            }
        }

        public string MappingTable
        {
            get { return StringValue(MAPPINGTABLE); }
            set { SetFieldValue(MAPPINGTABLE, value); }
        }

        public string AttachmentUrl
        {
            get { return GetAttachmentUrl(); }
        }

        public string LogFile
        {
            get { return StringValue(LOGFILE); }
            set { SetFieldValue(LOGFILE, value); }
        }

        public bool DisableDeleteOnSharePoint
        {
            get { return BoolValue(DISABLEDELETEONSHAREPOINT); }
            set { SetFieldValue(DISABLEDELETEONSHAREPOINT, value); }
        }

        public bool DisableUpdateOnSharePoint
        {
            get { return BoolValue(DISABLEUPDATEONSHAREPOINT); }
            set { SetFieldValue(DISABLEUPDATEONSHAREPOINT, value); }
        }

        public bool DisableInsertOnSharePoint
        {
            get { return BoolValue(DISABLEINSERTONSHAREPOINT); }
            set { SetFieldValue(DISABLEINSERTONSHAREPOINT, value); }
        }

        public bool DisableDeleteOnExternal
        {
            get { return BoolValue(DISABLEDELETEONEXTERNAL); }
            set { SetFieldValue(DISABLEDELETEONEXTERNAL, value); }
        }

        public bool DisableUpdateOnExternal
        {
            get { return BoolValue(DISABLEUPDATEONEXTERNAL); }
            set { SetFieldValue(DISABLEUPDATEONEXTERNAL, value); }
        }

        public bool DisableInsertOnExternal
        {
            get { return BoolValue(DISABLEINSERTONEXTERNAL); }
            set { SetFieldValue(DISABLEINSERTONEXTERNAL, value); }
        }

        public string PrimaryKeyLong
        {
            get { return StringValue(LONGPRIMARYKEY); }
            set { SetFieldValue(LONGPRIMARYKEY, value); }
        }

        public bool UseOwnTimerJob
        {
            get { return BoolValue(USEOWNTIMERJOB); }
            set { SetFieldValue(USEOWNTIMERJOB, value); }
        }

        public string TimerJobId
        {
            get { return StringValue(TIMERJOBID); }
            set { SetFieldValue(TIMERJOBID, value); }
        }

        public bool DoNotRecycle
        {
            get { return BoolValue(DONOTRECYCLE); }
            set { SetFieldValue(DONOTRECYCLE, value); }
        }

        #endregion

        #region Construction

        public BdlcConfigurationListItem(SPListItem listItem)
        {
            _listItem = listItem;
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Builds the URL of the batch-result attachment, or returns an empty string when no
        /// attachment has exactly the constant file name. Example: item ID 7 gives the list URL,
        /// then "Attachments/7", then the file name.
        /// </summary>
        private string GetAttachmentUrl()
        {
            var fileName = string.Empty;
            foreach (string attachment in _listItem.Attachments)
            {
                if (attachment != Constants.CONFIGLIST_BATCHRESULT_ATTACHEMENT_FILENAME)
                    continue;

                fileName = attachment;
                break;
            }

            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            return
                SPUrlUtility.CombineUrl(
                    SPUrlUtility.CombineUrl(_listItem.ParentList.GetListUrl(),
                                            string.Format("Attachments/{0}", _listItem.ID)), fileName);
        }

        /// <summary>
        /// A null or missing column gives DateTime.MinValue. So does a stored value that will not
        /// cast to DateTime, because the catch swallows the cast failure.
        /// </summary>
        private DateTime DateTimeValue(string dateTimeField)
        {
            var fieldValue = GetFieldValue(dateTimeField);
            if (fieldValue == null) 
                return DateTime.MinValue;

            try
            {
                return (DateTime)(GetFieldValue(dateTimeField));
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Converts sentinels to null so the column is cleared rather than storing the sentinel.
        /// DateTime.MinValue, Int32.MinValue and NaN all become null.
        /// </summary>
        private void SetFieldValue(string fieldName, object value)
        {
            if (value is DateTime && ((DateTime)value).Equals(DateTime.MinValue))
                value = null;

            if (value is int && ((int)value).Equals(Int32.MinValue))
                value = null;
            
            if (value is double && double.IsNaN((double)value))
                value = null;

            // Enums are stored by name, and ints are widened to double (15 is stored as 15.0).
            // Every other value, including null, is stored as given.
            object fieldValue;
            if (value is Enum)
                fieldValue = value.ToString();
            else
                if (value is int)
                    fieldValue = Convert.ToDouble(value);
                else
                    fieldValue = value;

            _listItem[fieldName] = fieldValue;
        }

        /// <summary>
        /// Static helper taking an argument. Any non-string value, such as a number from a numeric
        /// column, yields null.
        /// </summary>
        private static string ToString(object o)
        {
            return o as string;
        }

        private string StringValue(string stringField)
        {
            return ToString(GetFieldValue(stringField));
        }

        private static int ToInt32(object o)
        {
            // Null becomes the Int32.MinValue sentinel. Stored doubles go through Convert.ToInt32,
            // which rounds to the nearest integer, and a tie goes to the even one (2.5 gives 2).
            return o != null ? Convert.ToInt32(o) : Int32.MinValue;
        }

        private int Int32Value(string numberField)
        {
            return ToInt32(GetFieldValue(numberField));
        }

        private object GetFieldValue(string fieldName)
        {
            // Checking ContainsField first lets getters on a list that lacks a column return
            // defaults instead of failing on the indexer.
            return _listItem.Fields.ContainsField(fieldName) ? _listItem[fieldName] : null;
        }

        private SPFieldUrlValue HyperLinkValue(string urlField)
        {
            return ToHyperlink(GetFieldValue(urlField));
        }

        private static SPFieldUrlValue ToHyperlink(object o)
        {
            // A non-string value reaches the constructor as null through the as cast.
            return o != null ? new SPFieldUrlValue(o as string) : null;
        }

        private static bool ToBoolean(object o)
        {
            // A non-null value must be a boxed bool, or the cast throws.
            return o != null && (bool)o;
        }

        private bool BoolValue(string boolField)
        {
            return ToBoolean(GetFieldValue(boolField));
        }

        private void ClearFieldValue(string fieldName)
        {
            SetFieldValue(fieldName, null);
        }

        #endregion

        #region Private Access Methods

        /// <summary>
        /// Records the list's web ID and list ID as GUID strings, and links to the list's root
        /// folder under the web URL, labelled with the list title. Nothing is saved here.
        /// </summary>
        internal virtual void Init(SPList list)
        {
            var listWeb = list.ParentWeb;

            WebId = listWeb.ID.ToString();
            ListId = list.ID.ToString();

            var listUrl = listWeb.Url + "/" + list.RootFolder.Url;
            LinkToList = new SPFieldUrlValue
                             {
                                 Description = list.Title,
                                 Url = listUrl
                             };
        }

        /// <summary>
        /// Takes the list ID first and the web ID second. LinkToList is left as it was.
        /// </summary>
        internal virtual void Init(Guid listId, Guid webId)
        {
            WebId = webId.ToString();
            ListId = listId.ToString();
        }

        /// <summary>
        /// AllowUnsafeUpdates is enabled only around Update and set back to false in finally, even
        /// if Update throws. It ends as false whatever it was before.
        /// </summary>
        internal void SaveChanges()
        {
            try
            {
                _listItem.Web.AllowUnsafeUpdates = true;
                _listItem.Update();
            }
            finally
            {
                _listItem.Web.AllowUnsafeUpdates = false;
            }
        }

        /// <summary>
        /// Sends the item to the recycle bin rather than deleting it permanently. The steps are the
        /// same as Recycle below.
        /// </summary>
        internal void Delete()
        {
            try
            {
                _listItem.Web.AllowUnsafeUpdates = true;
                _listItem.Recycle();
            }
            finally
            {
                _listItem.Web.AllowUnsafeUpdates = false;
            }
        }

        #endregion

        #region Public Helper Methods

        public void LockAndSave()
        {
            Locked = true;
            SaveChanges();
        }

        /// <summary>
        /// Result records the start time using the current culture's date format. The whole lock
        /// and message are written in one Update.
        /// </summary>
        public void LockLogAndSave()
        {
            Locked = true;
            Result = "Update started at " + DateTime.Now;
            SaveChanges();
        }

        public void UnlockAndSave()
        {
            Locked = false;
            SaveChanges();
        }

        /// <summary>
        /// Sets all run outcome fields in memory, then saves them together with a single Update. A
        /// finished run resets the error-mail counter to 0.
        /// </summary>
        public void UnlockLogAndSave(BatchResult result)
        {
            Result = result.ResultMessage;
            Duration = Convert.ToInt32(result.Duration);
            LastRun = DateTime.Now;
            Locked = false;

            EmailsPerErrorCounter = 0;
            
            SaveChanges();
        }

        /// <summary>
        /// Replaces the batch-result attachment with the new error log. It returns early when the
        /// lookup of the built-in Attachments field yields null. The old file is removed only when
        /// the item has any attachments, and a new one is added only when GetErrorLogFileContent
        /// returns content. SaveChanges is not called here.
        /// </summary>
        internal void SetListAttachementFile(BatchResult result)
        {
            if (_listItem.Fields[SPBuiltInFieldId.Attachments] == null)
                return;

            if (_listItem.Attachments.Count != 0)
            {
                TryDeletingAnyPreviousLogAttachment();
            }

            var errorLog = result.GetErrorLogFileContent();
            if (errorLog != null)
            {
                TryAddNewErrorAttachment(errorLog);
            }
        }

        /// <summary>
        /// A failure is logged rather than rethrown, so a failed attachment does not abort the
        /// caller.
        /// </summary>
        private void TryAddNewErrorAttachment(byte[] errorLog)
        {
            try
            {
                _listItem.Attachments.Add(Constants.CONFIGLIST_BATCHRESULT_ATTACHEMENT_FILENAME, errorLog);
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCategory.ConfigList, "Adding new error log file failed.", ex);
            }
        }

        /// <summary>
        /// Deletes by the fixed file name. If that file is absent or deletion fails, the exception
        /// is logged and swallowed. AllowUnsafeUpdates is reset to false in finally.
        /// </summary>
        private void TryDeletingAnyPreviousLogAttachment()
        {
            try
            {
                _listItem.Web.AllowUnsafeUpdates = true;
                _listItem.Attachments.DeleteNow(Constants.CONFIGLIST_BATCHRESULT_ATTACHEMENT_FILENAME);
            }
            catch (Exception exc)
            {
                Logger.LogError(exc);
            }
            finally
            {
                _listItem.Web.AllowUnsafeUpdates = false;
            }
        }
        
        /// <summary>
        /// Sets the values in memory only. The caller must save them.
        /// </summary>
        public void SetResultAndLastRun(string result)
        {
            Result = result;
            LastRun = DateTime.Now;
        }

        /// <summary>
        /// Log and mail show the list title from LinkToList, or ListId when no link is set. The
        /// lock is then cleared and saved.
        /// </summary>
        public void ReleaseDelayedLock()
        {
            Logger.LogMessage(LogCategory.ConfigList, string.Format("Releasing detected lock in ListItem <{0}>.", LinkToList != null ? LinkToList.Description : ListId));
            Helpers.SendEmail(_listItem.Web, this, string.Format("Releasing detected lock in ListItem <{0}>.", LinkToList != null ? LinkToList.Description : ListId));
            Locked = false;
            SaveChanges();
        }

        public void BypassDelayedLock()
        {
            Logger.LogMessage(LogCategory.ConfigList, string.Format("Releasing detected lock in ListItem <{0}> and adjusting NextRun.", LinkToList != null ? LinkToList.Description : ListId));
            Helpers.SendEmail(_listItem.Web, this, string.Format("Releasing detected lock in ListItem <{0}> and adjusting NextRun", LinkToList != null ? LinkToList.Description : ListId));
            // Setting NextRun to now makes IsUpdateNecessary true as soon as the clock passes it,
            // provided Interval is positive.
            NextRun = DateTime.Now;
            Locked = false;
            SaveChanges();
        }

        /// <summary>
        /// Moves NextRun to now like BypassDelayedLock, but Locked keeps its current value.
        /// </summary>
        public void BypassDelayedLockAndDontUnlock()
        {
            Logger.LogMessage(LogCategory.ConfigList, string.Format("Bypassing detected lock in ListItem <{0}>.", LinkToList != null ? LinkToList.Description : ListId));
            Helpers.SendEmail(_listItem.Web, this, string.Format("Bypassing detected lock in ListItem <{0}>.", LinkToList != null ? LinkToList.Description : ListId));
            NextRun = DateTime.Now;
            SaveChanges();
        }

        /// <summary>
        /// The Clear methods write null through SetFieldValue without saving. Reads then return the
        /// sentinel, here Int32.MinValue.
        /// </summary>
        public void ClearInterval()
        {
            ClearFieldValue(INTERVAL);
        }

        public void ClearDelayUntilUnlock()
        {
            ClearFieldValue(DELAYUNTILUNLOCK);
        }

        public void ClearNextRun()
        {
            ClearFieldValue(NEXT_RUN);
        }

        /// <summary>
        /// Clears only the Title column. PrimaryKey still returns the long key if one is stored.
        /// </summary>
        public void ClearPrimaryKey()
        {
            ClearFieldValue(PRIMARY_KEY);
        }
       
        /// <summary>
        /// Fills missing mail settings with defaults, without saving. An unset MaxEmailsPerError
        /// reads as Int32.MinValue, so the less-than-zero check also catches it and sets 10.
        /// </summary>
        internal void EnsureEmail()
        {
            if (String.IsNullOrEmpty(EmailBody))
                EmailBody = Helpers.GetResource(Constants.RESOURCE_ERROR_EMAILBODY);

            if (String.IsNullOrEmpty(EmailSubject))
                EmailSubject = Helpers.GetResource(Constants.RESOURCE_ERROR_EMAILSUBJECT);

            if (MaxEmailsPerError < 0)
                MaxEmailsPerError = 10;

            if (EmailsPerErrorCounter < 0)
                EmailsPerErrorCounter = 0;
        }

        /// <summary>
        /// An unset counter reads as Int32.MinValue, so it is reset to 0 before the increment.
        /// Unset therefore gives 1, not Int32.MinValue + 1.
        /// </summary>
        internal void IncreaseErrorMailCounter(bool save)
        {
            if (EmailsPerErrorCounter < 0)
                EmailsPerErrorCounter = 0;

            ++EmailsPerErrorCounter;

            if (save)
                SaveChanges();
        }

        /// <summary>
        /// Resets the counter to 0. It saves only when asked.
        /// </summary>
        internal void ReleaseErrorMailCounter(bool save)
        {
            EmailsPerErrorCounter = 0;

            if (save)
                SaveChanges();
        }

        /// <summary>
        /// Steps forward from the stored NextRun in Interval-minute steps until it is not in the
        /// past, which keeps the schedule aligned to the original grid. Example: NextRun 10:00,
        /// Interval 15, now 10:40 gives 10:45. An Interval of 0 or less, or an unset one, leaves
        /// NextRun as it is, since such an item is never due. An empty NextRun starts from
        /// DateTime.MinValue.
        /// </summary>
        internal void SetNextRun()
        {
            var nextRun = NextRun;
            while (Interval > 0 && nextRun.CompareTo(DateTime.Now) == -1)
                nextRun = nextRun.AddMinutes(Interval);

            // The result is written back even when unchanged. It is not saved here.
            NextRun = nextRun;
        }

        /// <summary>
        /// An unset Interval reads as Int32.MinValue, so the item is never due. An unset NextRun
        /// reads as DateTime.MinValue, so an item with a positive Interval is due at once.
        /// </summary>
        internal bool IsUpdateNecessary()
        {
            return Interval > 0 && NextRun < DateTime.Now;
        }

        /// <summary>
        /// Reports whether the item's lock should still be honoured. An unlocked item returns
        /// false.
        /// </summary>
        internal bool HasValidLock()
        {
            if (!Locked)
                return false;

            // When NextRun or Interval is unset, no deadline can be computed, so the lock is kept.
            if (NextRun == DateTime.MinValue
                || Interval == int.MinValue)
                return true;

            // A DelayUntilUnlock of zero or less, including unset (Int32.MinValue), or one no
            // larger than Interval, means the lock never expires here. Example: Interval 15 and
            // delay 10 keeps the lock.
            if (DelayUntilUnlock <= 0 || (DelayUntilUnlock <= Interval))
                return true;
            
            try
            {
                // The lock is stale only when NextRun plus the delay has passed and the item has
                // not been modified since then. Example: NextRun 10:00, delay 60, now 11:05,
                // Modified 10:02 gives a deadline of 11:00, so the lock is stale and false is
                // returned. With Modified at 11:02 the lock stays valid.
                var delayedUnlockDateTime = NextRun.AddMinutes(DelayUntilUnlock);
                var lockedTooLong = delayedUnlockDateTime < DateTime.Now && Modified < delayedUnlockDateTime;
                if (lockedTooLong)
                {
                    var itemDescription = LinkToList != null ? LinkToList.Description : ListId;
                    Logger.LogMessage(LogCategory.ConfigList, string.Format("Detected an invalid lock in ListItem <{0}>.", itemDescription));
                }
                return !lockedTooLong;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same steps as Delete: the item goes to the recycle bin, and AllowUnsafeUpdates is reset
        /// to false in finally.
        /// </summary>
        internal void Recycle()
        {
            try
            {
                this._listItem.Web.AllowUnsafeUpdates = true;
                _listItem.Recycle();
            }
            finally
            {
                this._listItem.Web.AllowUnsafeUpdates = false;
            }

        }

        #endregion
    }
}
