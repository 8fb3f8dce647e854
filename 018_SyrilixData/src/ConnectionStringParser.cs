/*
 * Parses a semicolon-separated key=value connection string into ComponentValue entries, which
 * callers can then read, convert to typed values, add, change, remove and serialize again. Every
 * key is normalized through a static alias table, so spellings such as pwd and Password address
 * the same component, while the spelling found in the input is kept for output. Parse is the only
 * way to get an instance, and it fills the alias table first; every instance method relies on that
 * table through GetUniqueName. Serialization can mask chosen components, and GetSensitiveValues
 * collects credential values in raw and URL-encoded form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Syrilix.Common;

namespace Syrilix.Data
{
  public class ConnectionStringParser
  {
    private const char CONNECTION_STRING_SEPARATOR = ';';
    private const char KEY_VALUE_PAIR_SEPARATOR = '=';
    private const string OBSTRUCATION_STRING = "xxxxxx";
    /// <summary>
    /// Shared by all instances and filled once by CreateAliases; each group's first entry,
    /// lowercased, is the unique name for every alias in that group.
    /// </summary>
    private static IList<IEnumerable<string>> _aliases;
    private readonly IList<ComponentValue> _componentValues;
    /// <summary>
    /// Resolved through the alias table in GetSensitiveValues, so values given under pwd or UserId
    /// count too.
    /// </summary>
    private readonly IEnumerable<string> _sensitiveComponents = new[] { "User", "Office365User", "Password" };
    /// <summary>
    /// Left out by CreateConnectionString when includeInternalParameters is false.
    /// </summary>
    private readonly IEnumerable<string> _internalParameters = new[] { "SqlStatementAdjustments", "TrimWhitespaces" };

    private ConnectionStringParser(IList<ComponentValue> componentValues)
    {
      _componentValues = componentValues;
    }

    public static ConnectionStringParser Parse(string connectionString)
    {
      CreateAliases();

      var result = new List<ComponentValue>();

      // Empty segments from doubled or trailing semicolons are dropped, so "a=1;;b=2;" yields two
      // parts.
      string[] parts = connectionString.Trim().Split(new[] { CONNECTION_STRING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string part in parts)
      {
        string[] keyValuePair = part.Split(new[] { KEY_VALUE_PAIR_SEPARATOR });

        string aliasUsed = keyValuePair[0].Trim();
        string uniqueName = GetUniqueName(aliasUsed);

        string value = string.Empty;
        if (keyValuePair.Length > 1)
        {
          // Only the first '=' separates key from value, so "Password=a=b" keeps the value "a=b";
          // a part without '=' gets an empty value.
          value = part.Substring(part.IndexOf(KEY_VALUE_PAIR_SEPARATOR) + 1).Trim();
        }

        // Duplicates are detected after alias resolution, so "pwd=1;Password=2" fails even though
        // the keys differ.
        if (result.Any(x => x.UniqueName == uniqueName))
        {
          throw ErrorHandling.CreateException<InvalidConnectionStringException>(Syrilix_Data_Texts.DuplicateConnectionStringComponentErrorMessage, aliasUsed);
        }

        result.Add(new ComponentValue(uniqueName, aliasUsed, value));
      }

      return new ConnectionStringParser(result);
    }

    private static void CreateAliases()
    {
      // Built only on the first Parse call; later calls reuse the same list.
      if (_aliases != null)
      {
        return;
      }

      var ca = new List<IEnumerable<string>>();

      ca.Add(new[] { "BatchReadItems", "batchreaditems", "batchreadsize", "readbatchsize", "readingbatchsize" });
      ca.Add(new[] { "BatchWriteItems", "batchwriteitems", "batchwritesize", "writebatchsize", "writingbatchsize" });
      ca.Add(new[] { "Collection", "List", "Database", "Initial Catalog", "InitialCatalog", "Library", "Container" });
      ca.Add(new[] { "Folder", "FilterPath", "FolderPath" });
      ca.Add(new[] { "FilenameFilter", "Filter" });
      ca.Add(new[] { "FileGetMode", "FileReadMode", "ReadMode", "DirectoryReadMode" });
      ca.Add(new[] { "FilesToInclude", "AttributeFilter" });
      ca.Add(new[] { "FeedType", "feed format" });
      ca.Add(new[] { "Timeout", "ConnectionTimeout", "Connection Timeout" });
      ca.Add(new[] { "KeepAlive", "KeepRequestAlive" });
      ca.Add(new[] { "WsTrustVersion", "TrustVersion", "WsTrust" });
      ca.Add(new[] { "SecureTokenService", "SecureCookieProvider" });
      ca.Add(new[] { "Password", "pass", "pwd", "AccountKey" });
      ca.Add(new[] { "User", "UserId", "User Id", "Username", "AccountName" });
      ca.Add(new[] { "Office365User", "OnlineUserId", "Online User Id", "OnlineUser" });
      ca.Add(new[] { "IncludeFolders", "IncludeDirectories" });
      ca.Add(new[] { "Url", "DataSource", "Data source", "Web", "Host", "Server", "Address", "Directory" });
      ca.Add(new[] { "Authentication", "Auth" });
      ca.Add(new[] { "EndpointSuffix" });
      ca.Add(new[] { "DefaultEndpointsProtocol" });
      ca.Add(new[] { "SqlStatementAdjustments" });
      ca.Add(new[] { "TrimWhitespaces" });
      ca.Add(new[] { "View", "ViewName" });

      _aliases = ca;
    }

    public string CreateConnectionString(params string[] sensitiveComponents)
    {
      return CreateConnectionString(true, sensitiveComponents);
    }

    /// <summary>
    /// Masks components whose names resolve to any of sensitiveComponents and writes each entry as
    /// alias=value; in stored order. For User=bob;Server=x with sensitive "UserId", the result is
    /// "User=xxxxxx;Server=x;".
    /// </summary>
    public string CreateConnectionString(bool includeInternalParameters, params string[] sensitiveComponents)
    {
      string[] sensitiveUniqueNames = sensitiveComponents.Select(GetUniqueName).ToArray();
      string[] internalParametersUniqueNames = _internalParameters.Select(GetUniqueName).ToArray();

      var sb = new StringBuilder();

      foreach (ComponentValue componentValue in _componentValues)
      {
        string value = componentValue.Value;
        if (sensitiveUniqueNames.Contains(componentValue.UniqueName))
        {
          value = OBSTRUCATION_STRING;
        }

        if (includeInternalParameters || !internalParametersUniqueNames.Contains(componentValue.UniqueName))
        {
          sb.AppendFormat("{0}={1};", componentValue.AliasUsed, value);
        }
      }

      return sb.ToString();
    }

    public string this[string name]
    {
      get { return GetValue(name); }
      // Setting updates an existing component or adds a new one under the given name, so only the
      // getter throws for an unknown name.
      set
      {
        if (HasValue(name))
        {
          SetValue(name, value);
        }
        else
        {
          AddValue(name, value);
        }
      }
    }

    /// <summary>
    /// Keyed by unique name with case-insensitive lookup; stored unique names are already distinct.
    /// </summary>
    public IDictionary<string, string> AsDictionary()
    {
      return _componentValues.ToDictionary(x => x.UniqueName, x => x.Value, StringComparer.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// The component must already exist; null is stored as an empty string, and any other value
    /// through ToString.
    /// </summary>
    public void SetValue<T>(string name, T value)
    {
      string uniqueName = GetUniqueName(name);
      ComponentValue componentValue = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
      if (componentValue == null)
      {
        throw CreateUnknownComponentException(name);
      }

      string newValue = string.Empty;
      if (value != null)
      {
        newValue = value.ToString();
      }

      componentValue.Value = newValue;
    }

    public void RemoveValue(string name)
    {
      string uniqueName = GetUniqueName(name);
      ComponentValue componentValue = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
      if (componentValue == null)
      {
        throw CreateUnknownComponentException(name);
      }

      _componentValues.Remove(componentValue);
    }

    public void AddValueIfNotExists<T>(string name, T value)
    {
      if (HasValue(name))
      {
        return;
      }

      AddValue(name, value);
    }

    /// <summary>
    /// The passed name is kept as the alias used for output; a name whose unique name is already
    /// present throws instead of overwriting.
    /// </summary>
    public void AddValue<T>(string name, T value)
    {
      string uniqueName = GetUniqueName(name);
      ComponentValue componentValue = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
      if (componentValue != null)
      {
        throw ErrorHandling.CreateException("Could not add connection-string component '{0}': A component '{1}' already exists!", name, uniqueName);
      }

      string content = string.Empty;
      if (value != null)
      {
        content = value.ToString();
      }

      _componentValues.Add(new ComponentValue(uniqueName, name, content));
    }

    public string GetValue(string name)
    {
      string uniqueName = GetUniqueName(name);
      ComponentValue componentValue = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
      if (componentValue == null)
      {
        throw CreateUnknownComponentException(name);
      }

      return componentValue.Value;
    }

    /// <summary>
    /// Missing and empty components both yield default(T), e.g. 0 for int.
    /// </summary>
    public T GetValue<T>(string name)
    {
      return GetValue(name, default(T));
    }

    public bool HasValue(string component)
    {
      string uniqueName = GetUniqueName(component);

      return _componentValues.Any(x => x.UniqueName == uniqueName);
    }

    public bool TryGetAliasUsed(string component, out string alias)
    {
      string uniqueName = GetUniqueName(component);
      ComponentValue componentValue = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);

      if (componentValue == null)
      {
        alias = string.Empty;
        return false;
      }

      alias = componentValue.AliasUsed;
      return true;
    }

    /// <summary>
    /// An empty or missing value returns defaultValue without conversion; a value ExtendedConvert
    /// cannot convert is rethrown with the value and component name in the message.
    /// </summary>
    public T GetValue<T>(string name, T defaultValue)
    {
      string value = GetValue(name, string.Empty);

      if (string.IsNullOrEmpty(value))
      {
        return defaultValue;
      }

      try
      {
        return ExtendedConvert.Convert<T>(value);
      }
      catch (ConversionException ex)
      {
        throw ErrorHandling.CreateException(ex, Syrilix_Data_Texts.InvalidValueErrorMessage, value, name);
      }
    }

    /// <summary>
    /// Unlike the typed overload, an existing empty value is returned as empty rather than replaced
    /// by defaultValue.
    /// </summary>
    public string GetValue(string name, string defaultValue)
    {
      string uniqueName = GetUniqueName(name);
      ComponentValue componentValue = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
      return componentValue == null ? defaultValue : componentValue.Value;
    }

    /// <summary>
    /// Matches case-insensitively against each alias group. No match returns the input lowercased;
    /// one match returns the group's first entry lowercased (e.g. "Data source" becomes "url"); a
    /// name found in several groups throws.
    /// </summary>
    private static string GetUniqueName(string aliasUsed)
    {
      IEnumerable<string>[] element = _aliases.Where(x => x.Contains(aliasUsed, StringComparer.InvariantCultureIgnoreCase)).ToArray();
      if (element.Length == 0)
      {
        return aliasUsed.ToLower();
      }

      if (element.Length == 1)
      {
        return element.First().First().ToLower();
      }

      throw new ArgumentException("More than one alias found for '" + aliasUsed + "'.");
    }

    private Exception CreateUnknownComponentException(string name)
    {
      // The message embeds the current components with Password and all its aliases masked.
      return ErrorHandling.CreateException(
        Syrilix_Data_Texts.UnknownConnectionStringComponentErrorMessage,
        name,
        CreateConnectionString("Password"));
    }

    /// <summary>
    /// Each non-empty value is added raw and URL-encoded; Distinct drops the encoded copy when
    /// encoding changes nothing. A value such as "a b" yields both "a b" and "a+b".
    /// </summary>
    public IEnumerable<string> GetSensitiveValues()
    {
      var sensitive = new List<string>();

      foreach (string component in _sensitiveComponents)
      {
        string value = (HasValue(component)) ? GetValue(component) : null;

        if (!string.IsNullOrEmpty(value))
        {
          sensitive.Add(value);
          sensitive.Add(HttpUtility.UrlEncode(value));
        }
      }

      return sensitive.Distinct();
    }
  }
}
