/*
 * Routes SSL-related calls for many component types through one untyped object parameter, then
 * combines them into one best-effort setup routine. Three dispatchers test the object against a
 * fixed list of types in order and pass the argument to that type's own method. GetSslSetting
 * takes a setting string and returns a string. ApplySslSetting takes a certificate string.
 * ApplySslCertificate takes a store type, store, password and subject. ConfigureSsl tries the two
 * Apply dispatchers as alternatives, then calls GetSslSetting with a CA setting, logging each
 * failure so that one failed step does not stop the next; the two SslContext methods return
 * SslDefaults.W whatever they are given.
 */
using System;
using EvdeFen.Sql;

namespace App.Data
{
	/// <summary>
	/// Has only static members and no fields, so calls share no state beyond what the target
	/// components keep themselves.
	/// </summary>
	class SslConfigurator
	{
		/// <summary>
		/// Passes setting to the string-returning method of whichever listed type component is, and
		/// returns that method's result unchanged. The tests run top to bottom and the first match
		/// wins, so if one listed type derives from another listed earlier, the earlier type's
		/// method is called; moving a line can change which method runs. This list is longer than
		/// the one in the Apply dispatchers, so types such as PoolingConnection or ShardNode are
		/// accepted here but rejected there.
		/// </summary>
		public static string GetSslSetting (object component, string setting)
		{
			// Each line pairs a type test with a cast and a call, and the method name differs per
			// type, so a new type needs its own line naming its own method rather than a copy of a
			// neighbour's.
			if (component is ServerConnector) return ((ServerConnector)component).Op (setting);
			if (component is ClientConnector) return ((ClientConnector)component).g (setting);
			if (component is SecureTransportComponent) return ((SecureTransportComponent)component).r (setting);
			if (component is ProxyChannel) return ((ProxyChannel)component).a (setting);
			if (component is TunnelChannel) return ((TunnelChannel)component).e (setting);
			if (component is RelayChannel) return ((RelayChannel)component).h (setting);
			if (component is DatabaseSession) return ((DatabaseSession)component).D (setting);
			if (component is TransportAdapter) return ((TransportAdapter)component).r (setting);
			if (component is PoolingConnection) return ((PoolingConnection)component).m (setting);
			if (component is ReplicaConnector) return ((ReplicaConnector)component).t (setting);
			if (component is BackupChannel) return ((BackupChannel)component).t (setting);
			if (component is StreamConnector) return ((StreamConnector)component).S (setting);
			if (component is ReportingChannel) return ((ReportingChannel)component).e (setting);
			if (component is MonitorConnector) return ((MonitorConnector)component).h (setting);
			if (component is HealthChannel) return ((HealthChannel)component).h (setting);
			if (component is AuditConnector) return ((AuditConnector)component).g (setting);
			if (component is GatewayChannel) return ((GatewayChannel)component).a (setting);
			if (component is BrokerConnector) return ((BrokerConnector)component).a (setting);
			if (component is LoadBalancerNode) return ((LoadBalancerNode)component).x (setting);
			if (component is ClusterNode) return ((ClusterNode)component).i (setting);
			if (component is FailoverNode) return ((FailoverNode)component).w (setting);
			if (component is ReplicationNode) return ((ReplicationNode)component).b (setting);
			if (component is ShardNode) return ((ShardNode)component).x (setting);
			if (component is MirrorNode) return ((MirrorNode)component).S (setting);
			if (component is ArchiveNode) return ((ArchiveNode)component).o (setting);
			if (component is CacheNode) return ((CacheNode)component).o (setting);
			if (component is QueueNode) return ((QueueNode)component).t (setting);
			if (component is WorkerNode) return ((WorkerNode)component).b (setting);
			if (component is SchedulerNode) return ((SchedulerNode)component).r (setting);
			if (component is DispatcherNode) return ((DispatcherNode)component).L (setting);
			if (component is RouterNode) return ((RouterNode)component).v (setting);
			if (component is ExportEndpoint) return ((ExportEndpoint)component).S (setting);
			if (component is ImportEndpoint) return ((ImportEndpoint)component).h (setting);
			if (component is SyncEndpoint) return ((SyncEndpoint)component).m (setting);
			if (component is AsyncEndpoint) return ((AsyncEndpoint)component).e (setting);
			if (component is BatchEndpoint) return ((BatchEndpoint)component).f (setting);
			if (component is StreamEndpoint) return ((StreamEndpoint)component).w (setting);
			if (component is EventEndpoint) return ((EventEndpoint)component).a (setting);
			if (component is MessageEndpoint) return ((MessageEndpoint)component).L (setting);
			if (component is CommandEndpoint) return ((CommandEndpoint)component).U (setting);
			if (component is DirectEndpoint) return ((DirectEndpoint)component).P (setting);
			if (component is BaseSslComponent) return ((BaseSslComponent)component).P (setting);
			if (component is PooledSslComponent) return ((PooledSslComponent)component).r (setting);
			if (component is RootSslComponent) return ((RootSslComponent)component).T (setting);
			if (component is WrappedSslComponent) return ((WrappedSslComponent)component).e (setting);
			if (component is SecureSocketComponent) return ((SecureSocketComponent)component).e (setting);
			if (component is SecureStreamComponent) return ((SecureStreamComponent)component).x (setting);
			if (component is SecureChannelComponent) return ((SecureChannelComponent)component).f (setting);
			if (component is SecureSessionComponent) return ((SecureSessionComponent)component).b (setting);
			if (component is SecureTunnelComponent) return ((SecureTunnelComponent)component).k (setting);
			if (component is SecureRelayComponent) return ((SecureRelayComponent)component).b (setting);
			if (component is SecureProxyComponent) return ((SecureProxyComponent)component).g (setting);
			if (component is SecureGatewayComponent) return ((SecureGatewayComponent)component).t (setting);
			if (component is SecureBrokerComponent) return ((SecureBrokerComponent)component).a (setting);
			if (component is SecureListenerComponent) return ((SecureListenerComponent)component).i (setting);
			if (component is SecureClusterComponent) return ((SecureClusterComponent)component).r (setting);
			if (component is SecureReplicaComponent) return ((SecureReplicaComponent)component).P (setting);
			if (component is SecureMirrorComponent) return ((SecureMirrorComponent)component).v (setting);
			if (component is SecureBackupComponent) return ((SecureBackupComponent)component).r (setting);
			if (component is SecureArchiveComponent) return ((SecureArchiveComponent)component).D (setting);
			if (component is SecureExportComponent) return ((SecureExportComponent)component).a (setting);
			if (component is SecureImportComponent) return ((SecureImportComponent)component).o (setting);
			if (component is CertificateBoundComponent) return ((CertificateBoundComponent)component).gQ (setting);
			if (component is TrustedSslComponent) return ((TrustedSslComponent)component).S (setting);
			if (component is PinnedSslComponent) return ((PinnedSslComponent)component).h (setting);
			if (component is ValidatedSslComponent) return ((ValidatedSslComponent)component).b (setting);
			if (component is ManagedSslComponent) return ((ManagedSslComponent)component).v (setting);
			if (component is ExternalSslComponent) return ((ExternalSslComponent)component).P (setting);
			if (component is InternalSslComponent) return ((InternalSslComponent)component).v (setting);
			if (component is LegacySslComponent) return ((LegacySslComponent)component).g (setting);
			if (component is ModernSslComponent) return ((ModernSslComponent)component).e (setting);
			if (component is HandshakeComponent) return ((HandshakeComponent)component).v (setting);
			if (component is CipherComponent) return ((CipherComponent)component).k (setting);
			if (component is KeyExchangeComponent) return ((KeyExchangeComponent)component).t (setting);
			if (component is CertificateStoreComponent) return ((CertificateStoreComponent)component).f (setting);
			if (component is RevocationComponent) return ((RevocationComponent)component).v (setting);
			if (component is ProtocolComponent) return ((ProtocolComponent)component).R (setting);
			if (component is VersionComponent) return ((VersionComponent)component).v (setting);
			if (component is NegotiationComponent) return ((NegotiationComponent)component).v (setting);
			if (component is SessionCacheComponent) return ((SessionCacheComponent)component).e (setting);
			if (component is TicketComponent) return ((TicketComponent)component).x (setting);
			if (component is RenegotiationComponent) return ((RenegotiationComponent)component).c (setting);
			if (component is PolicyComponent) return ((PolicyComponent)component).S (setting);
			if (component is AlertComponent) return ((AlertComponent)component).t (setting);
			if (component is ErrorComponent) return ((ErrorComponent)component).m (setting);
			if (component is TimeoutComponent) return ((TimeoutComponent)component).D (setting);
			if (component is RetryComponent) return ((RetryComponent)component).P (setting);
			if (component is ThrottleComponent) return ((ThrottleComponent)component).Y (setting);
			if (component is LimitComponent) return ((LimitComponent)component).P (setting);
			if (component is QuotaComponent) return ((QuotaComponent)component).w (setting);
			if (component is MeteringComponent) return ((MeteringComponent)component).U (setting);
			if (component is TracingComponent) return ((TracingComponent)component).e (setting);
			if (component is DiagnosticsComponent) return ((DiagnosticsComponent)component).x (setting);
			if (component is HealthCheckComponent) return ((HealthCheckComponent)component).x (setting);
			if (component is StatusComponent) return ((StatusComponent)component).m (setting);
			if (component is SummaryComponent) return ((SummaryComponent)component).N (setting);
			if (component is DetailComponent) return ((DetailComponent)component).la (setting);
			if (component is SnapshotComponent) return ((SnapshotComponent)component).S (setting);
			if (component is RecoveryComponent) return ((RecoveryComponent)component).e (setting);
			if (component is FallbackComponent) return ((FallbackComponent)component).c (setting);
			if (component is ReconnectComponent) return ((ReconnectComponent)component).b (setting);
			if (component is ConfigurationComponent) return ((ConfigurationComponent)component).t (setting);
			if (component is SettingsComponent) return ((SettingsComponent)component).P (setting);
			// Reached when no test matches, including when component is null, because an is test
			// on null is false. String concatenation turns a null component into an empty string,
			// so the message reads "Object  is not a configurable component". Callers probing
			// unknown objects must catch System.Exception.
			throw new System.Exception ("Object " + component + " is not a configurable component");
		}

		/// <summary>
		/// Passes certificate to the matching type's method and returns nothing, with the same
		/// first-match order as GetSslSetting. The accepted types are the same ones, in the same
		/// order, as in ApplySslCertificate, so a component matched by one is matched by the other
		/// on the same type.
		/// </summary>
		public static void ApplySslSetting (object component, string certificate)
		{
			// The return after each call stops the later tests; without it, a component matching
			// several listed types would receive the certificate more than once.
			if (component is ServerConnector) { ((ServerConnector)component).Oi (certificate); return; }
			if (component is ClientConnector) { ((ClientConnector)component).oc (certificate); return; }
			if (component is SecureTransportComponent) { ((SecureTransportComponent)component).v (certificate); return; }
			if (component is ProxyChannel) { ((ProxyChannel)component).g (certificate); return; }
			if (component is TunnelChannel) { ((TunnelChannel)component).w (certificate); return; }
			if (component is RelayChannel) { ((RelayChannel)component).P (certificate); return; }
			if (component is DatabaseSession) { ((DatabaseSession)component).U (certificate); return; }
			if (component is TransportAdapter) { ((TransportAdapter)component).v (certificate); return; }
			if (component is ReplicaConnector) { ((ReplicaConnector)component).i (certificate); return; }
			if (component is BackupChannel) { ((BackupChannel)component).v (certificate); return; }
			if (component is StreamConnector) { ((StreamConnector)component).w (certificate); return; }
			if (component is ReportingChannel) { ((ReportingChannel)component).w (certificate); return; }
			if (component is MonitorConnector) { ((MonitorConnector)component).P (certificate); return; }
			if (component is HealthChannel) { ((HealthChannel)component).P (certificate); return; }
			if (component is GatewayChannel) { ((GatewayChannel)component).g (certificate); return; }
			if (component is BrokerConnector) { ((BrokerConnector)component).g (certificate); return; }
			if (component is FailoverNode) { ((FailoverNode)component).h (certificate); return; }
			if (component is ArchiveNode) { ((ArchiveNode)component).U (certificate); return; }
			if (component is AsyncEndpoint) { ((AsyncEndpoint)component).w (certificate); return; }
			if (component is BatchEndpoint) { ((BatchEndpoint)component).U (certificate); return; }
			if (component is SecureSessionComponent) { ((SecureSessionComponent)component).e (certificate); return; }
			if (component is SecureRelayComponent) { ((SecureRelayComponent)component).x (certificate); return; }
			if (component is SecureBrokerComponent) { ((SecureBrokerComponent)component).g (certificate); return; }
			if (component is SecureArchiveComponent) { ((SecureArchiveComponent)component).c (certificate); return; }
			if (component is SecureImportComponent) { ((SecureImportComponent)component).k (certificate); return; }
			if (component is CertificateBoundComponent) { ((CertificateBoundComponent)component).gt (certificate); return; }
			if (component is TrustedSslComponent) { ((TrustedSslComponent)component).x (certificate); return; }
			if (component is LegacySslComponent) { ((LegacySslComponent)component).u (certificate); return; }
			if (component is ModernSslComponent) { ((ModernSslComponent)component).w (certificate); return; }
			if (component is CipherComponent) { ((CipherComponent)component).h (certificate); return; }
			if (component is CertificateStoreComponent) { ((CertificateStoreComponent)component).b (certificate); return; }
			if (component is ProtocolComponent) { ((ProtocolComponent)component).E (certificate); return; }
			if (component is RenegotiationComponent) { ((RenegotiationComponent)component).L (certificate); return; }
			if (component is PolicyComponent) { ((PolicyComponent)component).x (certificate); return; }
			if (component is TracingComponent) { ((TracingComponent)component).r (certificate); return; }
			if (component is FallbackComponent) { ((FallbackComponent)component).L (certificate); return; }
			// Differs from the GetSslSetting message, which lets a log reader tell which
			// dispatcher rejected the object; null components end here too.
			throw new System.Exception ("Object " + component + " is not an SSL-enabled component");
		}

		/// <summary>
		/// Passes four values unchanged to the matching type's method and checks none of them
		/// itself, so an empty password or an unsupported store type is for that method to handle.
		/// ConfigureSsl calls it with store type 9, an empty password and subject "*".
		/// </summary>
		public static void ApplySslCertificate (object component, int storeType, string store, string password, string subject)
		{
			// For each type, the method called here is not the one ApplySslSetting calls
			// (ServerConnector gets Oi there and l here), so adding or removing a type means
			// editing both lists by hand.
			if (component is ServerConnector) { ((ServerConnector)component).l (storeType, store, password, subject); return; }
			if (component is ClientConnector) { ((ClientConnector)component).C (storeType, store, password, subject); return; }
			if (component is SecureTransportComponent) { ((SecureTransportComponent)component).o (storeType, store, password, subject); return; }
			if (component is ProxyChannel) { ((ProxyChannel)component).S (storeType, store, password, subject); return; }
			if (component is TunnelChannel) { ((TunnelChannel)component).U (storeType, store, password, subject); return; }
			if (component is RelayChannel) { ((RelayChannel)component).L (storeType, store, password, subject); return; }
			if (component is DatabaseSession) { ((DatabaseSession)component).D (storeType, store, password, subject); return; }
			if (component is TransportAdapter) { ((TransportAdapter)component).w (storeType, store, password, subject); return; }
			if (component is ReplicaConnector) { ((ReplicaConnector)component).w (storeType, store, password, subject); return; }
			if (component is BackupChannel) { ((BackupChannel)component).e (storeType, store, password, subject); return; }
			if (component is StreamConnector) { ((StreamConnector)component).v (storeType, store, password, subject); return; }
			if (component is ReportingChannel) { ((ReportingChannel)component).w (storeType, store, password, subject); return; }
			if (component is MonitorConnector) { ((MonitorConnector)component).t (storeType, store, password, subject); return; }
			if (component is HealthChannel) { ((HealthChannel)component).h (storeType, store, password, subject); return; }
			if (component is GatewayChannel) { ((GatewayChannel)component).t (storeType, store, password, subject); return; }
			if (component is BrokerConnector) { ((BrokerConnector)component).r (storeType, store, password, subject); return; }
			if (component is FailoverNode) { ((FailoverNode)component).J (storeType, store, password, subject); return; }
			if (component is ArchiveNode) { ((ArchiveNode)component).D (storeType, store, password, subject); return; }
			if (component is AsyncEndpoint) { ((AsyncEndpoint)component).U (storeType, store, password, subject); return; }
			if (component is BatchEndpoint) { ((BatchEndpoint)component).v (storeType, store, password, subject); return; }
			if (component is SecureSessionComponent) { ((SecureSessionComponent)component).Y (storeType, store, password, subject); return; }
			if (component is SecureRelayComponent) { ((SecureRelayComponent)component).w (storeType, store, password, subject); return; }
			if (component is SecureBrokerComponent) { ((SecureBrokerComponent)component).g (storeType, store, password, subject); return; }
			if (component is SecureArchiveComponent) { ((SecureArchiveComponent)component).v (storeType, store, password, subject); return; }
			if (component is SecureImportComponent) { ((SecureImportComponent)component).i (storeType, store, password, subject); return; }
			if (component is CertificateBoundComponent) { ((CertificateBoundComponent)component).r (storeType, store, password, subject); return; }
			if (component is TrustedSslComponent) { ((TrustedSslComponent)component).r (storeType, store, password, subject); return; }
			if (component is LegacySslComponent) { ((LegacySslComponent)component).K (storeType, store, password, subject); return; }
			if (component is ModernSslComponent) { ((ModernSslComponent)component).U (storeType, store, password, subject); return; }
			if (component is CipherComponent) { ((CipherComponent)component).w (storeType, store, password, subject); return; }
			if (component is CertificateStoreComponent) { ((CertificateStoreComponent)component).r (storeType, store, password, subject); return; }
			if (component is ProtocolComponent) { ((ProtocolComponent)component).J (storeType, store, password, subject); return; }
			if (component is RenegotiationComponent) { ((RenegotiationComponent)component).r (storeType, store, password, subject); return; }
			if (component is PolicyComponent) { ((PolicyComponent)component).P (storeType, store, password, subject); return; }
			if (component is TracingComponent) { ((TracingComponent)component).r (storeType, store, password, subject); return; }
			if (component is FallbackComponent) { ((FallbackComponent)component).c (storeType, store, password, subject); return; }
			// Thrown for unlisted types and for null; ConfigureSsl catches it and logs it under
			// the "SSLServerCert Encoded" label.
			throw new System.Exception ("Object " + component + " is not an SSL-enabled component");
		}

		/// <summary>
		/// Sets up a component's server certificate and CA certificates from one string in up to
		/// three guarded steps. When KeywordValidator.GC is true for the string, nothing happens.
		/// Otherwise, unless KeywordValidator.Oi matches the string against "*", the certificate is
		/// loaded through ApplySslSetting (tried only when KeywordValidator.J is true). If that
		/// attempt was skipped or threw, ApplySslCertificate is used instead. The CA step then
		/// runs. Only the component calls and the z calls in their arguments sit inside try blocks;
		/// an exception from GC, Oi or J reaches the caller.
		/// </summary>
		public static void ConfigureSsl (object component, string certificate, EvdeFen.Sql.ILogger logger)
		{
			// Returning here skips the CA step as well, so the component is left untouched.
			if (KeywordValidator.GC (certificate)) {
				return;
			}
			// When this is true, both certificate-loading attempts are skipped and only the CA
			// step runs, still with the string passed through KeywordValidator.z.
			bool acceptAny = KeywordValidator.Oi ("*", certificate);
			// Stays false unless ApplySslSetting returns without throwing; this flag turns the
			// second attempt into a fallback rather than a second load.
			bool loaded = false;
			if (!acceptAny) {
				// When J is false, the first attempt is not made at all and control goes straight
				// to ApplySslCertificate.
				if (KeywordValidator.J (certificate)) {
					try {
						// loaded is set only after this call returns, so an exception leaves it
						// false and the fallback below runs.
						ApplySslSetting (component, certificate);
						loaded = true;
					}
					catch (Exception ex) {
						// A null logger is allowed; the exception is then dropped silently and the
						// routine carries on to the next step.
						if (logger != null) {
							// Logged at level 4 under LogResources.A, with the exception passed
							// through KeywordValidator.ra to fill the {0} slot; the "File" label
							// marks the ApplySslSetting attempt.
							logger.Log (4, (EvdeFen.Sql.ILogModule)LogResources.A, "SSLServerCert File: {0}", new object[] { KeywordValidator.ra (ex) });
						}
					}
				}
				// Example: for a PoolingConnection, ApplySslSetting throws because that type is
				// not in its list, so loaded stays false and this branch runs. ApplySslCertificate
				// then throws for the same reason, and both failures are logged. GetSslSetting
				// below still succeeds, since PoolingConnection is in its list.
				if (!loaded) {
					try {
						// The store argument is the certificate string passed through
						// KeywordValidator.z with false, the password is empty and the subject is
						// "*". An exception from z is caught too, because the call sits inside the
						// try.
						ApplySslCertificate (component, 9, KeywordValidator.z (certificate, false), "", "*");
					}
					catch (Exception ex) {
						if (logger != null) {
							// The "Encoded" label lets this failure be told apart from the
							// ApplySslSetting one in the log.
							logger.Log (4, (EvdeFen.Sql.ILogModule)LogResources.A, "SSLServerCert Encoded: {0}", new object[] { KeywordValidator.ra (ex) });
						}
					}
				}
			}
			// Runs whether or not either certificate step succeeded, and also when acceptAny
			// skipped them.
			try {
				// The setting is sent as one "SSLServerCACerts=value" string, with value taken
				// from KeywordValidator.z on the certificate; the string GetSslSetting returns is
				// discarded.
				GetSslSetting (component, "SSLServerCACerts=" + KeywordValidator.z (certificate, false));
			}
			catch (Exception ex) {
				// As with the other two steps, a failure here is logged when a logger exists and
				// is not rethrown, so ConfigureSsl returns normally after a failure in any of the
				// three component calls.
				if (logger != null) {
					logger.Log (4, (EvdeFen.Sql.ILogModule)LogResources.A, "SSLServerCACert: {0}", new object[] { KeywordValidator.ra (ex) });
				}
			}
		}

		/// <summary>
		/// Returns SslDefaults.W without reading info, so every ConnectionInfo, including null,
		/// yields whatever W holds at the time of the call.
		/// </summary>
		public static SslContext ForConfiguration (ConnectionInfo info)
		{
			return SslDefaults.W;
		}

		/// <summary>
		/// Behaves like ForConfiguration: connection is not read, null is accepted, and the result
		/// is SslDefaults.W.
		/// </summary>
		public static SslContext ForConnection (IDataConnection connection)
		{
			return SslDefaults.W;
		}
	}
}
