using System;
using System.Security.Principal;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.UI.Administration.Lists.Security
{
	public static class ElevatedSite
	{
		/// <summary>
		/// Gets an elevated SPSite object
		/// </summary>
		/// <remarks>This has been added to allow sites to be accessed using the 
		/// SYSTEM user, but with the desired site's user credentials.
		/// </remarks>
		/// <param name="site">The site</param>
		/// <returns>An elevated version of the given site</returns>
		public static SPSite GetElevatedSite(SPSite site)
		{
		    SPUserToken userToken = GetSystemToken(site);

			// Open the site with the new token
			return new SPSite(site.ID, userToken);
		}

		public static SPSite GetElevatedSite(Guid id)
		{
			using (SPSite site = new SPSite(id))
			{
				return GetElevatedSite(site);
			}
		}

		public static SPWeb GetElevatedWeb(SPWeb web)
		{
			SPSite site = GetElevatedSite(web.Site);
			return site.OpenWeb(web.ID);
		}

		internal static SPUserToken GetSystemToken(SPSite site)
		{
			bool c = site.CatchAccessDeniedException;
			site.CatchAccessDeniedException = false;
			try
			{
				return site.SystemAccount.UserToken;
			}
			catch (UnauthorizedAccessException)
			{
				// the access denied can only be triggered from here
			}
			finally
			{
				site.CatchAccessDeniedException = c;
			}

			// if we are here an unauthorized exception has occured (context sensitive)
			SPUserToken sysToken = null;
			SPSecurity.RunWithElevatedPrivileges(() =>
			{
				using (SPSite elevatedSite = new SPSite(site.ID))
				{
					sysToken = elevatedSite.SystemAccount.UserToken;
				}
			});
			return sysToken;
		}
	}
}
