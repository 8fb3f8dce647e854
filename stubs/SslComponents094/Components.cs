// Stand-in for the nsoftware (IPWorks) components the provider's SSL configuration talks to, renamed in the part
// (ServerConnector, ClientConnector, ... SettingsComponent): only their configuration methods (config) are here.
// A setting "name=value" is kept and gives ""; a setting "name" gives the value kept for it ("" when none). Loading
// a certificate from a file refuses: it needs the real components' certificate store.
using System;
using System.Collections.Generic;

namespace App.Data {
	/// <summary>The configuration settings a component keeps.</summary>
	public abstract class NsComponent {
		private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		protected string Config(string setting) {
			if (setting == null) {
				throw new ArgumentNullException("setting");
			}
			int at = setting.IndexOf('=');
			if (at >= 0) {
				settings[setting.Substring(0, at).Trim()] = setting.Substring(at + 1);
				return "";
			}
			string value;
			return settings.TryGetValue(setting.Trim(), out value) ? value : "";
		}
	}

	public class ServerConnector : NsComponent {
		public string Op(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void Oi(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void l(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class ClientConnector : NsComponent {
		public string g(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void oc(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void C(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class SecureTransportComponent : NsComponent {
		public string r(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void v(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void o(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class ProxyChannel : NsComponent {
		public string a(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void g(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void S(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class TunnelChannel : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void w(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void U(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class RelayChannel : NsComponent {
		public string h(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void P(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void L(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class DatabaseSession : NsComponent {
		public string D(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void U(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void D(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class TransportAdapter : NsComponent {
		public string r(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void v(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void w(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class PoolingConnection : NsComponent {
		public string m(string setting) {
			return Config(setting);
		}
	}

	public class ReplicaConnector : NsComponent {
		public string t(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void i(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void w(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class BackupChannel : NsComponent {
		public string t(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void v(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void e(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class StreamConnector : NsComponent {
		public string S(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void w(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void v(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class ReportingChannel : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void w(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void w(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class MonitorConnector : NsComponent {
		public string h(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void P(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void t(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class HealthChannel : NsComponent {
		public string h(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void P(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void h(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class AuditConnector : NsComponent {
		public string g(string setting) {
			return Config(setting);
		}
	}

	public class GatewayChannel : NsComponent {
		public string a(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void g(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void t(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class BrokerConnector : NsComponent {
		public string a(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void g(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class LoadBalancerNode : NsComponent {
		public string x(string setting) {
			return Config(setting);
		}
	}

	public class ClusterNode : NsComponent {
		public string i(string setting) {
			return Config(setting);
		}
	}

	public class FailoverNode : NsComponent {
		public string w(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void h(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void J(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class ReplicationNode : NsComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class ShardNode : NsComponent {
		public string x(string setting) {
			return Config(setting);
		}
	}

	public class MirrorNode : NsComponent {
		public string S(string setting) {
			return Config(setting);
		}
	}

	public class ArchiveNode : NsComponent {
		public string o(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void U(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void D(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class CacheNode : NsComponent {
		public string o(string setting) {
			return Config(setting);
		}
	}

	public class QueueNode : NsComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class WorkerNode : NsComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class SchedulerNode : NsComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}

	public class DispatcherNode : NsComponent {
		public string L(string setting) {
			return Config(setting);
		}
	}

	public class RouterNode : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class ExportEndpoint : NsComponent {
		public string S(string setting) {
			return Config(setting);
		}
	}

	public class ImportEndpoint : NsComponent {
		public string h(string setting) {
			return Config(setting);
		}
	}

	public class SyncEndpoint : NsComponent {
		public string m(string setting) {
			return Config(setting);
		}
	}

	public class AsyncEndpoint : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void w(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void U(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class BatchEndpoint : NsComponent {
		public string f(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void U(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void v(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class StreamEndpoint : NsComponent {
		public string w(string setting) {
			return Config(setting);
		}
	}

	public class EventEndpoint : NsComponent {
		public string a(string setting) {
			return Config(setting);
		}
	}

	public class MessageEndpoint : NsComponent {
		public string L(string setting) {
			return Config(setting);
		}
	}

	public class CommandEndpoint : NsComponent {
		public string U(string setting) {
			return Config(setting);
		}
	}

	public class DirectEndpoint : NsComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}

	public class BaseSslComponent : NsComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}

	public class PooledSslComponent : NsComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}

	public class RootSslComponent : NsComponent {
		public string T(string setting) {
			return Config(setting);
		}
	}

	public class WrappedSslComponent : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}
	}

	public class SecureSocketComponent : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}
	}

	public class SecureStreamComponent : NsComponent {
		public string x(string setting) {
			return Config(setting);
		}
	}

	public class SecureChannelComponent : NsComponent {
		public string f(string setting) {
			return Config(setting);
		}
	}

	public class SecureSessionComponent : NsComponent {
		public string b(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void e(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void Y(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class SecureTunnelComponent : NsComponent {
		public string k(string setting) {
			return Config(setting);
		}
	}

	public class SecureRelayComponent : NsComponent {
		public string b(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void x(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void w(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class SecureProxyComponent : NsComponent {
		public string g(string setting) {
			return Config(setting);
		}
	}

	public class SecureGatewayComponent : NsComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class SecureBrokerComponent : NsComponent {
		public string a(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void g(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void g(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class SecureListenerComponent : NsComponent {
		public string i(string setting) {
			return Config(setting);
		}
	}

	public class SecureClusterComponent : NsComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}

	public class SecureReplicaComponent : NsComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}

	public class SecureMirrorComponent : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class SecureBackupComponent : NsComponent {
		public string r(string setting) {
			return Config(setting);
		}
	}

	public class SecureArchiveComponent : NsComponent {
		public string D(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void c(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void v(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class SecureExportComponent : NsComponent {
		public string a(string setting) {
			return Config(setting);
		}
	}

	public class SecureImportComponent : NsComponent {
		public string o(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void k(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void i(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class CertificateBoundComponent : NsComponent {
		public string gQ(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void gt(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class TrustedSslComponent : NsComponent {
		public string S(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void x(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class PinnedSslComponent : NsComponent {
		public string h(string setting) {
			return Config(setting);
		}
	}

	public class ValidatedSslComponent : NsComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class ManagedSslComponent : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class ExternalSslComponent : NsComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}

	public class InternalSslComponent : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class LegacySslComponent : NsComponent {
		public string g(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void u(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void K(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class ModernSslComponent : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void w(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void U(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class HandshakeComponent : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class CipherComponent : NsComponent {
		public string k(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void h(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void w(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class KeyExchangeComponent : NsComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class CertificateStoreComponent : NsComponent {
		public string f(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void b(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class RevocationComponent : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class ProtocolComponent : NsComponent {
		public string R(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void E(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void J(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class VersionComponent : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class NegotiationComponent : NsComponent {
		public string v(string setting) {
			return Config(setting);
		}
	}

	public class SessionCacheComponent : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}
	}

	public class TicketComponent : NsComponent {
		public string x(string setting) {
			return Config(setting);
		}
	}

	public class RenegotiationComponent : NsComponent {
		public string c(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void L(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class PolicyComponent : NsComponent {
		public string S(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void x(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void P(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class AlertComponent : NsComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class ErrorComponent : NsComponent {
		public string m(string setting) {
			return Config(setting);
		}
	}

	public class TimeoutComponent : NsComponent {
		public string D(string setting) {
			return Config(setting);
		}
	}

	public class RetryComponent : NsComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}

	public class ThrottleComponent : NsComponent {
		public string Y(string setting) {
			return Config(setting);
		}
	}

	public class LimitComponent : NsComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}

	public class QuotaComponent : NsComponent {
		public string w(string setting) {
			return Config(setting);
		}
	}

	public class MeteringComponent : NsComponent {
		public string U(string setting) {
			return Config(setting);
		}
	}

	public class TracingComponent : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void r(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void r(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class DiagnosticsComponent : NsComponent {
		public string x(string setting) {
			return Config(setting);
		}
	}

	public class HealthCheckComponent : NsComponent {
		public string x(string setting) {
			return Config(setting);
		}
	}

	public class StatusComponent : NsComponent {
		public string m(string setting) {
			return Config(setting);
		}
	}

	public class SummaryComponent : NsComponent {
		public string N(string setting) {
			return Config(setting);
		}
	}

	public class DetailComponent : NsComponent {
		public string la(string setting) {
			return Config(setting);
		}
	}

	public class SnapshotComponent : NsComponent {
		public string S(string setting) {
			return Config(setting);
		}
	}

	public class RecoveryComponent : NsComponent {
		public string e(string setting) {
			return Config(setting);
		}
	}

	public class FallbackComponent : NsComponent {
		public string c(string setting) {
			return Config(setting);
		}

		/// <summary>Loads the server certificate from a file: the stand-in holds no certificate store.</summary>
		public void L(string certificate) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}

		/// <summary>Loads a certificate from a store: the stand-in holds no certificate store.</summary>
		public void c(int storeType, string store, string password, string subject) {
			throw new NotSupportedException("Loading an SSL certificate needs the nsoftware components, which this build does not hold.");
		}
	}

	public class ReconnectComponent : NsComponent {
		public string b(string setting) {
			return Config(setting);
		}
	}

	public class ConfigurationComponent : NsComponent {
		public string t(string setting) {
			return Config(setting);
		}
	}

	public class SettingsComponent : NsComponent {
		public string P(string setting) {
			return Config(setting);
		}
	}
}
