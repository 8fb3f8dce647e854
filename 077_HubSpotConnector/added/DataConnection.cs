using System;
using System.Collections.Generic;
using System.Threading;
using EvdeFen.Sql;

namespace HubSpotConnector {
	/// <summary>The engine's calls on the connection that the part's file leaves to its base.</summary>
	public partial class DataConnection {
		private ProviderOptionsBase providerOptions;

		/// <summary>
		/// The option as the part's option builder gives it: the set of the connection's schema (HubSpot, HubSpotV3 or
		/// HubSpotV4) that the options extension class registers, else the provider's base options.
		/// </summary>
		public object GetDbOption(DbOptions option) {
			if (providerOptions == null) {
				ProviderOptionsBase options = (ProviderOptionsBase)Activator.CreateInstance((Type)HubSpotFactory.baseOptions.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass));
				options.Connection = this;
				options.Initialize();
				providerOptions = options;
			}
			DbOptionBuilder schemaOptions = providerOptions.For(StringHelper.ov(GetConnectionProperty("schema"), "HubSpotV3"));
			object value = schemaOptions == null ? null : schemaOptions.GetConfigAsObject(option);
			return value ?? HubSpotFactory.baseOptions.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
		}

		/// <summary>The part resolves no functions of its own; the engine's built-in ones apply.</summary>
		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return this.logger;
		}

		/// <summary>Keeps a connection property under its normalized name.</summary>
		protected internal void w(string name, object value) {
			this.ConnectionProperties.t(StringHelper.jN(name), value);
		}

		/// <summary>A new id for this connection ("_userconnection").</summary>
		private string Kh() {
			return "HubSpot-" + Interlocked.Increment(ref counter);
		}
	}

	/// <summary>The option sets of an options extension class, by name without regard to case.</summary>
	public partial class ProviderOptionsBase {
		private readonly Dictionary<string, DbOptionBuilder> sets = new Dictionary<string, DbOptionBuilder>(StringComparer.OrdinalIgnoreCase);
		internal DataConnection Connection;

		public DataConnection GetDataConnection() {
			return Connection;
		}

		public void t(string name, DbOptionBuilder options) {
			sets[name] = options;
		}

		internal DbOptionBuilder For(string name) {
			DbOptionBuilder options;
			return sets.TryGetValue(name, out options) ? options : null;
		}
	}

	/// <summary>The connection's capability flags, one bit each.</summary>
	public static class CapabilityFlags {
		public const uint O = 1;
		public const uint Y = 2;
		public const uint I = 4;
		public const uint v = 8;
		public const uint m = 16;
		public const uint P = 32;
		public const uint H = 64;
		public const uint w = 128;
		public const uint u = 256;
		public const uint j = 512;
	}

	public partial class ProductInfo {
		/// <summary>The provider's name and version, as its assembly gives them.</summary>
		public static string n() {
			return typeof(DataConnection).Assembly.GetName().Name + " " + typeof(DataConnection).Assembly.GetName().Version;
		}
	}

	public partial class LoggerFactory {
		/// <summary>The part keeps no log: a logger that writes nothing.</summary>
		public static ILogger C() {
			return new DiscardLogger();
		}

		private sealed class DiscardLogger : ILogger {
			public bool IsEnabled(int level, ILogModule module) { return false; }
			public void Log(int level, ILogModule module, string message, params object[] args) { }
			public void Log(int level, ILogModule module, byte[] message, int offset, int length) { }
			public void Log(int level, ILogModule module, Exception ex) { }
			public void Log(int logLevel, string code, string message) { }
			public void Log(int logLevel, string code, string message, string module, string subModule) { }
			public void Log(int logLevel, string code, byte[] message) { }
			public void Log(int logLevel, string code, byte[] message, string module, string subModule) { }
			public void Log(int logLevel, string code, byte[] message, int offset, int length) { }
			public void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule) { }
			public void Log(int logLevel, string code, string format, string[] args) { }
			public void Log(int logLevel, string code, string format, string[] args, string module, string subModule) { }
			public void LogException(int verbosity, string code, Exception ex) { }
		}
	}
}

namespace HubSpotConnector {
	/// <summary>The connection string the connection was made with, as name=value pairs.</summary>
	public partial class ConnectionStringBuilder {
		private readonly System.Data.Common.DbConnectionStringBuilder pairs = new System.Data.Common.DbConnectionStringBuilder();

		public void V(string connectionString) {
			pairs.ConnectionString = connectionString ?? "";
		}
	}
}
