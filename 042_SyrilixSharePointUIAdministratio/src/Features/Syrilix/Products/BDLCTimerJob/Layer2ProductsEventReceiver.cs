/*
 * Installs and removes the UpdateListsJob timer job, on a 15-minute schedule, on the local Central
 * Administration web application. Activation first deletes jobs with the current or older name and
 * the concurrent job's name. It then creates the job under elevated privileges and saves it.
 * Deactivation deletes only the current and older named jobs; install and uninstall do nothing.
 */
using System;
using System.Runtime.InteropServices;
using Syrilix.SharePoint.UI.Administration.Lists.TimerJob;

namespace Syrilix.SharePoint.UI.Administration.Lists.Features.Syrilix.Products.BDLCTimerJob
{
	/// <summary>
	/// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
	/// </summary>
	/// <remarks>
	/// The GUID attached to this class may be used during packaging and should not be modified.
	/// </remarks>

	[Guid("7b00adbc-7f4e-4623-b617-76e3437cdb79")]
	public class Layer2ProductsEventReceiver : Microsoft.SharePoint.SPFeatureReceiver
	{
		private const string JobTitle = "Syrilix Business Data List Connector – Background Update Job";
		private const string JobName = "BDLC Update Job";
		/// <summary>
		/// Older job name, still matched on removal so jobs created under it are cleared.
		/// </summary>
		private const string JobNameOld = "BDLC Update Job Definition";
		/// <summary>
		/// Name of a separate job that activation removes but deactivation leaves in place.
		/// </summary>
		private const string ConcurrentJobName1 = "BDLC Update Job for AppServer";

		private static void InstallUpdateListsJob(Microsoft.SharePoint.Administration.SPWebApplication webApplication)
		{
			// Clearing existing definitions first keeps activation repeatable, leaving one job
			// under JobName afterwards.
			UninstallUpdateListsJob(webApplication);
			UninstallConcurrentListsJobs(webApplication);

			// Creating and saving the job run elevated, while the removals above run with the
			// caller's rights.
			Microsoft.SharePoint.SPSecurity.RunWithElevatedPrivileges(delegate ()
			{
				var job = new UpdateListsJob(JobName, webApplication);

				//create new job schedule and attach to job
				var jobSchedule = new Microsoft.SharePoint.SPMinuteSchedule() { Interval = 15 };

				//attach job schedule to job
				job.Schedule = jobSchedule;

				//set job title
				job.Title = JobTitle;

				// Persist the changes in the web application.
				job.Update();
			}
			);
		}

		private static void UninstallUpdateListsJob(Microsoft.SharePoint.Administration.SPWebApplication webApplication)
		{
			foreach (var job in webApplication.JobDefinitions)
			{
				if (job.Name.Equals(JobName, StringComparison.InvariantCultureIgnoreCase) || job.Name.Equals(JobNameOld, StringComparison.InvariantCultureIgnoreCase))
				{
					job.Delete();
				}
			}
		}

		private static void UninstallConcurrentListsJobs(Microsoft.SharePoint.Administration.SPWebApplication webApplication)
		{
			foreach (var job in webApplication.JobDefinitions)
			{
				if (job.Name.Equals(ConcurrentJobName1, StringComparison.InvariantCultureIgnoreCase))
				{
					job.Delete();
				}
			}
		}

		public override void FeatureActivated(Microsoft.SharePoint.SPFeatureReceiverProperties properties)
		{
			// SPAdministrationWebApplication.Local is the farm's Central Administration
			// application, so the job lands there whatever site the feature belongs to.
			var webApplication = Microsoft.SharePoint.Administration.SPAdministrationWebApplication.Local;

			var responseUrl = webApplication.GetResponseUri(Microsoft.SharePoint.Administration.SPUrlZone.Default).ToString();
			// A site and web are opened at the default-zone response URL of Central
			// Administration, then the web is updated and both are disposed after installing the
			// job.
			var spSite = new Microsoft.SharePoint.SPSite(responseUrl);
			var spWeb = spSite.OpenWeb();

			InstallUpdateListsJob(webApplication);

			spWeb.Update();
			spWeb.Dispose();
			spSite.Dispose();
		}
		public override void FeatureDeactivating(Microsoft.SharePoint.SPFeatureReceiverProperties properties)
		{
			var webApplication = Microsoft.SharePoint.Administration.SPAdministrationWebApplication.Local;
			UninstallUpdateListsJob(webApplication);
		}

		public override void FeatureInstalled(Microsoft.SharePoint.SPFeatureReceiverProperties properties)
		{
		}

		public override void FeatureUninstalling(Microsoft.SharePoint.SPFeatureReceiverProperties properties)
		{
		}
	}
}
