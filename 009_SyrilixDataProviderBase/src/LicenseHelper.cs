/*
 * Guards license activation: the calling assembly's public key token, as hex text, must equal a
 * fixed value ignoring case. Otherwise an InvalidOperationException naming that assembly is
 * thrown.
 */
using System;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Data.ProviderBase
{
	internal static class LicenseHelper
	{
		public static void EnsureCallerIsSyrilix()
		{
			// The assembly that called EnsureCallerIsSyrilix, which here is the provider's
			// ApplyLicense.
			Assembly caller = Assembly.GetCallingAssembly();
			if (caller.GetName().GetPublicKeyToken().ToHexString().Equals("5aa2b7e0fd8b40f5",
				StringComparison.InvariantCultureIgnoreCase))
			{
				return;
			}

			throw new InvalidOperationException(string.Format(Syrilix_Data_ProviderBase_Texts.IllegitimateApplyLicenseCallErrorMessage, caller.FullName));
		}
	}
}
