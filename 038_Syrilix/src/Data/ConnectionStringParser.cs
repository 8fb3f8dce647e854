using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Syrilix.Common;

namespace Syrilix.Data
{
	/// <summary>
	/// Utility class that can be used to parse connection-strings while supporting aliases.
	/// <remarks>
	/// Assuming the alias 'User' is registered for the logic name 'user', then all the following connection-strings will be treated as if they
	/// had value-pairs 'user=Mike;password=abc' - even if the connection-string actually reads 'User=Mike' or 'uSer=Mike'. 
	/// <para>
	/// The lookup of alias information is performed in a case-insensitive manner.
	/// </para>
	/// </remarks>
	/// </summary>
	public class ConnectionStringParser
	{
		private const char CONNECTION_STRING_SEPARATOR = ';';
		private const char KEY_VALUE_PAIR_SEPARATOR = '=';
		private const string OBSTRUCATION_STRING = "xxxxxx";
		/// <summary>
		/// Shared by all instances and filled once; each entry lists a canonical name first,
		/// followed by its aliases.
		/// </summary>
		private static IList<IEnumerable<string>> _aliases;
		private readonly IEnumerable<string> _sensitiveComponents = new[] { "User", "Office365User", "Password" };
		private readonly IList<ComponentValue> _componentValues;

		private ConnectionStringParser(IList<ComponentValue> componentValues)
		{
			_componentValues = componentValues;
		}

		/// <summary>
		/// Parses the specified <paramref name="connectionString"/>.
		/// </summary>
		/// <param name="connectionString">The connection-string to parse.</param>
		/// <exception cref="InvalidConnectionStringException"><paramref name="connectionString"/> contains a component more than once.</exception>
		public static ConnectionStringParser Parse(string connectionString)
		{
			// Must run before any GetUniqueName call, which reads _aliases without a null check.
			CreateAliases();

			var componentValues = new List<ComponentValue>();
			// Empty segments are dropped, so "a=1;;b=2;" yields two components.
			var components = connectionString.Split(new[] { CONNECTION_STRING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);

			foreach (var component in components)
			{
				var componentSegments = component.Split(new[] { KEY_VALUE_PAIR_SEPARATOR });
				var aliasUsed = componentSegments[0].Trim();
				var uniqueName = GetUniqueName(aliasUsed);
				var value = string.Empty;

				if (componentSegments.Length > 1)
				{
					// Everything after the first '=' is kept, so values may contain '='
					// themselves; a component without '=' gets an empty value.
					value = component.Substring(component.IndexOf('=') + 1).Trim();
				}

				// Alias resolution happens before the duplicate check, so "User=a;Username=b"
				// counts as the same component twice.
				if (componentValues.Any(x => x.UniqueName == uniqueName))
				{
					throw ErrorHandling.CreateException<InvalidConnectionStringException>(Syrilix_Data_Texts.DuplicateConnectionStringComponentErrorMessage, aliasUsed);
				}
				
				componentValues.Add(new ComponentValue(uniqueName, aliasUsed, value));
			}

			return new ConnectionStringParser(componentValues);
		}

		private static void CreateAliases()
		{
			if (_aliases != null)
			{
				return;
			}

			var aliases = new List<IEnumerable<string>>();
			aliases.Add(new[] { "BatchReadItems", "batchreaditems", "batchreadsize", "readbatchsize", "readingbatchsize" });
			aliases.Add(new[] { "BatchWriteItems", "batchwriteitems", "batchwritesize", "writebatchsize", "writingbatchsize" });
			aliases.Add(new[] { "Collection", "List", "Database", "Initial Catalog", "InitialCatalog", "Library" });
			aliases.Add(new[] { "Folder", "FilterPath", "FolderPath" });
			aliases.Add(new[] { "FilenameFilter", "Filter"});
			aliases.Add(new[] { "FileGetMode" ,"FileReadMode", "ReadMode", "DirectoryReadMode", });
			aliases.Add(new[] { "FilesToInclude", "AttributeFilter"});
			aliases.Add(new[] { "FeedType", "feed format"});
			aliases.Add(new[] { "Timeout", "ConnectionTimeout"});
			aliases.Add(new[] { "KeepAlive", "KeepRequestAlive" });
			aliases.Add(new[] { "WsTrustVersion", "TrustVersion", "WsTrust" });
			aliases.Add(new[] { "SecureTokenService", "SecureCookieProvider" });
			aliases.Add(new[] { "Password", "pass", "pwd" });
			aliases.Add(new[] { "User", "UserId", "User Id", "Username" });
			aliases.Add(new[] { "Office365User", "OnlineUserId", "Online User Id", "OnlineUser" });
			aliases.Add(new[] { "IncludeFolders", "IncludeDirectories" });
			aliases.Add(new[] { "Url", "DataSource", "Data source", "Web", "Host", "Server", "Address" });
			aliases.Add(new[] { "Authentication", "Auth" });		
			_aliases = aliases;
		}

		/// <summary>
		/// Creates a connection-string from the configured value pairs.
		/// </summary>
		/// <param name="sensitiveComponents">The sensitive components to obstruct even if they possess values. E.g. keywords such as the password.</param>
		/// <returns>A connection-string.</returns>
		public string CreateConnectionString(params string[] sensitiveComponents)
		{
			// Names to mask are resolved through aliases, so passing "pwd" also masks a component
			// written as "Password".
			var obstructedComponentNames = sensitiveComponents.Select(GetUniqueName).ToArray();
			var output = new StringBuilder();

			foreach (var componentValue in _componentValues)
			{
				var value = componentValue.Value;
				if (obstructedComponentNames.Contains(componentValue.UniqueName))
				{
					value = OBSTRUCATION_STRING;
				}

				// The alias originally written is echoed back, keeping the caller's spelling;
				// every entry ends with ';'.
				output.AppendFormat("{0}={1};", componentValue.AliasUsed, value);
			}

			return output.ToString();
		}

		/// <summary>
		/// Gets or sets the value for the specified component.
		/// </summary>
		/// <param name="name">The name of the component.</param>
		/// <returns>The value of the named component.</returns>
		/// <exception cref="DataException">The connection-string in use contains no such component.</exception>
		public string this[string name]
		{
			get { return GetValue(name); }
			// Assigning through the indexer adds a missing component instead of throwing, unlike
			// SetValue.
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

		public IDictionary<string, string> AsDictionary()
		{
			// Throws if two components share a UniqueName under the case-insensitive comparer,
			// which Parse normally prevents.
			return _componentValues.ToDictionary(x => x.UniqueName, x => x.Value, StringComparer.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Sets the value for the specified component.
		/// </summary>
		/// <param name="name">The name of the component.</param>
		/// <param name="value">The value of the component.</param>
		/// <exception cref="DataException">The connection-string in use contains no such component.</exception>
		public void SetValue<T>(string name, T value)
		{
			var uniqueName = GetUniqueName(name);
			var component = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
			if (component == null)
			{
				throw CreateUnknownComponentException(name);
			}

			// Null values are stored as empty strings, which GetValue<T> later treats as absent
			// and maps to the default.
			var valueAsString = string.Empty;
			if (value != null)
			{
				valueAsString = value.ToString();
			}

			component.Value = valueAsString;
		}


		public void RemoveValue(string name)
		{
			var uniqueName = GetUniqueName(name);
			var component = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
			if (component == null)
			{
				throw CreateUnknownComponentException(name);
			}

			_componentValues.Remove(component);
		}

		public void AddValue<T>(string name, T value)
		{
			var uniqueName = GetUniqueName(name);
			var component = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);
			if (component != null)
			{
				throw ErrorHandling.CreateException("Could not add connection-string component '{0}': A component '{1}' already exists!", name, uniqueName);
			}

			var valueAsString = string.Empty;
			if (value != null)
			{
				valueAsString = value.ToString();
			}

			_componentValues.Add(new ComponentValue(uniqueName, name, valueAsString));
		}

		/// <summary>
		/// Gets a value from the connection-string.
		/// </summary>
		/// <param name="name">The name of the component.</param>
		/// <returns>The value of the named component.</returns>
		/// <exception cref="DataException">The connection-string in use contains no such component.</exception>
		public string GetValue(string name)
		{
			var uniqueName = GetUniqueName(name);
			var component = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);

			if (component == null)
			{
				throw CreateUnknownComponentException(name);
			}

			return component.Value;
		}

		/// <summary>
		/// Gets a value from the connection-string as another type than the component has originally.
		/// </summary>
		/// <param name="name">The name of the component.</param>
		public T GetValue<T>(string name)
		{
			return GetValue<T>(name, default(T));
		}

		public bool HasValue(string component)
		{
			var uniqueName = GetUniqueName(component);
			return _componentValues.Any(x => x.UniqueName == uniqueName);
		}

		public T GetValue<T>(string name, T defaultValue)
		{
			var value = GetValue(name, string.Empty);

			// An empty value is treated as absent, returning defaultValue instead of attempting a
			// conversion.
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

		public string GetValue(string name, string defaultValue)
		{
			var uniqueName = GetUniqueName(name);
			var component = _componentValues.FirstOrDefault(x => x.UniqueName == uniqueName);

			if (component != null)
			{
				return component.Value;
			}

			return defaultValue;
		}

		/// <summary>
		/// Unknown names are returned lower-cased so they still compare consistently; a name listed
		/// in two alias groups throws ArgumentException.
		/// </summary>
		private static string GetUniqueName(string aliasUsed)
		{
			var matchingAliases = _aliases.Where(x => x.Contains(aliasUsed, StringComparer.InvariantCultureIgnoreCase)).ToArray();
			if (matchingAliases.Length == 0)
			{
				return aliasUsed.ToLower();
			}

			if (matchingAliases.Length == 1)
			{
				return matchingAliases.First().First().ToLower();
			}

			throw new ArgumentException("More than one alias found for '" + aliasUsed + "'.");
		}

		private Exception CreateUnknownComponentException(string name)
		{
			// The password is masked in the connection-string embedded in the error message.
			return ErrorHandling.CreateException(Syrilix_Data_Texts.UnknownConnectionStringComponentErrorMessage, name, CreateConnectionString("Password"));
		}

		public IEnumerable<string> GetSensitiveValues()
		{
			var values = new List<string>();
			foreach (var component in _sensitiveComponents)
			{
				var value = HasValue(component) ? GetValue(component) : null;
				if (!string.IsNullOrEmpty(value))
				{
					values.Add(value);
					// The URL-encoded form is added too, so the value is also found where it
					// appears encoded, e.g. in request URLs.
					values.Add(HttpUtility.UrlEncode(value));
				}
			}

			return values.Distinct();
		}
	}

}
