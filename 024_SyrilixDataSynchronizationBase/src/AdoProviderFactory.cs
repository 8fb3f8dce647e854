using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
	/// <summary>An implementation of <see cref="IAdoProviderFactory"/> that loads and provides ADO providers.</summary>
	internal class AdoProviderFactory : IAdoProviderFactory
	{
        /// <summary>Contains the currently valid license object.</summary>
		private readonly ILicense _license;

        /// <summary>The index of the column that contains the name of the provider.</summary>
        private const int NAME_COLUMN_INDEX = 2;
        /// <summary>The index of the column that contains the type of the provider.</summary>
        private const int TYPE_COLUMN_INDEX = 3;

        /// <summary>Initializes this instance for the passed <paramref name="license"/>.</summary>
        /// <param name="license">Contains the valid license object.</param>
        public AdoProviderFactory(ILicense license)
		{
			_license = license;
		}

		/// <summary>Returns the ADO provider associated with the passed invariant name.</summary>
		/// <param name="invariantName">The invariant name for an ADO provider, as registered in the configuration settings.</param>
		/// <returns>The ADO provider for the specified data provider.</returns>
		public DbProviderFactory GetProvider(string invariantName)
		{
		    ErrorHandling.CheckForNull("invariantName", invariantName);
		    if (string.IsNullOrEmpty(invariantName))
		    {
		        throw new ArgumentOutOfRangeException("invariantName");
		    }
			try
			{
				Logger.Write(LoggingLevel.Verbose, "Retrieving ADO-provider '{0}'.", invariantName);
				var result = DbProviderFactories.GetFactory(invariantName);
				Logger.Write(LoggingLevel.Verbose, "ADO-provider '{0}' successfully retrieved as '{1}'.", invariantName, result.GetType());
				(result as Syrilix.License.Interfaces.ILicensable)?.ApplyLicense(string.Empty);
                (result as ILayer2Provider)?.SetLicense(_license);
				return result;
			}
			catch (Exception e)
			{
				throw HandleProviderException(invariantName, e);
			}
		}

		/// <summary>
		/// Writes detailed information about the machine and (if available) application configuration files
		/// and about the available providers to a new exception and returns it.
		/// </summary>
		/// <param name="invariantName">The invariant name for an ADO provider, as registered in the configuration settings.</param>
		/// <param name="ex">The originally thrown exception.</param>
		/// <returns>A new exception containing more detailed information for the end-user.</returns>
		private static Exception HandleProviderException(string invariantName, Exception ex)
		{
			var machinePath = ConfigurationManager.OpenMachineConfiguration().FilePath;
			var appPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
			var availableProviders = string.Join(",", GetAvailableProviders());
			if (!availableProviders.Contains(invariantName))
			{
				// We assume that the corresponding assembly for the provider is NOT available,
				//  otherwise our users should have added the corresponding configuration entries itself ...
				return new InvalidProviderException(
					"The provider '" + invariantName + "' could not be created: " + ex.Message +
					" Please make sure that this Provider has been registered properly with the invariant name '" + invariantName +
					"' in the machine-configuration file '" + machinePath +
					"' or in the application-configuration file '" + appPath +
					"'. Providers that are currently available: " + availableProviders + ".",
					ex);
			}
			
			// That means the provider has been registered, but it could not be created; maybe the corresponding
			//  assembly is either NOT available (or readable) or not correctly installed on this machine ...
			try
			{
				CreateProviderClass(invariantName);
			}
			catch (Exception innerEx)
			{
				return new InvalidProviderException("The provider '" + invariantName + "' is registered but creation of the provider-instance failed with the following error: " + innerEx.Message);
			}
			return new InvalidProviderException("The provider '" + invariantName + "' is registered but creation of the provider-instance failed!", ex);
		}

		
		/// <summary>Returns all providers that are currently available on this machine.</summary>
		/// <returns>Returns a sequence of all available provider-names.</returns>
		private static IEnumerable<string> GetAvailableProviders()
		{
			return DbProviderFactories.GetFactoryClasses().Rows.Cast<DataRow>().Select(currentRow => currentRow[NAME_COLUMN_INDEX].ToString()).ToList();
		}

		/// <summary>
		/// Uses reflection to create an instance of the provider with the passed <paramref name="name"/>.
		/// </summary>
		/// <param name="name">The name of the provider that should be instantiated.</param>
		/// <exception cref="TypeLoadException">This exception is thrown when either the type often not be found or it has not been implemented correctly.
		///  That means that the instance of an ADO provider does not contain a simple <c>static</c> field called <c>Instance</c> that is used to store
		///  the constant singleton object associated with the provider.</exception>
		private static void CreateProviderClass(string name)
		{
			var providerRow = GetProviderRow(name);
			if (providerRow == null)
			{
				return;
			}
			var typeString = providerRow[TYPE_COLUMN_INDEX].ToString();
			Type providerType;
			try
			{
				providerType = Type.GetType(typeString);
			}
			catch (FileLoadException ex)
			{
				string assembly;
				typeString.SplitByFirst(",", out assembly);
				throw new FileLoadException("The specified assembly '" + assembly.Trim() + "' could not be found!", ex);
			}
			if (providerType == null)
			{
				throw new TypeLoadException("The specified provider-type '" + typeString + "' could not be found!");
			}
			var fieldInfo = providerType.GetField("Instance");
			if (fieldInfo == null)
			{
				throw new TypeLoadException("The specified provider-type '" + typeString + "' could be found, but it does not implement a static field 'Instance' which is obligatory for valid ADO-Providers!");
			}
			fieldInfo.GetValue(null); // reads the static field
		}

		/// <summary>Returns the <see cref="DataRow"/> containing the entry for the requested provider.</summary>
		/// <param name="name">The name of the data row that should be returned.</param>
		/// <returns>The <see cref="DataRow"/> containing the name, type, assembly, etc. of the requested provider.</returns>
		private static DataRow GetProviderRow(string name)
		{
			return DbProviderFactories.GetFactoryClasses().Rows.Cast<DataRow>().FirstOrDefault(currentRow => currentRow[NAME_COLUMN_INDEX].ToString() == name);
		}
	}
}
