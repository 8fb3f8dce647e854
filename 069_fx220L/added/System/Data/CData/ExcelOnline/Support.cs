namespace System.Data.CData.ExcelOnline {
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>The provider's description: its data source name (Server) and driver ident.</summary>
	internal static class ExcelOnlineConnectionProperties {
		public const string Server = "ExcelOnline";
		public const string PROVIDER_IDENT = "ExcelOnline";
	}

	/// <summary>The schema collection names.</summary>
	internal static class CollectionNames {
		public const string MetaDataCollections = "MetaDataCollections";
	}

	/// <summary>The custom functions registered for queries (ExcelOnlineConnection.RegisterFunction).</summary>
	internal static class FunctionRegistry {
		internal static readonly List<IFunction> Functions = new List<IFunction>();

		public static void Register(IFunction function) {
			lock (Functions) {
				Functions.Add(function);
			}
		}
	}

	/// <summary>A development command's name=value pairs (ExcelOnlineConnection.Config).</summary>
	internal sealed class CDataEntity {
		internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public CDataEntity(string config) {
			foreach (PCL.KeyValuePair entry in new PCL.Collections.ConnectionStringBuilder(config ?? "")) {
				Pairs.Add(new KeyValuePair<string, string>(entry.Key, entry.Value));
			}
		}
	}

	/// <summary>A caller's schema definition, read through its ListSchemas and GetSchema.</summary>
	internal sealed class SchemaDefinitionWrapper {
		internal readonly ISchemaDefinition Definition;

		public SchemaDefinitionWrapper(ISchemaDefinition definition) {
			Definition = definition;
		}
	}

	/// <summary>A schema definition object of the caller's, read through its ListSchemas and GetSchema methods.</summary>
	internal sealed class SchemaDefinitionWrapper2 {
		internal readonly object Definition;

		public SchemaDefinitionWrapper2(object definition) {
			Definition = definition;
		}
	}

	/// <summary>The token store factory a caller sets (ExcelOnlineConnection.SetTokenStoreFactory).</summary>
	internal sealed class ExcelOnlineTokenStoreFactory {
		internal readonly object Factory;

		public ExcelOnlineTokenStoreFactory(object factory) {
			Factory = factory;
		}
	}

	/// <summary>The log files of connections (Logfile): lines appended with their level.</summary>
	internal static class ConnectionLogFactory {
		public static ConnectionLog GetConnectionLog(string path) {
			return new ConnectionLog(path);
		}
	}

	internal sealed class ConnectionLog {
		private readonly string path;

		internal ConnectionLog(string path) {
			this.path = path;
		}

		public void log(ConnectionLogLevel level, string message) {
			File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + Environment.NewLine);
		}
	}

	/// <summary>The About property's editor: the value stays as it is.</summary>
	public class AboutExcelOnlineConnectionTypeEditor : UITypeEditor {
	}
}
