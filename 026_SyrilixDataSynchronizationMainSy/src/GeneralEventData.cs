/*
 * Captures the license order number, product edition, a registration code and the version string
 * once, as the shared fields that SynchronizationTracker merges into its events.
 */
using System;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem
{
	public class GeneralEventData
	{
		public string OrderNumber
		{
			get;
			private set;
		}

		public string RegistrationCode
		{
			get;
			private set;
		}

		public string CCVersion
		{
			get;
			private set;
		}

		public string License
		{
			get;
			private set;
		}

		public GeneralEventData(ILicense license, string registrationCode, Version version)
		{
			OrderNumber = license.OrderNumber;
			RegistrationCode = registrationCode;
			// Version.ToString gives only the components that were set, so a version of 1.2.3
			// becomes "1.2.3".
			CCVersion = version.ToString();
			License = license.ProductEdition;
		}
	}
}
