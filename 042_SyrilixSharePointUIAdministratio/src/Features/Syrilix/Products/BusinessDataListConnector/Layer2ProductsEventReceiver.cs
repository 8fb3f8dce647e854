/*
 * Feature receiver for the main site-collection feature. Activation turns on the ribbon and
 * configuration features, then runs three repair steps from BusinessDataListConnectorLogic.
 * Deactivation turns the two features off again. Installation finds the product's farm solution
 * and activates the main feature on ordinary sites of each deployed web application, skipping web
 * applications with more than 10 ordinary sites.
 */
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.Features.Syrilix.Products.BusinessDataListConnector
{
	/// <summary>
	/// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
	/// </summary>
	/// <remarks>
	/// The GUID attached to this class may be used during packaging and should not be modified.
	/// </remarks>

	[Guid("46b9658a-d8bd-4754-b982-bbd9de6415b5")]
	public class Layer2ProductsEventReceiver : SPFeatureReceiver
	{
		public override void FeatureActivated(SPFeatureReceiverProperties properties)
		{
			var site = (SPSite)properties.Feature.Parent;

			// The additional features are handled first; a failure there is only logged, and the
			// repair steps still run.
			ActivateAdditionalFeatures(site);

			// These three calls run in this order outside any try, so an exception in one stops
			// the rest and escapes the activation.
			BusinessDataListConnectorLogic.CleanUpFailedConfigLists(site);
			BusinessDataListConnectorLogic.RepairWriteBackOnAllLists(site);
			BusinessDataListConnectorLogic.EnsureLanguageSpecificDisplayName(site);
		}

		public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
		{
			var site = (SPSite)properties.Feature.Parent;
			DeActivateAdditionalFeatures(site);
		}

		public override void FeatureInstalled(SPFeatureReceiverProperties properties)
		{
			ActivateBdlcSiteFeature();
		}

		private static void ActivateBdlcSiteFeature()
		{
			try
			{
				Logger.LogMessage(LogCategory.Settings, "Starting to activate the main feature of BDLC automatically");

				SPSolution currentSolution = null;
				foreach (SPSolution solution in SPFarm.Local.Solutions)
				{
					// The solution name is compared with VersionSpecificConstants.PRODUCTNAME_WSP
					// ignoring case, and the first match is used.
					if (!solution.Name.Equals(VersionSpecificConstants.PRODUCTNAME_WSP, StringComparison.InvariantCultureIgnoreCase)) continue;

					currentSolution = solution;
					Logger.LogMessage(LogCategory.Settings, "Solution found for AutoActivation: <" + solution.Name + ">");
					break;
				}

				if (currentSolution == null)
				{
					Logger.LogMessage(LogCategory.Settings, "Automatic Activation aborted: The BDLC solution package could not be found!");
					return;
				}

				Logger.LogMessage(LogCategory.Settings, "Looking for WebApplications with this solution...");
				var deployedWebApplications = currentSolution.DeployedWebApplications;
				if (deployedWebApplications == null)
				{
					Logger.LogMessage(LogCategory.Settings, "Automatic Activation aborted: DeployedWebApplications is null!");
					return;
				}
				Logger.LogMessage(LogCategory.Settings, $"# of WebApplications found for AutoActivation: <{deployedWebApplications.Count}>");

				foreach (SPWebApplication webApplication in deployedWebApplications)
				{
					Logger.LogMessage(LogCategory.Settings, $"WebApplication '{webApplication.Name}' has {webApplication.Sites.Count} Sites!");

					// Example: 12 team sites plus 50 personal sites count as 12, so this web
					// application is skipped; 10 team sites get the feature on each.
					if (HasMoreThan10NormalSites(webApplication))
					{
						Logger.LogMessage(LogCategory.Settings, $"Automatic Activation aborted: This webapplication has more than 10 sites!");
						continue;
					}

					ActivateBdlcSiteFeatureOnSites(webApplication);
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(LogCategory.UnknownError, "Automatic activation failed: ", ex);
			}
		}

		/// <summary>
		/// Counts site collections whose root web template is neither SPSPERS nor SPSMSITEHOST, and
		/// returns true as soon as the count reaches 11, so large web applications are not walked
		/// to the end.
		/// </summary>
		private static bool HasMoreThan10NormalSites(SPWebApplication webApplication)
		{
			var counter = 0;
			foreach (SPSite spSite in webApplication.Sites)
			{
				if (spSite.RootWeb.WebTemplate.Equals("SPSPERS", StringComparison.InvariantCultureIgnoreCase) ||
					spSite.RootWeb.WebTemplate.Equals("SPSMSITEHOST", StringComparison.InvariantCultureIgnoreCase))
				{
					continue;
				}

				counter++;
				if (counter > 10)
				{
					return true;
				}
			}

			return (counter > 10);
		}

		private static void ActivateBdlcSiteFeatureOnSites(SPWebApplication webApplication)
		{
			foreach (SPSite site in webApplication.Sites)
			{
				try
				{
					// personal sites and my site hosts are skipped
					if (site.RootWeb.WebTemplate.Equals("SPSPERS", StringComparison.InvariantCultureIgnoreCase) ||
						site.RootWeb.WebTemplate.Equals("SPSMSITEHOST", StringComparison.InvariantCultureIgnoreCase))
					{
						continue;
					}

					Logger.LogMessage(LogCategory.Settings, $"AutoActivating feature in site {site.Url}");

					// The feature is added with force only when not already active. An error on
					// one site is logged and the loop moves on to the next site.
					if (site.Features[Constants.BDLC_FEATURE_ID] == null)
					{
						site.Features.Add(Constants.BDLC_FEATURE_ID, true);
					}
				}
				catch (Exception ex)
				{
					Logger.LogError(LogCategory.UnknownError, ex);
				}
			}
		}

		private static void ActivateAdditionalFeatures(SPSite site)
		{
			try
			{
				Logger.LogMessage(LogCategory.Settings, $"Activating BDLC features in site {site.Url}");
				// Each feature is added only if absent, so reactivating does not fail; if the
				// first Add throws, the second is skipped after logging.
				if (site.Features[Constants.BDLC_FEATURE_RIBBON_ID] == null)
				{
					site.Features.Add(Constants.BDLC_FEATURE_RIBBON_ID, true);
				}
				if (site.Features[Constants.BDLC_FEATURE_CONFIG_ID] == null)
				{
					site.Features.Add(Constants.BDLC_FEATURE_CONFIG_ID, true);
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(LogCategory.UnknownError, ex);
			}
		}

		private static void DeActivateAdditionalFeatures(SPSite site)
		{
			try
			{
				Logger.LogMessage(LogCategory.Settings, $"Deactivating BDLC features in site {site.Url}");
				// Mirrors activation: each feature is removed with force only when present, and
				// the first failure ends the method after logging.
				if (site.Features[Constants.BDLC_FEATURE_RIBBON_ID] != null)
				{
					site.Features.Remove(Constants.BDLC_FEATURE_RIBBON_ID, true);
				}
				if (site.Features[Constants.BDLC_FEATURE_CONFIG_ID] != null)
				{
					site.Features.Remove(Constants.BDLC_FEATURE_CONFIG_ID, true);
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(LogCategory.UnknownError, ex);
			}
		}

		public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
		{
		}
	}
}
