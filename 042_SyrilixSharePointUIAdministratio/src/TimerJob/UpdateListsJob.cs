/*
 * Farm-wide background update. Execute walks every web application of the local farm's web service
 * and every site collection in each. It hands the root web of each site collection with the
 * feature Constants.BDLC_FEATURE_ID activated to StartBdlcUpdate, which loads the configuration
 * list there. UpdateBdlcLists then processes its items in order: items with their own timer job
 * get a dynamic list job created, and the others lose any leftover dynamic job and are updated
 * inline when due and unlocked. Errors are caught and logged at list, site collection and web
 * application level, so the loops go on after a failure.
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
    public class UpdateListsJob : SPJobDefinition
    {
        #region Constructors
        public UpdateListsJob()
        {
        }

        public UpdateListsJob(string jobName, SPService service, SPServer server, SPJobLockType targetType)
            : base(jobName, service, server, targetType)
        {
            Title = jobName;
        }

        public UpdateListsJob(string jobName, SPWebApplication webApplication)
            : base(jobName, webApplication, null, SPJobLockType.Job)
        {
            Title = jobName;
        }
        #endregion

        #region Public methods

        public override void Execute(Guid targetInstanceId)
        {
            Logger.LogMessage(LogCategory.TimerJob, $"Background update started. TimerJobs name is <{Title}>, BDLC version <{Constants.PRODUCT_VERSION}>");

            SPFarm farm = SPFarm.Local;
            // Web applications are reached through the farm's SPWebService.
            var webService = farm.Services.GetValue<SPWebService>("");
            foreach (SPWebApplication webApp in webService.WebApplications)
            {
                if (webApp == null)
                    continue;

                Logger.LogMessage(LogCategory.TimerJob, $"checking for background update on WebApplication <{webApp.Name}>");

                try
                {
                    // Each SPSite from webApp.Sites is disposed in the finally below, whether or
                    // not its update failed.
                    foreach (SPSite site in webApp.Sites)
                    {
                        if (site == null)
                            continue;

                        // The placeholder lets the catch still name the site if reading site.Url
                        // throws.
                        string currentSiteUrl = "NO SITE URL";
                        try
                        {
                            currentSiteUrl = site.Url;
                            Logger.LogMessage(LogCategory.TimerJob, $"checking for background update on SPSite <{currentSiteUrl}>");

                            foreach (SPFeature feature in site.Features)
                            {
                                // Only site collections with this feature activated are updated;
                                // the rest are just logged and disposed.
                                if (feature.DefinitionId == Constants.BDLC_FEATURE_ID)
                                {
                                    StartBdlcUpdate(site.RootWeb);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing site collection is logged, and the loop moves on to the
                            // next one.
                            Logger.LogMessage(LogCategory.TimerJob, $"{Title}: error on site <{currentSiteUrl}> with message: {ExceptionMessage.GetUserFriendly(ex)}", TraceSeverity.Unexpected);
                        }
                        finally
                        {
                            site.Dispose();
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Reached when enumerating a web application's sites throws. The remaining
                    // sites of that web application are skipped, and the next web application is
                    // checked.
                    Logger.LogMessage(LogCategory.TimerJob, $"{Title}: error on WebApplication <{webApp.Name}> with message: {ExceptionMessage.GetUserFriendly(exception)}", TraceSeverity.Unexpected);
                }
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// load all lists from configuration
        /// </summary>
        /// <param name="rootWeb"></param>
        private static void StartBdlcUpdate(SPWeb rootWeb)
        {
            Logger.LogMessage(LogCategory.TimerJob, $"Initializing background update on web <{rootWeb.Title}>", TraceSeverity.Verbose);

            // A non-empty provider check message is only logged at High severity; the update still
            // goes on.
            string l2pMessage = Helpers.CheckForLayer2Providers();
            if (!string.IsNullOrEmpty(l2pMessage))
                Logger.LogMessage(LogCategory.TimerJob, l2pMessage, TraceSeverity.High);

            using (BdlcConfigurationList cfgList = new BdlcConfigurationList(rootWeb))
            {
                // Without the configuration list on the root web nothing is updated: the error is
                // logged and the method returns.
                if (!cfgList.Exists())
                {
                    Logger.LogError(new Exception(Helpers.GetResource(Constants.RESOURCE_ERROR_CONFIGLISTNOTEXISTS)));
                    return;
                }

                cfgList.IsInitialized();

                List<BdlcConfigurationListItem> configItemsList = cfgList.GetAllItems();

                UpdateBdlcLists(rootWeb, configItemsList);
            }
        }

        /// <summary>
        /// Update every single list within a site collection
        /// </summary>
        /// <param name="rootWeb">root web object of site</param>
        /// <param name="configItemsList">configuration list items</param>
        private static void UpdateBdlcLists(SPWeb rootWeb, List<BdlcConfigurationListItem> configItemsList)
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
                    // delete dynamic listupdate job
                    if (!currentItem.UseOwnTimerJob && !string.IsNullOrEmpty(currentItem.TimerJobId))
                    {
                        // An item without its own timer job that still has a TimerJobId has that
                        // dynamic job deleted before the inline checks.
                        BackgroundHelper.DeleteListUpdateJob(currentItem);
                    }

                    // Items that are not due or hold a valid lock are skipped, and their
                    // configuration item is left unchanged. A lock that is not valid is bypassed.
                    if (!currentItem.IsUpdateNecessary())
                        continue;

                    if (currentItem.HasValidLock())
                        continue;

                    // deactivate update delay locking to enable autoupdate
                    if (currentItem.Locked)
                        currentItem.BypassDelayedLock();

                    bool mailSent = false;
                    // Default struct with a null Result and zero Duration, kept outside the try so
                    // the finally can save it.
                    TimerJobResult timerJobData = new TimerJobResult();
                    try
                    {
                        // WebId and ListId are parsed inside the try, so bad values reach the
                        // general catch. The opened web is disposed at the end of the block.
                        using (SPWeb web = rootWeb.Site.OpenWeb(new Guid(currentItem.WebId)))
                        {
                            SPList list = web.Lists.GetList(new Guid(currentItem.ListId), true);
                            timerJobData = BackgroundHelper.UpdateBdlcList(currentItem, web, list);
                            if (timerJobData.Result.Errors.Count > 0)
                            {
                                var error = timerJobData.Result.ResultMessage;
                                // Worked example: "Item {0} failed (L2:ufm006)" with PrimaryKey 42
                                // loses the marker and becomes "Item 42 failed ". A message with
                                // the marker but without the parentheses is still run through
                                // string.Format.
                                if (error.Contains("L2:ufm006"))
                                    timerJobData.Result.ResultMessage = string.Format(error.Replace("(L2:ufm006)", string.Empty), currentItem.PrimaryKey);

                                // Thrown so a result with errors takes the mail path below like a
                                // real failure.
                                throw new BatchExecutionFailedException(timerJobData.Result);
                            }
                        }
                    }
                    catch (BatchExecutionFailedException)
                    {
                        // The hint comes in the root web's language and carries the attachment URL
                        // of the result.
                        var logHint = string.Format(Helpers.GetResource(Constants.RESOURCE_BATCH_UPDATE_FAILED_MOREDETAILS, rootWeb.Language), timerJobData.Result.AttachmentUrl);
                        timerJobData.Result.ResultMessage = string.Format("{0} - {1}", timerJobData.Result.ResultMessage, logHint);
                        mailSent = Helpers.SendEmail(rootWeb, currentItem, timerJobData.Result.ResultMessage);
                    }
                    catch (Exception exception)
                    {
                        // Other exceptions get the same marker handling and are logged with the
                        // list link's description. They then replace the result with a BatchResult
                        // of duration zero before mailing.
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
