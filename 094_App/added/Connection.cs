using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>The product's names: A the product (its data connection's name), O the data source.</summary>
	internal static class ProviderConstants {
		public const string A = "ServiceNow";
		public const string O = "ServiceNow";

		/// <summary>A product detail the factory reports (Product, Version, Datasource); "" for the others.</summary>
		public static string r(string key) {
			switch (key) {
				case "Product": return "CData ADO.NET Provider for ServiceNow 2023";
				case "Version": return "23.0.8839.0";
				case "Datasource": return O;
				default: return "";
			}
		}
	}

	/// <summary>The name of the schema collection that lists the others.</summary>
	internal static class SchemaCollections {
		public const string r = "MetaDataCollections";
	}

	/// <summary>The functions registered for every connection.</summary>
	internal static class FunctionRegistry {
		internal static readonly List<IFunction> Functions = new List<IFunction>();

		public static void U(IFunction function) {
			lock (Functions) {
				Functions.Add(function);
			}
		}
	}

	/// <summary>The log modules the provider writes under.</summary>
	internal sealed class LogResources : ILogModule {
		public static readonly LogResources x = new LogResources("Exec");
		public static readonly LogResources A = new LogResources("SSL");
		public static readonly LogResources Connection = new LogResources("Connection");
		public static readonly LogResources MetadataCache = new LogResources("MetadataCache");

		private readonly string name;

		private LogResources(string name) {
			this.name = name;
		}

		/// <summary>The module for a connection's log context (its name prefixed).</summary>
		public ILogModule GetModule(string context) {
			return string.IsNullOrEmpty(context) ? this : new LogResources(context + "." + name);
		}

		public string Name() {
			return name;
		}

		public void Build(StringBuilder s) {
			s.Append(name);
		}
	}

	/// <summary>
	/// A logger that writes to a log file (the Logfile setting), at the verbosity it is given (Verbosity, 1 by
	/// default); messages above it are left out.
	/// </summary>
	internal class FileLogger : ILogger {
		private readonly string path;
		private readonly int verbosity;

		public FileLogger(string path, int verbosity) {
			this.path = path;
			this.verbosity = verbosity;
		}

		/// <summary>Writes a message at a level.</summary>
		public void c(int level, string message) {
			if (level > verbosity) {
				return;
			}
			lock (this) {
				File.AppendAllText(path, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "\t" + level + "\t" + message + Environment.NewLine);
			}
		}

		public bool IsEnabled(int level, ILogModule module) {
			return level <= verbosity;
		}

		public void Log(int level, ILogModule module, string message, params object[] args) {
			if (IsEnabled(level, module)) {
				c(level, "[" + module.Name() + "] " + KeywordValidator.PO(message, args));
			}
		}

		public void Log(int level, ILogModule module, byte[] message, int offset, int length) {
			Log(level, module, Encoding.UTF8.GetString(message, offset, length));
		}

		public void Log(int level, ILogModule module, Exception ex) {
			Log(level, module, ex.ToString());
		}

		public void Log(int logLevel, string code, string message) {
			c(logLevel, message);
		}

		public void Log(int logLevel, string code, string message, string module, string subModule) {
			c(logLevel, message);
		}

		public void Log(int logLevel, string code, byte[] message) {
			c(logLevel, Encoding.UTF8.GetString(message));
		}

		public void Log(int logLevel, string code, byte[] message, string module, string subModule) {
			c(logLevel, Encoding.UTF8.GetString(message));
		}

		public void Log(int logLevel, string code, byte[] message, int offset, int length) {
			c(logLevel, Encoding.UTF8.GetString(message, offset, length));
		}

		public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule) {
			c(logLevel, Encoding.UTF8.GetString(message, offset, length));
		}

		public void Log(int logLevel, string code, string format, string[] args) {
			c(logLevel, KeywordValidator.PO(format, args));
		}

		public void Log(int logLevel, string code, string format, string[] args, string module, string subModule) {
			c(logLevel, KeywordValidator.PO(format, args));
		}

		public void LogException(int verbosity, string code, Exception ex) {
			c(verbosity, ex.ToString());
		}
	}

	/// <summary>Makes a logger for a log file.</summary>
	internal static class LoggerFactory {
		public static FileLogger i(string path) {
			return new FileLogger(path, 1);
		}
	}

	/// <summary>A key and value of a connection string (K and V name the key, H is the value).</summary>
	internal class ConnectionStringPair {
		private readonly string key;
		private readonly string value;

		public ConnectionStringPair(string key, string value) {
			this.key = key;
			this.value = value;
		}

		public string K {
			get { return key; }
		}

		public string V {
			get { return key; }
		}

		public string H {
			get { return value; }
		}
	}

	/// <summary>Reads the pairs of a connection string in order (x gives the next, null after the last).</summary>
	internal class ConnectionStringTokenizer {
		private readonly List<ConnectionStringPair> pairs = new List<ConnectionStringPair>();
		private int next;

		public ConnectionStringTokenizer(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString ?? "";
			foreach (string key in builder.Keys) {
				pairs.Add(new ConnectionStringPair(key, Convert.ToString(builder[key], CultureInfo.InvariantCulture)));
			}
		}

		public ConnectionStringPair x() {
			return next < pairs.Count ? pairs[next++] : null;
		}
	}

	/// <summary>Writes a connection string: g(key, value) adds a pair, g() gives the string.</summary>
	internal class ConnectionStringComposer {
		private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();

		public void g(string key, string value) {
			builder[key] = value;
		}

		public string g() {
			return builder.ConnectionString;
		}
	}

	/// <summary>The name=value pairs of a development command (Config).</summary>
	internal class ConfigParser {
		internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public ConfigParser(string config) {
			ConnectionStringTokenizer tokenizer = new ConnectionStringTokenizer(config);
			for (ConnectionStringPair pair = tokenizer.x(); pair != null; pair = tokenizer.x()) {
				Pairs.Add(new KeyValuePair<string, string>(pair.K, pair.H));
			}
		}
	}

	/// <summary>A pooled connection string's builder (blh).</summary>
	internal class PooledConnectionInfo {
		public DbConnectionStringBuilder blh;
	}

	/// <summary>The connection strings pooled (UseConnectionPooling) and their builders.</summary>
	internal class ConnectionPoolManager {
		private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
		private readonly Dictionary<string, PooledConnectionInfo> pools = new Dictionary<string, PooledConnectionInfo>();

		public static ConnectionPoolManager v() {
			return instance;
		}

		/// <summary>The pool entry of a connection string; null when it has none.</summary>
		public PooledConnectionInfo g(string connectionString) {
			PooledConnectionInfo info;
			lock (pools) {
				return connectionString != null && pools.TryGetValue(connectionString, out info) ? info : null;
			}
		}

		internal void Add(string connectionString, DbConnectionStringBuilder builder) {
			lock (pools) {
				pools[connectionString] = new PooledConnectionInfo { blh = builder };
			}
		}

		public void ClearPool(string connectionString) {
			lock (pools) {
				if (connectionString != null) {
					pools.Remove(connectionString);
				}
			}
		}

		public void ClearAll() {
			lock (pools) {
				pools.Clear();
			}
		}
	}

	/// <summary>A token store factory a caller gives all connections.</summary>
	internal class TokenStoreFactoryAdapter {
		internal readonly object Factory;

		public TokenStoreFactoryAdapter(object factory) {
			Factory = factory;
		}
	}

	/// <summary>Watches what a data connection logs (the public connection's Log event).</summary>
	internal class DataConnectionObserver {
		private readonly object sender;
		private readonly ProviderConnectionBase.LogEventHandler handler;

		public DataConnectionObserver(object sender, ProviderConnectionBase.LogEventHandler handler) {
			this.sender = sender;
			this.handler = handler;
		}

		public void Notify(string message) {
			handler(sender, message);
		}
	}

	/// <summary>The base of the schema definitions a caller gives a connection.</summary>
	internal abstract class SchemaProviderBase {
	}

	/// <summary>A schema definition given as any object with ListSchemas and GetSchema methods.</summary>
	internal class ObjectSchemaDefinitionAdapter : SchemaProviderBase {
		private readonly object definition;

		public ObjectSchemaDefinitionAdapter(object definition) {
			this.definition = definition;
		}

		public string GetSchemaDefinition(string schemaName) {
			return (string)definition.GetType().GetMethod("GetSchema").Invoke(definition, new object[] { schemaName });
		}
	}
}
