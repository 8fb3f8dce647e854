/*
 * Connection-side plumbing. EventForwarder relays connection events to its owner when the owner is
 * an IProtocolListener. ConnectionFlowWindow and StreamFlowWindow account for receive and send
 * credit. Each stream window mirrors its counts into the connection window it takes from the
 * connection, and may grow that window. PacketDispatcher routes datagrams to a ConnectionSession
 * keyed by host and port, and creates the session on first contact. AuthTokenProvider answers two
 * named settings itself, passes other requests to its base, and relays notifications to
 * EventListener.
 */
using System;

#pragma warning disable 1591

namespace ActiveDirectoryProvider.Settings
{
	internal sealed class EventForwarder : ConnectionBase
	{
		/// <summary>
		/// Listener is set only when the owner implements IProtocolListener. Otherwise every
		/// Forward method below does nothing and the event is dropped without error.
		/// </summary>
		public EventForwarder(object owner, object state) : base(owner, state, null)
		{
			if (owner is IProtocolListener)
			{
				Listener = (IProtocolListener)owner;
			}
		}

		/// <summary>
		/// Like each Forward method here, this passes its arguments unchanged to the listener, or
		/// drops them when there is none.
		/// </summary>
		public override void ForwardReject(int code, string message)
		{
			if (Listener != null)
			{
				Listener.OnReject(code, message);
			}
		}

		public override void ForwardRedirect(string host, int port, string reason)
		{
			if (Listener != null)
			{
				Listener.OnRedirect(host, port, reason);
			}
		}

		public override void ForwardFault(int code, string message)
		{
			if (Listener != null)
			{
				Listener.OnFault(code, message);
			}
		}

		public override void ForwardAbort(int code, string message)
		{
			if (Listener != null)
			{
				Listener.OnAbort(code, message);
			}
		}

		public override void ForwardNotice(int code, string name, string value)
		{
			if (Listener != null)
			{
				Listener.OnNotice(code, name, value);
			}
		}

		public override void ForwardWindowOpen(long streamId)
		{
			if (Listener != null)
			{
				Listener.OnWindowOpen(streamId);
			}
		}

		public override void ForwardWindowClose(long streamId)
		{
			if (Listener != null)
			{
				Listener.OnWindowClose(streamId);
			}
		}

		public override void ForwardPayload(long streamId, byte[] buffer, int offset, int count)
		{
			if (Listener != null)
			{
				Listener.OnPayload(streamId, buffer, offset, count);
			}
		}

		public override void ForwardStreamEnd(long streamId)
		{
			if (Listener != null)
			{
				Listener.OnStreamEnd(streamId);
			}
		}

		public override void ForwardMessage(string message)
		{
			if (Listener != null)
			{
				Listener.OnMessage(message);
			}
		}

		/// <summary>
		/// The accept array is passed as a reference, so a listener that sets its elements changes
		/// what the caller reads after this returns.
		/// </summary>
		public override void ForwardHandshake(byte[] certificate, string subject, string issuer, string status, bool[] accept)
		{
			if (Listener != null)
			{
				Listener.OnHandshake(certificate, subject, issuer, status, accept);
			}
		}
	}

	internal sealed class ConnectionFlowWindow : FlowControlBase
	{
		/// <summary>
		/// Both the starting and the current receive window come from initialWindow. MaxWindow only
		/// caps later growth through ExtendReceiveWindow.
		/// </summary>
		public ConnectionFlowWindow(ConnectionBase connection, long initialWindow, long maxWindow) : base(connection)
		{
			InitialWindow = initialWindow;
			ReceiveWindow = initialWindow;
			MaxWindow = maxWindow;
		}

		/// <summary>
		/// The base does the accounting first. If it then reports that an update is due, a
		/// connection-level update is sent with false and -1, where the stream window passes true
		/// and its stream id.
		/// </summary>
		public override void UpdateReceiveWindow(long count)
		{
			base.UpdateReceiveWindow(count);
			if (ShouldUpdateWindow())
			{
				Log("On should update receive window");
				Connection.SendWindowUpdate(false, -1L);
			}
		}

		public override long ComputeWindowSize()
		{
			long size = base.ComputeWindowSize();
			return size;
		}

		/// <summary>
		/// The window only grows, and never past MaxWindow. For example, with ReceiveWindow 100 and
		/// MaxWindow 1000, a size of 1500 sets 1000, and a size of 80 changes nothing. The update
		/// time is marked only when the window changed.
		/// </summary>
		public void ExtendReceiveWindow(long size)
		{
			if (size > ReceiveWindow)
			{
				ReceiveWindow = System.Math.Min(size, MaxWindow);
				MarkWindowUpdated(TimeSource.Now());
			}
		}

		public override string ToString()
		{
			return "Connection " + base.ToString();
		}
	}

	internal sealed class StreamFlowWindow : FlowControlBase
	{
		/// <summary>
		/// ConnectionWindow is the connection's own flow window, read once here. Receive and send
		/// counts for this stream are also charged to it.
		/// </summary>
		public StreamFlowWindow(ConnectionBase connection, long streamId, long initialWindow, long maxWindow, long sendWindow) : base(connection)
		{
			ConnectionWindow = connection.GetFlowWindow();
			StreamId = streamId;
			Finished = false;
			InitialWindow = initialWindow;
			ReceiveWindow = initialWindow;
			MaxWindow = maxWindow;
			SendWindow = sendWindow;
		}

		/// <summary>
		/// The stream-level check runs first, then the same count goes to the connection window.
		/// That call may send its own connection-level update, so one call can trigger two updates.
		/// </summary>
		public override void UpdateReceiveWindow(long count)
		{
			base.UpdateReceiveWindow(count);
			if (ShouldUpdateWindow())
			{
				Log("On should update receive window");
				Connection.SendWindowUpdate(true, StreamId);
			}
			ConnectionWindow.UpdateReceiveWindow(count);
		}

		public override void UpdateStreamSendWindow(long count)
		{
			base.UpdateStreamSendWindow(count);
			ConnectionWindow.UpdateStreamSendWindow(count);
		}

		/// <summary>
		/// The usable credit is the smaller of the two windows. With 500 left on the stream and 200
		/// on the connection, 200 is returned.
		/// </summary>
		public override long GetAvailableWindow()
		{
			return System.Math.Min(base.GetAvailableWindow(), ConnectionWindow.GetAvailableWindow());
		}

		/// <summary>
		/// This method hides the base one with new rather than overriding it. Calls through a
		/// FlowControlBase reference therefore skip the Finished check. Calls made inside this
		/// class, such as in UpdateReceiveWindow, do use it.
		/// </summary>
		public new bool ShouldUpdateWindow()
		{
			return !Finished && base.ShouldUpdateWindow();
		}

		/// <summary>
		/// A finished stream reports a zero window. When the base computation enlarged
		/// ReceiveWindow, the connection window is asked for one and a half times the new size. For
		/// example, a stream grown to 1000 requests 1500, which the connection still caps at its
		/// MaxWindow and applies only if larger.
		/// </summary>
		public override long ComputeWindowSize()
		{
			if (Finished)
			{
				return 0L;
			}
			long previous = ReceiveWindow;
			long size = base.ComputeWindowSize();
			if (ReceiveWindow > previous)
			{
				ConnectionWindow.ExtendReceiveWindow((long)(1.5 * ReceiveWindow));
			}
			return size;
		}

		public override string ToString()
		{
			return "StreamID(" + StreamId + "), " + base.ToString();
		}
	}

	internal sealed class PacketDispatcher : PacketHandlerBase
	{
		public override void DispatchPacket(byte[] packet, string host, int port)
		{
			// The key is the host, a colon, and the port number. It is also the id stored in each
			// session this class creates.
			string connectionId = string.Concat(host, ":", port);
			// Lookup, creation and registration all happen under SyncRoot, so callers that share
			// that lock get one session per key. Packet processing for the session also runs while
			// the lock is held.
			lock (SyncRoot)
			{
				ConnectionSession session = null;
				if (!Connections.ContainsKey((object)connectionId))
				{
					// An unknown peer is admitted only with a packet of at least 1200 bytes. A
					// 1199-byte first packet forwards an abort with code 1009 and creates no
					// session.
					if (packet.Length < 1200)
					{
						ForwardAbort(1009, "Ignore the QUIC initial packets that length < " + 1200);
						return;
					}
					// The session is created before the acceptance check. When the check refuses,
					// the session is discarded without being registered.
					session = CreateSession(connectionId);
					// A one-element array serves as an out flag. CheckInitialPacket leaves it
					// unchanged, so the session is registered.
					bool[] accept = new bool[]{true};
					CheckInitialPacket(host, port, accept);
					if (!accept[0])
					{
						return;
					}
					DictionaryHelper.Put((System.Collections.IDictionary)Connections, (object)connectionId, (object)session);
					// The first packet goes directly to the new session, after it is stored, so
					// later packets from the same peer take the lookup path below.
					session.DispatchPacket(packet, host, port);
					return;
				}
				GetConnection(connectionId).DispatchPacket(packet, host, port);
			}
		}

		protected internal override string ResolveToken(AuthRequest request)
		{
			return base.ResolveToken(request);
		}

		/// <summary>
		/// Throws ProtocolException 1008 when no session is stored under the id. Callers never
		/// receive null.
		/// </summary>
		protected internal ConnectionSession GetConnection(string connectionId)
		{
			object session = DictionaryHelper.Get(Connections, connectionId);
			if (session == null)
			{
				throw new ProtocolException(1008, "Invalid connectionID.");
			}
			return (ConnectionSession)session;
		}

		private ConnectionSession CreateSession(string connectionId)
		{
			return new ConnectionSession(null, new object(), this, connectionId);
		}

		/// <summary>
		/// Host and port are set before HandlePacket runs, so packet handling sees this packet's
		/// sender rather than the previous one.
		/// </summary>
		public void ReceivePacket(byte[] packet, string host, int port)
		{
			SetRemoteHost(host);
			SetRemotePort(port);
			HandlePacket(packet);
		}

		public void CheckInitialPacket(string host, int port, bool[] accept)
		{
		}
	}

	internal sealed class ConnectionSession : ConnectionBase
	{
		public ConnectionSession(object owner, object state, PacketDispatcher dispatcher, string connectionId) : base(owner, state, dispatcher)
		{
			ConnectionId = connectionId;
		}
	}

	/// <summary>
	/// The factory methods return a new instance on each call. The three context getters return the
	/// stored fields unchanged.
	/// </summary>
	internal sealed class AuthTokenProvider : SettingsProviderBase<SessionState, CredentialStore, ProviderOptions>
	{
		protected internal override SessionState CreateSessionState()
		{
			return new SessionState();
		}

		protected internal override CredentialStore CreateCredentialStore()
		{
			return new CredentialStore();
		}

		protected internal override ProviderOptions CreateOptions()
		{
			return new ProviderOptions();
		}

		protected internal override ConfigurationSource GetPrimaryContext()
		{
			return PrimaryContext;
		}

		protected internal override ConfigurationSource GetSecondaryContext()
		{
			return SecondaryContext;
		}

		protected internal override ConfigurationSource GetDefaultContext()
		{
			return DefaultContext;
		}

		/// <summary>
		/// Two setting names are handled here. A get returns the current value. A set stores the
		/// request's value and then returns an empty string. Any other name is resolved by the base
		/// class.
		/// </summary>
		protected internal override string ResolveAuthToken(AuthRequest request)
		{
			if (request.IsNamed("GoogleProjectId"))
			{
				if (request.IsGet())
				{
					return GetProjectId();
				}
				SetProjectId(request.GetValue());
			}
			else if (request.IsNamed("OAuthAuthorization"))
			{
				if (request.IsGet())
				{
					return GetOAuthAuthorization();
				}
				SetOAuthAuthorization(request.GetValue());
			}
			else
			{
				return base.ResolveAuthToken(request);
			}
			return "";
		}

		/// <summary>
		/// Each Notify method forwards its arguments to EventListener when one is set, and
		/// otherwise drops them.
		/// </summary>
		public override void NotifyCredentials(string user, string password, string domain, string realm)
		{
			if (EventListener != null)
			{
				EventListener.OnCredentials(user, password, domain, realm);
			}
		}

		/// <summary>
		/// The cancel array lets the listener report back through its elements, which the caller
		/// reads after this returns.
		/// </summary>
		public override void NotifyLimits(int current, int maximum, bool[] cancel)
		{
			if (EventListener != null)
			{
				EventListener.OnLimits(current, maximum, cancel);
			}
		}

		public override void NotifyWarning(string code, string message)
		{
			if (EventListener != null)
			{
				EventListener.OnWarning(code, message);
			}
		}

		public override void NotifyDetailed(string source, string kind, string message, long code, string host, string port, string path, string user, string detail, bool isSecure, bool isFinal)
		{
			if (EventListener != null)
			{
				EventListener.OnDetailed(source, kind, message, code, host, port, path, user, detail, isSecure, isFinal);
			}
		}

		public override void NotifyStatus(int level, string source, string message, long code, string host, string path, string detail)
		{
			if (EventListener != null)
			{
				EventListener.OnStatus(level, source, message, code, host, path, detail);
			}
		}

		public override void NotifyInfo(string code, string message)
		{
			if (EventListener != null)
			{
				EventListener.OnInfo(code, message);
			}
		}
	}
}
