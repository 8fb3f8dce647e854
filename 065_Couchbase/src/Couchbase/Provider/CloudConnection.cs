/*
 * Drives a binary request/response exchange with a cloud cluster endpoint over a
 * ConnectionSettings channel. Connect configures the channel and sends a first request, logged as
 * HELO. Authenticate runs a SASL PLAIN exchange, GetClusterNodes reads the cluster configuration
 * JSON into CloudNode entries, and Disconnect closes the channel. Every request follows the same
 * pattern: ResetResponse creates a fresh reader over the shared response buffer, a KvPacketReader
 * over requestBuffer sends the request, and WaitForResponse loops until that reader is complete.
 * FeedBytes appends bytes to whichever reader ResetResponse created last, so Connect must run
 * before any other request.
 */
using System;

namespace Couchbase.Provider
{
	internal sealed class CloudConnection : ConnectionBase
	{
		/// <summary>
		/// Created by Connect and null until then, which Disconnect checks.
		/// </summary>
		private ConnectionSettings connection;
		/// <summary>
		/// Every outgoing request is built over this one buffer through a KvPacketReader.
		/// </summary>
		private ByteBuffer requestBuffer;
		
		private ByteBuffer responseBuffer;
		/// <summary>
		/// ResetResponse replaces this before every request, so a completed earlier reply is never
		/// read again; FeedBytes and WaitForResponse both use the current one.
		/// </summary>
		private KvPacketReader response;
		
		private string identifier;
		private EvdeFen.Sql.ILogger logger;
		
		public CloudConnection(string id, EvdeFen.Sql.ILogger log)
		{
			identifier = id;
			logger = log;
			requestBuffer = new ByteBuffer();
			responseBuffer = new ByteBuffer();
		}
		
		public void Connect(string host, int port, bool useSsl, EvdeFen.Sql.IDataConnection dataConnection)
		{
			string serverCert = StringUtils.nI(dataConnection.GetConnectionProperty("SSLServerCert"), "");
			connection = new ConnectionSettings(host, port);
			connection.t(this);
			connection.s(10);
			connection.w(identifier);
			connection.o(logger);
			connection.p("EXPLICIT");
			// A server certificate is passed only when useSsl is set; otherwise the property is
			// read but ignored.
			if (useSsl && !StringUtils.Oj(serverCert))
				connection.e(serverCert);
			
			connection.h("ReduceMemoryAllocation=1");
			// Proxy settings are applied only when a FirewallServer is given, and user and
			// password are added only when a FirewallUser is also given.
			string firewallServer = dataConnection.GetConnectionProperty("FirewallServer");
			if (!StringUtils.Oj(firewallServer))
			{
				string firewallPort = dataConnection.GetConnectionProperty("FirewallPort");
				string firewallUser = dataConnection.GetConnectionProperty("FirewallUser");
				connection.i(firewallServer);
				connection.g(StringUtils.ns(firewallPort, -1));
				if (!StringUtils.Oj(firewallUser))
				{
					string firewallPassword = dataConnection.GetConnectionProperty("FirewallPassword");
					connection.U(firewallUser);
					connection.N(firewallPassword);
				}
				
				string firewallType = dataConnection.GetConnectionProperty("FirewallType");
				// The four firewall type names map to codes 0 through 3 for Y; a name matching
				// none of them makes no Y call.
				if (FamilyHelpers.J(firewallType, "none"))
					connection.Y(0);
				else if (FamilyHelpers.J(firewallType, "tunnel"))
					connection.Y(1);
				else if (FamilyHelpers.J(firewallType, "socks4"))
					connection.Y(2);
				else if (FamilyHelpers.J(firewallType, "socks5"))
					connection.Y(3);
			}
			
			connection.c(true);
			if (useSsl)
				connection.B();
			
			if (logger != null)
				logger.Log(2, "[Couchbase|Cloud] ", "Sending HELO request to server");
			
			// The reply must carry status 0, or Connect throws with the status number.
			ResetResponse();
			KvPacketReader packet = new KvPacketReader(requestBuffer);
			packet.SendDataProvider(connection);
			this.WaitForResponse(false);
			if (response.GetStatus() != 0)
				throw new CouchbaseException("Couchbase", "Failed to connect to server: status " + response.GetStatus());
		}
		
		public void Authenticate(EvdeFen.Sql.IDataConnection dataConnection)
		{
			string user = dataConnection.GetConnectionProperty("User");
			string password = dataConnection.GetConnectionProperty("Password");
			if (logger != null)
				logger.Log(2, "[Couchbase|Cloud] ", "Sending SASL LISTMECHS request to server");
			
			ResetResponse();
			// This packet object is reused below for the AUTH and STEP requests as well.
			KvPacketReader packet = new KvPacketReader(requestBuffer);
			packet.SendNoPayload(connection);
			this.WaitForResponse(false);
			if (response.GetStatus() != 0)
				throw new CouchbaseException("Couchbase", "Failed to authenticate to server: status " + response.GetStatus());
			
			bool hasPlain = false;
			// The reply value is a space-separated list of mechanism names; only an exact "PLAIN"
			// entry is accepted, and any other set throws.
			string[] mechanisms = StringUtils.Ms(StringUtils.mm(response.GetValue()), ' ');
			foreach(string mechanismName in mechanisms)
			{
				if (mechanismName.Equals("PLAIN"))
				{
					hasPlain = true;
					break;
				}
			}
			
			SaslAuthenticator authenticator;
			byte[] mechanism;
			if (hasPlain)
			{
				PlainSaslAuthenticator plain = new PlainSaslAuthenticator(user, password);
				plain.GG(true);
				authenticator = plain;
				mechanism = KvPacketReader.PlainMechanism;
			}
			else
				throw new CouchbaseException("Couchbase", "Failed to authenticate to server: no mutually supported auth mode");
			
			bool firstStep = true;
			// Status 33 means another step is needed: it seeds the loop so the first pass runs,
			// and each reply carrying 33 sends another step with that reply's value as the next
			// challenge. For example, replies 33 then 0 give one AUTH and one STEP request and
			// succeed; a final status other than 0 throws.
			int status = 33;
			byte[] challenge = KvPacketReader.EmptyBytes;
			while (status == 33)
			{
				authenticator.Gu(challenge);
				byte[] payload = authenticator.GT();
				// Only the first pass sends the AUTH form through SendKeyValue; later passes use
				// SendKeyValueWithExtras and are logged as STEP.
				if (firstStep)
				{
					if (logger != null)
						logger.Log(2, "[Couchbase|Cloud] ", "Sending SASL AUTH request to server");
					
					ResetResponse();
					packet.SendKeyValue(connection, mechanism, payload);
					this.WaitForResponse(false);
					status = response.GetStatus();
					challenge = response.GetValue();
					firstStep = false;
				}
				else
				{
					if (logger != null)
						logger.Log(2, "[Couchbase|Cloud] ", "Sending SASL STEP request to server");
					
					ResetResponse();
					packet.SendKeyValueWithExtras(connection, mechanism, payload);
					this.WaitForResponse(false);
					status = response.GetStatus();
					challenge = response.GetValue();
				}
			}
			
			if (status != 0)
				throw new CouchbaseException("Couchbase", "Failed to authenticate to server: credentials rejected");
		}
		
		public ItemList<CloudNode> GetClusterNodes()
		{
			if (logger != null)
				logger.Log(2, "[Couchbase|Cloud] ", "Sending CLUSTERCONFIG request to server");
			
			ResetResponse();
			KvPacketReader packet = new KvPacketReader(requestBuffer);
			packet.SendSelect(connection);
			this.WaitForResponse(false);
			if (response.GetStatus() != 0)
				throw new CouchbaseException("Couchbase", "Failed to get cluster info: status " + response.GetStatus());
			
			// The reply value is parsed as JSON; "/json/nodesExt" holds the node array, whose
			// entries are addressed 1-based, so n runs from 1 through the count.
			string json = StringUtils.mm(response.GetValue());
			JsonParser parser = new JsonParser();
			parser.s(true);
			parser.J(json);
			parser.S();
			parser.U("/json/nodesExt");
			int nodeCount = parser.g();
			ItemList<CloudNode> nodes = new ItemList<CloudNode>();
			for(int n = 1; n <= nodeCount; n++)
			{
				parser.U("./[" + n + "]");
				string portsPath = null;
				string hostName = null;
				// An external alternate hostname wins over the node's own hostname, and the choice
				// also fixes which sibling object, ports or services, the address fields are read
				// from.
				if (parser.v("./alternateAddresses/external/hostname"))
				{
					parser.U("./alternateAddresses/external/hostname");
					hostName = StringUtils.MM(parser.f(), true);
					parser.U("..");
					portsPath = "./ports";
				}
				else if (parser.v("./hostname"))
				{
					parser.U("./hostname");
					hostName = StringUtils.MM(parser.f(), true);
					parser.U("..");
					portsPath = "./services";
				}
				
				// Entries with neither hostname are skipped, so the result can hold fewer nodes
				// than the array.
				if (!StringUtils.Oj(hostName))
				{
					CloudNode node = new CloudNode();
					node.Name = hostName;
					parser.U(portsPath);
					if (parser.v(""))
					{
						parser.U("");
						node.Hostname = StringUtils.MM(parser.f(), true);
						parser.U("..");
					}
					
					if (parser.v(""))
					{
						parser.U("");
						node.Cluster = StringUtils.MM(parser.f(), true);
						parser.U("..");
					}
					
					if (parser.v(""))
					{
						parser.U("");
						node.N1qlAddress = StringUtils.MM(parser.f(), true);
						parser.U("..");
					}
					
					// Each address field is optional; a missing key leaves that CloudNode property
					// unset.
					if (parser.v("./n1qlSSL"))
					{
						parser.U("./n1qlSSL");
						node.N1qlSslAddress = StringUtils.MM(parser.f(), true);
						parser.U("..");
					}
					
					if (parser.v("./cbas"))
					{
						parser.U("./cbas");
						node.AnalyticsAddress = StringUtils.MM(parser.f(), true);
						parser.U("..");
					}
					
					if (parser.v("./cbasSSL"))
					{
						parser.U("./cbasSSL");
						node.AnalyticsSslAddress = StringUtils.MM(parser.f(), true);
						parser.U("..");
					}
					
					nodes.Add(node);
				}
				
				// Going back to the array path after each entry keeps the relative "./[n]" step of
				// the next pass correct.
				parser.U("/json/nodesExt");
			}
			
			ItemList<CloudNode> result = nodes;
			return result;
		}
		
		public void SelectBucket()
		{
			ResetResponse();
			KvPacketReader packet = new KvPacketReader(requestBuffer);
			packet.SendDelete(connection);
			// allowClosed is true here, so a channel that closes after this request does not
			// throw, and no reply status is checked.
			this.WaitForResponse(true);
		}
		
		public void Disconnect()
		{
			// Does nothing when Connect was never called.
			if (connection != null)
			{
				connection.q();
				connection.J();
			}
		}
		
		private void ResetResponse()
		{
			responseBuffer.uu();
			response = new KvPacketReader(responseBuffer);
		}
		
		/// <summary>
		/// Calls m() while the current reader is incomplete and U() holds; if U() no longer holds
		/// afterwards and allowClosed is false, the request fails as a lost connection even if the
		/// reply had completed.
		/// </summary>
		private void WaitForResponse(bool allowClosed)
		{
			while (!response.IsComplete() && connection.U())
				connection.m();
			
			if (!allowClosed && !connection.U())
				throw new CouchbaseException("Couchbase", "Connection to cloud cluster was lost");
		}
		
		/// <summary>
		/// Appends the bytes to the reader from the latest ResetResponse and always reports them as
		/// handled.
		/// </summary>
		public bool FeedBytes(byte[] buffer, int offset, int length)
		{
			response.Feed(buffer, offset, length);
			bool handled = true;
			return handled;
		}
	}

}
