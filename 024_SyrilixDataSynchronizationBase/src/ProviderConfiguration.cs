/*
 * Loads provider settings from embedded resources and answers lookups by provider invariant name.
 * On first lookup, Initialize parses the embedded ProviderConfiguration.xml under a lock into two
 * dictionaries. One holds ADO.NET provider settings, where each attribute missing on a node falls
 * back to the ".default" node, with tags merged in from the embedded ProviderTagsInfo.json. The
 * other holds ODBC driver capabilities. Names with no entry fall back to the ".default" entry of
 * either dictionary, so the XML must define one in each section. The fixed name lists answer
 * file-only, enterprise and related questions without loading anything.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Base
{
  /// <summary>
  ///   Represents the configuration of all installed database providers.
  /// </summary>
  public static class ProviderConfiguration
  {
    /// <summary>
    /// Names of providers that work only on files; IsFileOnly checks membership by exact,
    /// case-sensitive name.
    /// </summary>
    private static readonly IEnumerable<string> FileOnlyProviders = new[]
                                                                   {
                                                                     "Syrilix.FileSystem.Provider",
                                                                     "Syrilix.Ftp.Provider", 
                                                                     "Syrilix.Dropbox.Provider",
                                                                     "Syrilix.GoogleDrive.Provider",
                                                                     "Syrilix.AzureBlobStorage.Provider",
                                                                     "Syrilix.Box.Provider",
                                                                     "Syrilix.SharePoint.FastFileUpload.Provider"
                                                                   };

    /// <summary>
    /// Names that IsEnterpriseOnly treats as enterprise-only under any license.
    /// </summary>
    private static readonly List<string> Layer2EnterpriseProviders = new List<string>()
                                                                   {
                                                                     "Syrilix.Ftp.Provider",
                                                                     "Syrilix.Dropbox.Provider",
                                                                     "Syrilix.GoogleDrive.Provider",
                                                                     "Syrilix.AzureBlobStorage.Provider",
                                                                     "Syrilix.Box.Provider"
                                                                   };

    /// <summary>
    /// Names for which IsWorkingWithVida returns true; the match is exact and case-sensitive.
    /// </summary>
    private static readonly List<string> Layer2VidaProviders = new List<string>()
                                                                   {
                                                                     "Syrilix.FileSystem.Provider",
                                                                     "Syrilix.SharePoint.Provider",
                                                                     "Syrilix.Ftp.Provider",
                                                                     "Syrilix.Dropbox.Provider",
                                                                     "Syrilix.GoogleDrive.Provider",
                                                                     "Syrilix.AzureBlobStorage.Provider",
                                                                     "Syrilix.Box.Provider"
                                                                   };

    /// <summary>
    /// Names that count as enterprise-only just when the license edition is "List and Table".
    /// </summary>
    private static readonly List<string> Layer2EnterpriseProvidersForTableAndListEdition = new List<string>()
                                                                   {
                                                                     "Syrilix.FileSystem.Provider",
                                                                     "Syrilix.SharePoint.FastFileUpload.Provider"
                                                                   };

    private static readonly object _lock = new object();

    private static readonly IDictionary<string, OdbcDriverConfiguration> _odbcDrivers =
      new Dictionary<string, OdbcDriverConfiguration>();

    private static readonly IDictionary<string, AdoProviderConfiguration> _adoProviders =
      new Dictionary<string, AdoProviderConfiguration>();

    /// <summary>
    /// Set only after both XML sections have been read, so a missing root element leaves it false
    /// and later calls parse the resources again.
    /// </summary>
    private static bool _isInitialized;

    private static void Initialize()
    {
      // Every call takes the lock before checking the flag, so concurrent first callers wait until
      // one of them has finished loading.
      lock (_lock)
      {
        if (_isInitialized) return;

        var assembly = Assembly.GetExecutingAssembly();

        var configurationData = assembly.ReadEmbeddedStringResource(@"ProviderConfiguration.xml");
        var providerTags = JsonConvert.DeserializeObject<IEnumerable<ProviderTags>>(assembly.ReadEmbeddedStringResource(@"ProviderTagsInfo.json"));

        var tree = XDocument.Parse(configurationData);

        var rootNode = tree.Root;
        if (rootNode == null) return;

        // ODBC drivers are read before ADO providers; each reader empties its own dictionary and
        // rethrows if any element fails.
        ReadOdbcDrivers(rootNode);
        ReadProviderMetadata(rootNode, providerTags);

        _isInitialized = true;
      }
    }

    private static void ReadProviderMetadata(XContainer rootNode, IEnumerable<ProviderTags> tags)
    {
      try
      {
        var providerNode = rootNode.Element(@"AdoProviders");
        if (providerNode == null) return;

        var providersAsEnumerable = providerNode.Elements(@"AdoProvider");
        // The element sequence is copied to a list once because it is enumerated twice: to find
        // the default node and in the loop.
        var providers = providersAsEnumerable as IList<XElement> ?? providersAsEnumerable.ToList();

        var defaultProviderNode = providers.FirstOrDefault(x =>
        {
          var invariantName = x.Attribute(@"InvariantName");
          return invariantName != null && invariantName.Value.Equals(@".default");
        });

        // Built-in fallback when no ".default" node exists: HasSelectStatement true, every other
        // flag false, empty links, no connection-string validation and no extended metadata.
        var defaultConfiguration = new AdoProviderConfiguration(
          string.Empty, false, true, false, false,
          false, false, false, string.Empty, string.Empty,
          ConnectionStringValidation.None, new string[0]);

        // A ".default" node overrides these built-in values; every node, including that one, then
        // inherits unset attributes from the result.
        if (defaultProviderNode != null) defaultConfiguration = CreateConfiguration(defaultProviderNode, defaultConfiguration);

        foreach (var element in providers)
        {
          var providerConfig = CreateConfiguration(element, defaultConfiguration);
          // Tags are matched by exact invariant name, first match wins; a provider with no JSON
          // entry keeps an empty array rather than null.
          providerConfig.Tags = new string[0];

          var providerTags = tags.FirstOrDefault(x => x.InvariantName == providerConfig.InvariantName);
          if (providerTags != null)
          {
            providerConfig.Tags = providerTags.Tags;
          }

          // The default entry never counts as explicitly documented, even when it carries a
          // HelpLink.
          if (providerConfig.InvariantName == ".default")
            providerConfig.IsExplicitlyDocumented = false;

          // A repeated InvariantName makes Add throw, which the catch turns into an emptied
          // dictionary and a rethrow.
          _adoProviders.Add(providerConfig.InvariantName, providerConfig);
        }
      }
      catch (Exception)
      {
        _adoProviders.Clear();
        throw;
      }
    }

    /// <summary>
    /// Builds one provider's settings: each attribute present on the node replaces the matching
    /// value of defaultConfiguration, and absent ones inherit it.
    /// </summary>
    private static AdoProviderConfiguration CreateConfiguration(XElement providerNode, AdoProviderConfiguration defaultConfiguration)
    {
      var attrInvariantName = providerNode.Attribute(@"InvariantName");
      // A node without InvariantName cannot be keyed, so the whole load fails.
      if (attrInvariantName == null)
        throw new ConfigurationErrorsException("The ProviderConfiguration.xml is invalid: There is an AdoProvider-Node without an invariant name! ");

      var invariantName = attrInvariantName.Value;

      var hasSelect = providerNode.Attribute(@"HasSelectStatement");
      var warnIfNotInstalled = providerNode.Attribute(@"WarnIfNotInstalled");
      var logsRowErrors = providerNode.Attribute(@"LogsRowErrors");
      var supportsKeepBoth = providerNode.Attribute(@"SupportsKeepBoth");
      var isWriteOnlyEntity = providerNode.Attribute(@"IsWriteOnlyEntity");
      var isWriteOnlyRowEntity = providerNode.Attribute(@"IsWriteOnlyRowEntity");
      var extendedMetadata = providerNode.Attribute(@"ExtendedMetadata");
      var helpLink = providerNode.Attribute(@"HelpLink");
      var faqLink = providerNode.Attribute(@"FaqLink");
      var connectionStringValidation = providerNode.Attribute(@"ConnectionStringValidation");

      var attrHasSelect = hasSelect != null ? ReadBoolean(hasSelect) : defaultConfiguration.HasSelectStatement;
      var attrShowsWarning = warnIfNotInstalled != null ? ReadBoolean(warnIfNotInstalled) : defaultConfiguration.WarnIfNotInstalled;
      var attrSupportsKeepBoth = supportsKeepBoth != null ? ReadBoolean(supportsKeepBoth) : defaultConfiguration.SupportsKeepBoth;
      var attrLogsRowErrors = logsRowErrors != null ? ReadBoolean(logsRowErrors) : defaultConfiguration.LogsRowErrors;
      var attrIsWriteOnlyEntity = isWriteOnlyEntity != null ? ReadBoolean(isWriteOnlyEntity) : defaultConfiguration.IsWriteOnlyEntity;
      var attrIsWriteOnlyRowEntity = isWriteOnlyRowEntity != null ? ReadBoolean(isWriteOnlyRowEntity) : defaultConfiguration.IsWriteOnlyRowEntity;
      var attrExtendedMetadata = extendedMetadata != null ? ReadList(extendedMetadata) : defaultConfiguration.ExtendedMetadata;
      var attrHelpLink = defaultConfiguration.HelpLink;
      var isExplicitlyDocumented = false;
      var attrConnectionStringValidation = defaultConfiguration.ConnectionStringValidation;
      
      // A missing or empty ConnectionStringValidation keeps the inherited value; otherwise the
      // text goes to Enum.Parse, which throws for text it cannot parse.
      if (connectionStringValidation != null && !string.IsNullOrEmpty(connectionStringValidation.Value)) attrConnectionStringValidation = (ConnectionStringValidation)Enum.Parse(typeof(ConnectionStringValidation), connectionStringValidation.Value);

      // Only a non-empty HelpLink on the node itself marks the provider as explicitly documented;
      // an inherited help link is kept but leaves the flag false.
      if (helpLink != null && !string.IsNullOrEmpty(helpLink.Value))
      {
        isExplicitlyDocumented = true;
        attrHelpLink = helpLink.Value;
      }

      // Unlike HelpLink, a FaqLink attribute overrides the default even when its value is empty.
      var attrFaqLink = faqLink != null ? faqLink.Value : defaultConfiguration.FaqLink; 
      return new AdoProviderConfiguration(
        invariantName, attrShowsWarning, attrHasSelect, attrLogsRowErrors,
        attrSupportsKeepBoth, isExplicitlyDocumented, attrIsWriteOnlyEntity, attrIsWriteOnlyRowEntity, attrFaqLink, attrHelpLink, attrConnectionStringValidation, attrExtendedMetadata);
    }

    private static IEnumerable<string> ReadList(XAttribute attribute)
    {
      // Splits on commas without trimming, e.g. "a, b" yields "a" and " b".
      return attribute.Value.Split(',');
    }

    private static bool ReadBoolean(XAttribute attribute)
    {
      // Only "true" in any letter case gives true; "yes", "1" or anything else gives false.
      return attribute.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
    }

    private static void ReadOdbcDrivers(XContainer rootNode)
    {
      try
      {
        var driverNode = rootNode.Element("OdbcDrivers");
        if (driverNode == null) return;

        foreach (var element in driverNode.Elements("OdbcDriver"))
        {
          var canRead = element.Attribute("Read");
          var canWrite = element.Attribute("Write");
          var notSupportedMessageKey = element.Attribute("NotSupportedMessageKey");

          // Read and Write are supported unless the attribute says NotSupported.
          // Read="ThroughDataReader" gives read and data-reader both true, Read="NotSupported"
          // gives both false, and no Read attribute gives read true, data-reader false.
          var read = canRead == null || !canRead.Value.Equals("NotSupported", StringComparison.InvariantCultureIgnoreCase);
          var write = canWrite == null || !canWrite.Value.Equals("NotSupported", StringComparison.InvariantCultureIgnoreCase);
          var readByDataReader = canRead != null && canRead.Value.Equals("ThroughDataReader", StringComparison.InvariantCultureIgnoreCase);
          var notSupportedMessage = string.Empty;
          if (notSupportedMessageKey != null)
          {
            // The message comes from the en-US resources whatever the current UI culture;
            // ResourceManager.GetString returns null for an unknown key.
            notSupportedMessage = Messages.ResourceManager.GetString(notSupportedMessageKey.Value, new global::System.Globalization.CultureInfo("en-US"));
          }
          // Name and DisplayName are required: without one, the null attribute makes this throw
          // and the catch empties the driver table.
          var name = element.Attribute("Name").Value;

          var driver = new OdbcDriverConfiguration(
            name, element.Attribute("DisplayName").Value, read,
            write, readByDataReader, notSupportedMessage);

          _odbcDrivers.Add(name, driver);
        }
      }
      catch (Exception)
      {
        _odbcDrivers.Clear();
        throw;
      }
    }

    /// <summary>
    /// Each accessor below returns one field of the provider's settings, using the ".default" entry
    /// for unknown names.
    /// </summary>
    public static string GetHelpLink(string invariantName)
    {
      return GetConfiguration(invariantName).HelpLink;
    }

    public static ConnectionStringValidation GetConnectionStringValidation(string invariantName)
    {
      return GetConfiguration(invariantName).ConnectionStringValidation;
    }

    public static string GetFaqLink(string invariantName)
    {
      return GetConfiguration(invariantName).FaqLink;
    }

    public static bool HasSelectStatement(string invariantName)
    {
      return GetConfiguration(invariantName).HasSelectStatement;
    }

    public static bool SupportsKeepBoth(string invariantName)
    {
      return GetConfiguration(invariantName).SupportsKeepBoth;
    }

    public static bool IsWriteOnlyEntity(string invariantName)
    {
      return GetConfiguration(invariantName).IsWriteOnlyEntity;
    }

    public static bool IsWriteOnlyRowEntity(string invariantName)
    {
        return GetConfiguration(invariantName).IsWriteOnlyRowEntity;
    }

    internal static bool LogsRowErrors(string invariantName)
    {
      return GetConfiguration(invariantName).LogsRowErrors;
    }

    private static AdoProviderConfiguration GetConfiguration(string invariantName)
    {
      // Loads on first use; a name with no entry, compared as a case-sensitive dictionary key,
      // gets the ".default" entry's settings.
      Initialize();

      if (!_adoProviders.ContainsKey(invariantName)) return _adoProviders[@".default"];

      return _adoProviders[invariantName];
    }

    internal static void Validate(DbConnection connection, ProviderCapability capability)
    {
      // Throws OdbcDriverNotSupportedException with the driver's display name and configured
      // reason when the driver lacks the requested capability.
      var driver = GetDriver(connection);

      if (driver.IsSupporting(capability)) return;

      throw new OdbcDriverNotSupportedException(
        string.Format(Messages.UnsupportedOdbcDriver, driver.DisplayName, driver.NotSupportedErrorMessage));
    }

    private static OdbcDriverConfiguration GetDriver(DbConnection connection)
    {
      Initialize();

      // Connections that are not ODBC, and ODBC drivers with no entry, use the ".default" driver
      // settings.
      var odbcConnection = connection as global::System.Data.Odbc.OdbcConnection;
      if (odbcConnection == null) return _odbcDrivers[@".default"];

      var name = odbcConnection.Driver;
      if (!_odbcDrivers.ContainsKey(name)) return _odbcDrivers[@".default"];

      return _odbcDrivers[name];
    }

    internal static bool UseDataReader(DbCommand command)
    {
      // Looks up the driver of the command's connection; TableFillerFactory uses this to choose a
      // data-reader or adapter-based filler.
      return GetDriver(command.Connection).UseDataReader;
    }

    /// <summary>
    /// Checks if the provider with the given invariant name is installed on this machine or not.
    /// </summary>
    /// <param name="invariantName">The invariant name of the provider to check.</param>
    /// <returns><c>true</c> if the provider is installed on this machine; <c>false</c> if not.</returns>
    public static bool IsInstalled(string invariantName)
    {
      // Builds a DataTable.Select filter over the registered factory classes, doubling single
      // quotes so O'Name becomes 'O''Name'; a null name is treated as empty.
      var supportedDatasource = String.Format("InvariantName = '{0}'", (invariantName ?? string.Empty).Replace("'", "''"));
      return DbProviderFactories.GetFactoryClasses().Select(supportedDatasource).Length > 0;
    }

    /// <summary>
    /// Checks if the given invariant name is known by the project's configuration.
    /// </summary>
    public static bool IsExplicitlyDocumented(string invariantName)
    {
      return GetConfiguration(invariantName).IsExplicitlyDocumented;
    }

    public static void WarnForNotInstalledProviders()
    {
      // Reads the provider dictionary without calling Initialize, so it warns only after an
      // earlier lookup has filled it; each provider marked WarnIfNotInstalled but not registered
      // on the machine is logged.
      foreach (var providerConfiguration in _adoProviders.Values.Where(x => x.WarnIfNotInstalled && !IsInstalled(x.InvariantName)))
      {
        Logger.Write(LoggingLevel.Warning, "The provider '{0}' is not installed!",
          providerConfiguration.InvariantName);
      }
    }

    public static IEnumerable<string> GetExtendedMetadata(string invariantName)
    {
      return GetConfiguration(invariantName).ExtendedMetadata;
    }
    
    public static bool IsWorkingWithVida(string invariantName)
    {
      return Layer2VidaProviders.Contains(invariantName);
    }

    public static bool IsFileOnly(string invariantName, string url)
    {
      // One provider name counts as file-only when the URL does not contain "/Lists/" in any
      // letter case; the fixed list is checked by exact name.
      bool isSpFile = invariantName == "Syrilix.SharePoint.Provider" &&
                      !url.ContainsCaseInsensitive(@"/Lists/");
      return FileOnlyProviders.Contains(invariantName) || isSpFile;
    }

    public static bool IsEnterpriseOnly(string invariantName, ILicense license)
    {
      // True for a name in the enterprise list, a name starting with the integrated provider
      // namespace ignoring case, or a name in the table-and-list set while the license edition
      // equals "List and Table" ignoring case; the license is read only in that last case.
      return Layer2EnterpriseProviders.Contains(invariantName)
        || invariantName.StartsWith(Common.Constants.IntegratedCDataProviderNamespace, StringComparison.CurrentCultureIgnoreCase)
        || (Layer2EnterpriseProvidersForTableAndListEdition.Contains(invariantName) && license.ProductEdition.EqualsIgnoreCase(@"List and Table"));
    }

    public static string[] GetTags(string invariantName)
    {
      // Returns the tags merged from the JSON resource, or an empty array when none were listed.
      return GetConfiguration(invariantName).Tags;
    }
  }
}
