using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
  /// <summary>
  ///   Represents the repository for all installed providers.
  /// </summary>
  public static class ProviderRepository
  {
    /// <summary>
    /// Tries to find the database provider with the given invariant name on the current machine.
    /// </summary>
    /// <param name="invariantName">The invariant name of the requested provider.</param>
    /// <param name="license">The license to execute the operation if required.</param>
    /// <returns>The database provider with the given invariant name; null if the requested provider is not installed.</returns>
    public static IProviderDefinition Get(string invariantName, ILicense license)
    {
      // The name match ignores case. It returns null when no installed provider matches.
      return Get(license).FirstOrDefault(x => x.InvariantName.EqualsIgnoreCase(invariantName));
    }

    /// <summary>
    ///   Gets the providers, which are installed on the current machine.
    /// </summary>
    /// <param name="license">The license to execute the operation if required.</param>
    /// <returns>All ADO.NET data providers, which were installed on the current machine.</returns>
    public static IEnumerable<IProviderDefinition> Get(ILicense license)
    {
      // The list is built eagerly so the factory table can be disposed before the caller
      // enumerates.
      var providerDefinitions = new List<IProviderDefinition>();
      using (var table = DbProviderFactories.GetFactoryClasses())
        foreach (DataRow item in table.Rows)
        {
          // Column 1 of the factory table is used as the description and column 2 as the invariant
          // name.
          var shortDisplayName = GetShortDisplayName(item[1].ToString());

          var providerDefinition = CreateProviderDefinition(item[2].ToString(), shortDisplayName, license);

          providerDefinitions.Add(providerDefinition);
        }

      return providerDefinitions;
    }

    private static string GetShortDisplayName(string providerDescription)
    {
      // Shortening is off unless the CloudConnector setting enables it.
      var useShortening = ConfigurationUtility.GetConfigurationSetting("CloudConnector", "ProvidernameShorteningActive", false);
      var shortener = new ProviderNameFormatter(new ProviderNameFormatterFactory(useShortening));
      return shortener.Format(providerDescription);
    }

    private static ProviderDefinition CreateProviderDefinition(
      string providerInvariantName, string providerDescription, ILicense license)
    {
      return new ProviderDefinition(
        providerInvariantName,
        providerDescription,
        ProviderConfiguration.HasSelectStatement(providerInvariantName),
        ProviderConfiguration.IsWriteOnlyEntity(providerInvariantName),
        ProviderConfiguration.IsEnterpriseOnly(providerInvariantName, license),
        ProviderConfiguration.SupportsKeepBoth(providerInvariantName),
        ProviderConfiguration.IsExplicitlyDocumented(providerInvariantName),
        ProviderConfiguration.GetFaqLink(providerInvariantName),
        ProviderConfiguration.GetHelpLink(providerInvariantName),
        ProviderConfiguration.GetConnectionStringValidation(providerInvariantName),
        ProviderConfiguration.GetExtendedMetadata(providerInvariantName),
        ProviderConfiguration.GetTags(providerInvariantName)
      );
    }
  }
}
