/*
 * Feature receiver working on the configuration list of the feature's site root web. On activation
 * it makes that list deletable, but only when it is the original configuration list. Deactivating
 * and uninstalling make it deletable unconditionally. Deactivation errors go to the product
 * logger, uninstall errors go to a plain text file, and activation errors are not caught.
 */
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.Features.Syrilix.Products.BDLCConfigurationList
{
	/// <summary>
	/// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
	/// </summary>
	/// <remarks>
	/// The GUID attached to this class may be used during packaging and should not be modified.
	/// </remarks>

	[Guid("fa3496fb-673d-476b-acbe-742048659916")]
	public class Layer2ProductsEventReceiver : SPFeatureReceiver
	{
		public override void FeatureActivated(SPFeatureReceiverProperties properties)
		{
			// The feature's parent is cast to SPSite, so the feature must be site-collection
			// scoped, or the cast throws.
			var site = (SPSite)properties.Feature.Parent;

			using (var configlist = new BdlcConfigurationList(site.RootWeb, true))
			{
				if (configlist.CheckIfListIsOriginalBdlcConfig())
				{
					configlist.SetAllowDeletion(true);
				}
			}
		}

		public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
		{
			var site = (SPSite)properties.Feature.Parent;
			try
			{
				using (var configlist = new BdlcConfigurationList(site.RootWeb))
				{
					configlist.SetAllowDeletion(true);
				}
			}
			catch (Exception e)
			{
				Logger.LogError(LogCategory.UnknownError, "Error while deactivating BDLC List feature: ", e);
			}
		}

		public override void FeatureInstalled(SPFeatureReceiverProperties properties)
		{
		}

		public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
		{
			try
			{
				// The cast sits inside the try here, so every failure during uninstall, including
				// a wrong scope, is written to the file and swallowed.
				var site = (SPSite)properties.Feature.Parent;

				using (var configlist = new BdlcConfigurationList(site.RootWeb))
				{
					configlist.SetAllowDeletion(true);
				}
			}
			catch (Exception ex)
			{
				LogToFile("Error in FeatureUninstalling / BDLCConfigurationList. Message: " + ex.Message +
							"\r\nStackTrace: " + ex.StackTrace +
							"\r\nInner: " + (ex.InnerException != null ? ex.InnerException.Message : "empty"));
			}
		}

		private static void LogToFile(string message)
		{
			try
			{
				// Writes only when the log file already exists, since it is never created here,
				// and any I/O error is ignored.
				if (!File.Exists(Constants.BDLC_PATH_LOG))
					return;

				message = $"{DateTime.Now}\t  ----- {message}\r\n";
				File.AppendAllText(Constants.BDLC_PATH_LOG, message);
			}
			catch (Exception)
			{
				// nop
			}
		}
	}
}
