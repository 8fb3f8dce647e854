/*
 * Holds one ODBC driver's entry from the provider configuration: its names, the message used when
 * an operation is unsupported, whether rows are read through a data reader, and whether it
 * supports reading, writing or both.
 */
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Base
{
  internal class OdbcDriverConfiguration
  {
    private readonly IList<ProviderCapability> _capabilities = new List<ProviderCapability>();

    public OdbcDriverConfiguration(string name, string displayName, bool readSupported, bool writeSupported, bool readByDataReader, string notSupportedMessage)
    {
      Name = name;
      DisplayName = displayName;
      NotSupportedErrorMessage = notSupportedMessage;

      // Capabilities are fixed here; IsSupporting reports Read or Write only if the matching flag
      // was true.
      if (readSupported) _capabilities.Add(ProviderCapability.Read);
      if (writeSupported) _capabilities.Add(ProviderCapability.Write);

      UseDataReader = readByDataReader;
    }

    public string NotSupportedErrorMessage { get; private set;  }
    public string Name { get; private set; }

    public string DisplayName { get; private set; }
    public bool UseDataReader { get; private set; }

    public bool IsSupporting(ProviderCapability capability)
    {
      return _capabilities.Contains(capability);
    }
  }
}
