/*
 * Timer job whose Execute writes one High-severity trace line with the job's Title and Name and
 * the WebId and ListId values from its Properties. StartBdlcUpdate reads a SiteId property, opens
 * that site collection's root web and loads every item of the configuration list there.
 * UpdateSiteCollectionLists then walks the items in order. Items using their own timer job get a
 * dynamic list job created, and the rest are updated inline with the same guards, failure handling
 * and result saving as the single-list job.
 */
using System;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Collections.Generic;
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Syrilix.SharePoint.UI.Administration.Lists.Exceptions;
using Syrilix.SharePoint.UI.Administration.Lists.Security;
using static Syrilix.SharePoint.UI.Administration.Lists.Extensions;

namespace Syrilix.SharePoint.UI.Administration.Lists.TimerJob
{
    public class SiteUpdateJob : SPJobDefinition
    {
        #region Constructors
        public SiteUpdateJob()
        {
        }

        public SiteUpdateJob(string jobName, SPService service, SPServer server, SPJobLockType targetType)
            : base(jobName, service, server, targetType)
        {
            Title = jobName;
        }

        /// <summary>
        /// Scoped to a web application with no server and a Job lock; the title copies the job
        /// name.
        /// </summary>
        public SiteUpdateJob(string jobName, SPWebApplication webApplication)
            : base(jobName, webApplication, null, SPJobLockType.Job)
        {
            Title = jobName;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// The target instance id is not used. A missing WebId or ListId property shows up empty in
        /// the message.
        /// </summary>
        public override void Execute(Guid targetInstanceId)
        {
            Logger.LogMessage(LogCategory.TimerJob,
                                      string.Format(
                                          "SiteUpdateJob: Title <{0}>, Name <{1}>, WebId <{2}>, ListId <{3}>",
                                          Title,
                                          Name,
                                          Properties["WebId"],
                                          Properties["ListId"]
                                          ),
                                      TraceSeverity.High
                    );
        }

        #endregion Public methods

        #region Private methods
        private void StartBdlcUpdate()
        {
            string l2pMessage = Helpers.CheckForLayer2Providers();

            // SiteId is read as a string. A missing property gives null, so new Guid throws
            // ArgumentNullException, and a malformed value throws FormatException.
            var siteId = new Guid(Properties["SiteId"] as String);
            using (SPSite site = new SPSite(siteId))
            {
                SPWeb rootWeb = site.RootWeb;
                Logger.LogMessage(LogCategory.TimerJob, "Initializing background update on web <" + rootWeb.Title + ">", TraceSeverity.Verbose);
                using (BdlcConfigurationList cfgList = new BdlcConfigurationList(rootWeb))
                {
                    // Without the configuration list on the root web nothing is updated: the error
                    // is logged and the method returns.
                    if (!cfgList.Exists())
                    {
                        Logger.LogError(new Exception(Helpers.GetResource(Constants.RESOURCE_ERROR_CONFIGLISTNOTEXISTS)));
                        return;
                    }

                    cfgList.IsInitialized();

                    // Every configuration item of the site collection is handed on, whichever web
                    // its list lives in.
                    List<BdlcConfigurationListItem> configItemsList = cfgList.GetAllItems();

                    UpdateSiteCollectionLists(rootWeb, configItemsList);
                }
            }
        }

        /// <summary>
        /// Update every single list within a site collection
        /// </summary>
        /// <param name="rootWeb">root web object of site</param>
        /// <param name="configItemsList">configuration list items</param>
        private void UpdateSiteCollectionLists(SPWeb rootWeb, List<BdlcConfigurationListItem> configItemsList)
        {
            foreach (BdlcConfigurationListItem currentItem in configItemsList)
            {
                // Items with their own timer job are not updated inline; a dynamic list job is
                // created for them instead.
                if (currentItem.UseOwnTimerJob)
                {
                    // create dynamic listupdate job
                    BackgroundHelper.CreateListUpdateJob(currentItem, rootWeb);
                }
                else
                {
                    // Skipped items never reach the finally block, so their configuration item
                    // stays untouched.
                    if (!currentItem.IsUpdateNecessary())
                        continue;

                    if (currentItem.HasValidLock())
                        continue;

                    // deactivate update delay locking to enable autoupdate
                    if (currentItem.Locked)
                        currentItem.BypassDelayedLock();

                    // Default struct: Result is null and Duration zero until the update assigns
                    // them.
                    bool mailSent = false;
                    TimerJobResult timerJobData = new TimerJobResult();
                    try
                    {
                        // The item's WebId and ListId strings are parsed inside the try, so a bad
                        // value is handled by the general catch. GetList's second argument asks
                        // for list metadata to be fetched, and the web is disposed on leaving the
                        // block.
                        using (SPWeb currentWeb = rootWeb.Site.OpenWeb(new Guid(currentItem.WebId)))
                        {
                            SPList currentList= currentWeb.Lists.GetList(new Guid(currentItem.ListId), true);
                            timerJobData = BackgroundHelper.UpdateBdlcList(currentItem, currentWeb, currentList);
                            // Errors in the batch result are turned into an exception so they
                            // share the mail path below. If the message contains the marker,
                            // "(L2:ufm006)" is removed and the rest is formatted with PrimaryKey
                            // as {0}.
                            if (timerJobData.Result.Errors.Count > 0)
                            {
                                var error = timerJobData.Result.ResultMessage;
                                if (error.Contains("L2:ufm006"))
                                    timerJobData.Result.ResultMessage = string.Format(error.Replace("(L2:ufm006)", string.Empty), currentItem.PrimaryKey);

                                throw new BatchExecutionFailedException(timerJobData.Result);
                            }
                        }
                    }
                    catch (BatchExecutionFailedException)
                    {
                        // The hint comes in the root web's language and carries the result's
                        // attachment URL.
                        var logHint = string.Format(Helpers.GetResource(Constants.RESOURCE_BATCH_UPDATE_FAILED_MOREDETAILS, rootWeb.Language), timerJobData.Result.AttachmentUrl);
                        timerJobData.Result.ResultMessage = string.Format("{0} - {1}", timerJobData.Result.ResultMessage, logHint);
                        mailSent = Helpers.SendEmail(rootWeb, currentItem, timerJobData.Result.ResultMessage);
                    }
                    catch (Exception exception)
                    {
                        // Other exceptions are logged with the list link's description. Their
                        // user-friendly text becomes a new result with duration zero and is also
                        // the text that gets mailed.
                        var ufm = ExceptionMessage.GetUserFriendly(exception);
                        if (ufm.Contains("L2:ufm006"))
                            ufm = string.Format(ufm.Replace("(L2:ufm006)", string.Empty), currentItem.PrimaryKey);

                        Logger.LogError(LogCategory.TimerJob, string.Format("Error during backgroundupdate on list <{0}>: {1}", currentItem.LinkToList.Description, ufm), TraceSeverity.Unexpected, exception);
                        timerJobData = new TimerJobResult(new BatchResult(ufm), 0);
                        mailSent = Helpers.SendEmail(rootWeb, currentItem, ufm);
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
