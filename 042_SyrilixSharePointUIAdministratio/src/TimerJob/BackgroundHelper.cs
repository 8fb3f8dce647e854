/*
 * Runs and schedules background work for configuration items, each of which points at a SharePoint
 * list. UpdateBdlcList locks the item, runs a batch update over the list and returns its result
 * along with the elapsed seconds. UpdateConfigItem writes such a result back into the item and
 * unlocks it, retrying on failure. The create methods register timer jobs that run every 15
 * minutes and store the job id on the item. DeleteListUpdateJob removes the job and clears that
 * id, so the item's lock and TimerJobId are the state these calls share.
 */
using Syrilix.SharePoint.UI.Administration.Lists;
using Syrilix.SharePoint.UI.Administration.Lists.Batch;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Syrilix.SharePoint.UI.Administration.Lists.TimerJob
{
  public class BackgroundHelper
  {
    public static TimerJobResult UpdateBdlcList(BdlcConfigurationListItem item, SPWeb listWeb, SPList list)
    {
      item.LockLogAndSave();
      // Zero and int.MinValue both count as unset, so the default is applied before ListSettings
      // reads the item.
      if (item.Timeout == 0 || item.Timeout == int.MinValue)
      {
        item.Timeout = Constants.TIMEOUT_DEFAULT;
      }

      Logger.LogMessage(LogCategory.TimerJob, "Initializing BatchUpdate for List " + list.Title, item.LogLevel);
      Stopwatch processTimer = Stopwatch.StartNew();

      ListSettings listSettings = new ListSettings(item);

      BatchLogic batchLogic = new BatchLogic(listWeb, list, listSettings);
      Logger.LogMessage(LogCategory.TimerJob, "Starting BatchUpdate for List " + list.Title, item.LogLevel);
      batchLogic.UpdateListByBatchUpdate(item.LogLevel);

      batchLogic.Result.AttachmentUrl = item.AttachmentUrl;

      Logger.LogMessage(LogCategory.TimerJob, "Done BatchUpdate for List " + list.Title, item.LogLevel);

      // The cast truncates, so 12.9 elapsed seconds is reported as 12.
      int duration = (int)(processTimer.Elapsed.TotalSeconds);

      // This is reached only if the batch update returned without throwing, because exceptions are
      // not caught in this method.
      item.ReleaseErrorMailCounter(true);
      return new TimerJobResult(batchLogic.Result, duration);
    }

    public static void CreateListUpdateJob(BdlcConfigurationListItem item, SPWeb web)
    {
      // An item that already holds a job id gets no second job.
      if (!string.IsNullOrEmpty(item.TimerJobId))
        return;

      try
      {
        SPWebApplication app = SPAdministrationWebApplication.Local;

        string jobName = item.WebId + "_" + item.ListId + "_" + web.Site.ID.ToString();
        string jobTitle = "Syrilix BDLC - Background Updater for List " + item.LinkToList.Description;

        // The name is built from the web, list and site ids. A job with the same name in the
        // central administration application is taken as already registered, and the method
        // returns without storing that job's id.
        if (app.JobDefinitions.Any(job => job.Name.Equals(jobName)))
        {
          Logger.LogMessage(LogCategory.TimerJob, "", TraceSeverity.High);
          return;
        }

        SPJobDefinition timerJob = Activator.CreateInstance(typeof(ListUpdateJob), jobName, app) as SPJobDefinition;

        if (timerJob == null)
        {
          throw new InvalidOperationException(string.Format("Could not create job for this type: {0}", typeof(ListUpdateJob)));
        }

        SPMinuteSchedule schedule = new SPMinuteSchedule();
        schedule.Interval = 15;

        timerJob.Schedule = schedule;
        timerJob.Title = jobTitle;

        timerJob.Update();

        item.TimerJobId = timerJob.Id.ToString();

        // The item is saved and unlocked only after the job exists. On an exception, the message
        // is logged and the item is left unsaved.
        item.UnlockAndSave();
      }
      catch (Exception ex)
      {
        Logger.LogMessage(LogCategory.TimerJob, ex.Message, TraceSeverity.High);
      }
    }

    public static void CreateSiteUpdateJob(BdlcConfigurationListItem item, SPWeb web)
    {
      try
      {
        string jobName = item.WebId + "_" + item.ListId;
        string jobTitle = "Syrilix - Background Updater for Site " + web.Site.Url;
        // The site job goes on the site's own web application rather than central administration,
        // and it finds its site through the SiteId property.
        SiteUpdateJob siteJob = new SiteUpdateJob(jobName, web.Site.WebApplication);
        SPMinuteSchedule schedule = new SPMinuteSchedule();
        schedule.Interval = 15;
        siteJob.Schedule = schedule;
        siteJob.Title = jobTitle;
        siteJob.Properties.Add("SiteId", web.Site.ID.ToString());
        siteJob.Update();

        item.TimerJobId = siteJob.Id.ToString();
        item.UnlockAndSave();
      }
      catch (Exception ex)
      {
        Logger.LogMessage(LogCategory.TimerJob, ex.Message, TraceSeverity.High);
      }
    }

    public static void UpdateConfigItem(BdlcConfigurationListItem item, TimerJobResult result, bool emailSend)
    {
      int iteration = 0;
      if (item == null)
        return;

      // The counter is raised before the save, so it is written together with the result.
      if (emailSend)
        item.IncreaseErrorMailCounter(false);

      // A successful save breaks out after the first attempt. A failure waits 50 ms and retries,
      // but only while item.Locked is still true, and for at most 10 attempts.
      do
      {
        try
        {
          iteration++;
          Logger.LogMessage(LogCategory.TimerJob, "Updating config item " + item.ParentItemId.ToString() + "; attempt no " + iteration.ToString(), item.LogLevel);
          item.Result = result.Result.ResultMessage;
          item.SetListAttachementFile(result.Result);

          item.LastRun = DateTime.Now;
          item.SetNextRun();
          item.Duration = result.Duration;
          item.UnlockAndSave();
          Logger.LogMessage(LogCategory.TimerJob, "Updated and unlocked config item " + item.ParentItemId.ToString(), item.LogLevel);
          break;
        }
        catch (Exception ex)
        {
          Logger.LogError(LogCategory.WriteBack, "Error in UpdateConfigItem: unable to update config item # " + item.ParentItemId.ToString(), ex);
          Thread.Sleep(50);
          continue;
        }
      } while ((item.Locked) && (iteration < 10));
    }

    internal static void DeleteListUpdateJob(BdlcConfigurationListItem item)
    {
      try
      {
        SPWebApplication app = SPAdministrationWebApplication.Local;
        // An empty or malformed TimerJobId makes the Guid constructor throw. Control then passes
        // to the catch, leaving the id and the lock unchanged.
        SPJobDefinition timerJob = app.JobDefinitions[new Guid(item.TimerJobId)];
        if (timerJob != null)
          timerJob.Delete();
        item.TimerJobId = string.Empty;
        item.UnlockAndSave();
      }
      catch (Exception ex)
      {
        Logger.LogMessage(LogCategory.TimerJob, ex.Message, TraceSeverity.High);
      }
    }
  }
}
