/*
 * Runs the background update for one configured list, identified by the job's Name. Execute splits
 * the name into three GUIDs, opens that site collection and web, and loads the matching
 * configuration item. The update only runs when the item opts into its own timer job, needs an
 * update and holds no valid lock. Any failure is mailed, and the finally block always writes the
 * result and the mail flag back to the item.
 */
using System;
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using static Syrilix.SharePoint.UI.Administration.Lists.Extensions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.TimerJob
{
    public class ListUpdateJob : SPJobDefinition
    {
        #region Constructors

        /// <summary>
        /// SharePoint uses this parameterless constructor when it loads the persisted job
        /// definition; it sets nothing.
        /// </summary>
        public ListUpdateJob()
        {
        }

        public ListUpdateJob(string jobName, SPService service, SPServer server, SPJobLockType targetType)
            : base(jobName, service, server, targetType)
        {
            Title = jobName;
        }

        /// <summary>
        /// Scoped to a web application with no server. SPJobLockType.Job lets only one server run
        /// each occurrence, and the title copies the job name.
        /// </summary>
        public ListUpdateJob(string jobName, SPWebApplication webApplication)
            : base(jobName, webApplication, null, SPJobLockType.Job)
        {
            Title = jobName;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The target instance id is not used; everything the run needs comes from Name.
        /// </summary>
        public override void Execute(Guid targetInstanceId)
        {
            UpdateSingleList();
        }

        #endregion Public methods

        #region Private methods

        private void UpdateSingleList()
        {
            Logger.LogMessage(LogCategory.TimerJob, string.Format("Started Dynamic Timerjob: {0}", Title), TraceSeverity.Medium);
            // A name like "<guid>_<guid>_<guid>" gives three parts, since GUIDs use hyphens rather
            // than underscores, and any parts after the third are ignored.
            string[] parts = Name.Split(new[] { '_' });
            if (parts.Length < 3)
            {
                Logger.LogError(new Exception("Unable tp process ListId, WebId, SiteId from job name: " + Title + " | " + Name));
                return;
            }

            // A part that is not a valid GUID throws FormatException here, outside any try, so
            // nothing is written to the configuration item. parts[0] is opened as the web id
            // below, parts[1] indexes that web's lists and parts[2] is the site collection.
            var bdlcListId = new Guid(parts[0]);
            var spListId = new Guid(parts[1]);
            var spSiteId = new Guid(parts[2]);

            using (var site = new SPSite(spSiteId))
            {
                SPWeb web = site.OpenWeb(bdlcListId);
                SPList list = web.Lists[spListId];
                using (BdlcConfigurationList cfgList = new BdlcConfigurationList(web))
                {
                    if (!cfgList.Exists())
                    {
                        Logger.LogError(new Exception(Helpers.GetResource(Constants.RESOURCE_ERROR_CONFIGLISTNOTEXISTS)));
                        return;
                    }

                    cfgList.IsInitialized();

                    // The item is matched on the pair of web id and list id taken from the name.
                    BdlcConfigurationListItem currentItem = cfgList.GetItemBySpWebIdAndSpListId(bdlcListId, spListId);

                    if (!currentItem.UseOwnTimerJob)
                        return;

                    if (!currentItem.IsUpdateNecessary())
                        return;

                    if (currentItem.HasValidLock())
                        return;

                    // Reached only when the item has no valid lock, so a lock still set here is
                    // bypassed and the update can run.
                    if (currentItem.Locked)
                        currentItem.BypassDelayedLock();

                    // Declared before the try so the finally block can save whatever result and
                    // mail flag the failure paths leave.
                    bool mailSent = false;
                    var timerJobData = new TimerJobResult();
                    try
                    {
                        timerJobData = BackgroundHelper.UpdateBdlcList(currentItem, web, list);
                        // A result with errors is rethrown so it reaches the same mail path as a
                        // real failure.
                        if (timerJobData.Result.Errors.Count > 0)
                        {
                            var error = timerJobData.Result.ResultMessage;
                            // The marker "(L2:ufm006)" is removed and the rest is used as a format
                            // string with PrimaryKey as {0}.
                            if (error.Contains("L2:ufm006"))
                                timerJobData.Result.ResultMessage = string.Format(error.Replace("(L2:ufm006)", string.Empty), currentItem.PrimaryKey);

                            throw new BatchExecutionFailedException(timerJobData.Result);
                        }
                    }
                    catch (BatchExecutionFailedException)
                    {
                        // Appends a hint in the web's language, formatted with the result's
                        // attachment URL, and mails the combined message.
                        var logHint = string.Format(Helpers.GetResource(Constants.RESOURCE_BATCH_UPDATE_FAILED_MOREDETAILS, web.Language), timerJobData.Result.AttachmentUrl);
                        timerJobData.Result.ResultMessage = string.Format("{0} - {1}", timerJobData.Result.ResultMessage, logHint);
                        mailSent = Helpers.SendEmail(web, currentItem, timerJobData.Result.ResultMessage);
                    }
                    catch (Exception exception)
                    {
                        // Any other exception becomes a user-friendly message with the same marker
                        // handling. It is logged, replaces the result with a BatchResult of
                        // duration zero, and is mailed.
                        var ufm = ExceptionMessage.GetUserFriendly(exception);
                        if (ufm.Contains("L2:ufm006"))
                            ufm = string.Format(ufm.Replace("(L2:ufm006)", string.Empty), currentItem.PrimaryKey);

                        Logger.LogError(LogCategory.TimerJob, string.Format("Error during backgroundupdate on list <{0}>: {1}", currentItem.LinkToList.Description, ufm), TraceSeverity.Unexpected, exception);
                        timerJobData = new TimerJobResult(new BatchResult(ufm), 0);
                        mailSent = Helpers.SendEmail(web, currentItem, ufm);
                    }
                    finally
                    {
                        // save data to config list item
                        BackgroundHelper.UpdateConfigItem(currentItem, timerJobData, mailSent);
                    }
                }
            }
        }

        #endregion Private methods
    }
}
