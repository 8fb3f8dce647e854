/*
 * Wraps a datagram socket, UDP by default, in a control that holds settings and raises events.
 * Callers set the local and remote host and port, buffer sizes and IP options, then call
 * SetActive(true), which creates and binds the socket, optionally connects it, applies the options
 * and starts an asynchronous receive loop. Each datagram arrives in OnReceive, is copied out of
 * the shared buffer and passed to OnDataReceived, and then the next receive is started. Sends go
 * through SendDatagram, which uses a readyToSend flag and hands a would-block condition to a
 * thread-pool poller. Host names are resolved asynchronously while the setter waits, and
 * resolveSequence tags each lookup so that stale DNS callbacks are ignored.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ShopifyConnector
{
	internal class UdpSocketControl : SocketControlBase
	{
		/// <summary>
		/// Number of bytes each receive may fill. OpenSocket sizes receiveBuffer from it, so a new
		/// value only takes effect on the next activation.
		/// </summary>
		private int maxPacketSize = 4096;
		/// <summary>
		/// One buffer is shared by every receive. OnReceive copies the received bytes out before
		/// the next receive reuses it.
		/// </summary>
		private byte[] receiveBuffer = new byte[4096];
		/// <summary>
		/// Holds the text given to SetRemoteHost and is replaced by the resolved address text after
		/// a DNS lookup succeeds. OpenSocket compares it against loopback names.
		/// </summary>
		private string remoteHost = "";
		/// <summary>
		/// Keeps the host text exactly as it was given, even after remoteHost has been overwritten
		/// with the resolved address.
		/// </summary>
		private string remoteHostText = "";
		private int remotePort = 0;
		private string localHost = "";
		private int localPort = 0;
		/// <summary>
		/// True between a successful SetActive(true) and SetActive(false). Most setters read it
		/// under SyncRoot to refuse changes while active.
		/// </summary>
		private bool active = false;
		/// <summary>
		/// On OS major versions below 6, a 65536-byte buffer is requested. Otherwise the value is
		/// 0, which ApplySocketOptions leaves unapplied because it only writes sizes above 2048.
		/// </summary>
		private int inBufferSize = (PlatformInfo.GetOsMajorVersion() < 6 ? 65536 : 0);
		private int outBufferSize = (PlatformInfo.GetOsMajorVersion() < 6 ? 65536 : 0);
		/// <summary>
		/// When false, OnReceive holds a datagram it has already received and waits in 100 ms steps
		/// until this is set back to true or the socket is replaced.
		/// </summary>
		private bool receiveEnabled = true;
		/// <summary>
		/// When true, OpenSocket connects the bound socket to the remote endpoint, and the remote
		/// host and port can then no longer change while active.
		/// </summary>
		private bool connectToRemote = false;
		private bool dontRoute = false;
		protected bool UseIPv6 = false;
		/// <summary>
		/// 0 means IPv4, 1 means IPv6 and 2 means automatic. In automatic mode, the family of a
		/// parsed or resolved address decides UseIPv6.
		/// </summary>
		protected int IPv6Mode = 0;
		/// <summary>
		/// Cleared while a send is in progress and while a would-block send waits on the thread
		/// pool. SendDatagram refuses to send while it is false.
		/// </summary>
		private bool readyToSend = false;
		protected int TimeToLive = 0;
		private bool reuseAddress = false;
		protected bool DontFragment = false;
		protected int QosFlags = 0;
		protected short QosTrafficType = 0;
		protected int MulticastTtl = 0;
		/// <summary>
		/// Released through QosSocketHelper in ReleaseResources whenever it is nonzero.
		/// </summary>
		protected IntPtr ExtraHandle = IntPtr.Zero;
		protected int UserTag = 0;
		protected bool AcceptConnections = false;
		protected int LogLevelValue = 1;
		private AsyncCallback localHostCallback = null;
		private AsyncCallback remoteHostCallback = null;
		private AsyncCallback receiveCallback = null;
		private WaitCallback writableCallback = null;
		/// <summary>
		/// Incremented by each SetLocalHost and SetRemoteHost call and passed as the DNS async
		/// state. A callback whose number no longer matches is ignored, so only the latest lookup
		/// counts.
		/// </summary>
		private int resolveSequence = 0;
		protected Socket ActiveSocket = null;
		protected IPAddress LocalAddress = null;
		protected EndPoint LocalEndPoint = null;
		protected IPAddress RemoteAddress = null;
		protected EndPoint RemoteEndPoint = null;
		/// <summary>
		/// Each receive fills this with the sender's endpoint. BeginReceive resets it to an
		/// any-address endpoint before every receive.
		/// </summary>
		protected EndPoint ReceiveEndPoint = null;
		/// <summary>
		/// Destination address of the last datagram. It is recorded only while capturePacketInfo is
		/// on.
		/// </summary>
		private IPAddress destinationAddress = null;
		/// <summary>
		/// Unknown is -1, so GetAddressFamily falls back to UseIPv6 until the AddressFamily option
		/// sets a nonnegative value.
		/// </summary>
		private AddressFamily addressFamily = System.Net.Sockets.AddressFamily.Unknown;
		private bool capturePacketInfo = false;

		// Methods
		internal UdpSocketControl(object owner)
			: base(owner)
		{
			// Each delegate is built once here and reused for every DNS lookup, receive and
			// writable wait.
			this.localHostCallback = new AsyncCallback(this.OnHostResolved);
			this.remoteHostCallback = new AsyncCallback(this.OnRemoteHostResolved);
			this.receiveCallback = new AsyncCallback(this.OnReceive);
			this.writableCallback = new WaitCallback(this.WaitUntilWritable);
		}

		public virtual void Reset()
		{
			this.ClearState();
		}

		/// <summary>
		/// Restores the settings to their defaults. ActiveSocket is only set to null, not shut down
		/// or closed. IPv6Mode, DontFragment, AcceptConnections, remoteHostText and LogLevelValue
		/// keep their current values.
		/// </summary>
		protected internal virtual void ClearState()
		{
			this.maxPacketSize = 0x1000;
			this.receiveBuffer = new byte[0x1000];
			this.remoteHost = "";
			this.remotePort = 0;
			this.localHost = "";
			this.localPort = 0;
			this.active = false;
			this.inBufferSize = (PlatformInfo.GetOsMajorVersion() < 6 ? 0x10000 : 0);
			this.outBufferSize = (PlatformInfo.GetOsMajorVersion() < 6 ? 0x10000 : 0);
			this.receiveEnabled = true;
			this.connectToRemote = false;
			this.dontRoute = false;
			this.UseIPv6 = false;
			this.readyToSend = false;
			this.TimeToLive = 0;
			this.reuseAddress = false;
			this.QosFlags = 0;
			this.QosTrafficType = 0;
			this.MulticastTtl = 0;
			this.ExtraHandle = IntPtr.Zero;
			this.UserTag = 0;
			this.resolveSequence = 0;
			this.ActiveSocket = null;
			this.LocalAddress = null;
			this.LocalEndPoint = null;
			this.RemoteAddress = null;
			this.RemoteEndPoint = null;
			this.ReceiveEndPoint = null;
			this.destinationAddress = null;
			this.addressFamily = System.Net.Sockets.AddressFamily.Unknown;
			this.capturePacketInfo = false;
		}

		/// <summary>
		/// Releases the base resources first, then the QoS handle if one is held. The handle is
		/// passed by reference to the helper.
		/// </summary>
		public override void ReleaseResources(bool disposing)
		{
			base.ReleaseResources(disposing);
			if (this.ExtraHandle != IntPtr.Zero)
			{
				QosSocketHelper.ReleaseQosHandle(ref this.ExtraHandle);
			}
		}

		/// <summary>
		/// Maps an option name to a getter or setter. A query returns the current value as text, a
		/// set returns an empty string, and names that match nothing here go to the base class. For
		/// example, setting MaxPacketSize calls SetMaxPacketSize, which throws while the control is
		/// active.
		/// </summary>
		protected internal override string ResolveOption(OptionReader option)
		{
			string result;
			if (option.Matches("MaxPacketSize") || option.Matches("MaxMessageSize"))
			{
				if (!option.IsQuery())
				{
					this.SetMaxPacketSize(option.IntValue());
					result = "";
				}
				else
				{
					result = this.GetMaxPacketSize().ToString();
				}
			}
			else if (option.Matches("InBufferSize"))
			{
				if (!option.IsQuery())
				{
					this.SetInBufferSize(option.IntValue());
					result = "";
				}
				else
				{
					result = this.GetInBufferSize().ToString();
				}
			}
			else if (option.Matches("OutBufferSize"))
			{
				if (!option.IsQuery())
				{
					this.SetOutBufferSize(option.IntValue());
					result = "";
				}
				else
				{
					result = this.GetOutBufferSize().ToString();
				}
			}
			else if (option.Matches("AbsoluteTimeout"))
			{
				if (!option.IsQuery())
				{
					base.SetAbsoluteTimeout(option.BoolValue());
					result = "";
				}
				else
				{
					result = base.GetAbsoluteTimeout().ToString();
				}
			}
			else if (option.Matches("TimeToLive"))
			{
				if (option.IsQuery())
				{
					result = this.GetTimeToLive().ToString();
				}
				else
				{
					this.SetTimeToLive(option.IntValue());
					result = "";
				}
			}
			else if (option.Matches("QOSFlags"))
			{
				if (!option.IsQuery())
				{
					this.SetQosFlags(option.IntValue());
					result = "";
				}
				else
				{
					result = this.GetQosFlags().ToString();
				}
			}
			else if (option.Matches("ShareLocalPort"))
			{
				if (!option.IsQuery())
				{
					this.SetReuseAddress(option.BoolValue());
					result = "";
				}
				else
				{
					result = this.GetReuseAddress().ToString();
				}
			}
			else if (option.Matches("SocketHandle"))
			{
				if (!option.IsQuery())
				{
					this.AttachSocket(option.StringValue());
					result = "";
				}
				else
				{
					// string.Concat of a single object returns its ToString text, or an empty
					// string when no socket is held.
					result = string.Concat(this.GetSocket());
				}
			}
			else if (option.Matches("UseIPv6"))
			{
				if (option.IsQuery())
				{
					result = this.UseIPv6.ToString();
				}
				else
				{
					// The text "2" selects automatic family selection. Any other value is read as
					// a boolean, giving mode 1 or mode 0.
					if (option.StringValue().Trim().Equals("2"))
					{
						this.UseIPv6 = true;
						this.IPv6Mode = 2;
					}
					else
					{
						this.UseIPv6 = option.BoolValue();
						this.IPv6Mode = (this.UseIPv6 ? 1 : 0);
					}
					result = "";
				}
			}
			else if (option.Matches("QOSTrafficType"))
			{
				if (option.IsQuery())
				{
					result = this.QosTrafficType.ToString();
				}
				else
				{
					// The named traffic types map to 0 through 5. Any other text is read as an
					// integer and narrowed to short.
					if (StringUtil.EqualsIgnoreCase(option.StringValue(), "BestEffort"))
					{
						this.QosTrafficType = 0;
					}
					else if (StringUtil.EqualsIgnoreCase(option.StringValue(), "Background"))
					{
						this.QosTrafficType = 1;
					}
					else if (StringUtil.EqualsIgnoreCase(option.StringValue(), "ExcellentEffort"))
					{
						this.QosTrafficType = 2;
					}
					else if (StringUtil.EqualsIgnoreCase(option.StringValue(), "AudioVideo"))
					{
						this.QosTrafficType = 3;
					}
					else if (StringUtil.EqualsIgnoreCase(option.StringValue(), "Voice"))
					{
						this.QosTrafficType = 4;
					}
					else if (StringUtil.EqualsIgnoreCase(option.StringValue(), "Control"))
					{
						this.QosTrafficType = 5;
					}
					else
					{
						this.QosTrafficType = (short)option.IntValue();
					}
					result = "";
				}
			}
			else if (option.Matches("CaptureIPPacketInfo"))
			{
				if (option.IsQuery())
				{
					result = (this.capturePacketInfo ? "True" : "False");
				}
				else
				{
					// Read by BeginReceive, so the change applies from the next receive onward:
					// that receive uses either the call that returns packet information or the
					// plain receive-from call.
					this.capturePacketInfo = option.BoolValue();
					result = "";
				}
			}
			else if (option.Matches("DestinationAddress"))
			{
				if (option.IsQuery())
				{
					string text = ((this.destinationAddress == null) ? "" : this.destinationAddress.ToString());
					result = text;
				}
				else
				{
					result = "";
				}
			}
			else if (option.Matches(""))
			{
				if (option.IsQuery())
				{
					result = this.MulticastTtl.ToString();
				}
				else
				{
					this.MulticastTtl = option.IntValue();
					result = "";
				}
			}
			else if (option.Matches("LocalHost"))
			{
				if (option.IsQuery())
				{
					// While active, this reports the address the socket is actually bound to.
					// Otherwise it reports GetLocalHostName, not the stored localHost.
					result = this.GetLocalHostAddress();
				}
				else
				{
					this.SetLocalHost(option.StringValue());
					result = "";
				}
			}
			else if (option.Matches("LocalPort"))
			{
				if (option.IsQuery())
				{
					result = this.GetLocalPort().ToString();
				}
				else
				{
					this.SetLocalPort(option.IntValue());
					result = "";
				}
			}
			else if (option.Matches("LogLevel"))
			{
				if (option.IsQuery())
				{
					result = this.GetLogLevel().ToString();
				}
				else
				{
					this.SetLogLevel(option.IntValue());
					result = "";
				}
			}
			else if (option.Matches("AddressFamily"))
			{
				if (option.IsQuery())
				{
					result = ((int)this.addressFamily).ToString();
				}
				else
				{
					// The integer is cast without any check. Any nonnegative value overrides
					// UseIPv6 in GetAddressFamily when OpenSocket next creates a socket.
					this.addressFamily = (AddressFamily)option.IntValue();
					result = "";
				}
			}
			else if (option.Matches("DontFragment"))
			{
				if (option.IsQuery())
				{
					result = (this.DontFragment ? "True" : "False");
				}
				else
				{
					// Only OpenSocket reads this, so the change applies on the next activation.
					this.DontFragment = option.BoolValue();
					result = "";
				}
			}
			else
			{
				result = base.ResolveOption(option);
			}
			return result;
		}

		/// <summary>
		/// Under SyncRoot, closes the current socket when active and then stores the given object
		/// as the socket. The active flag is not changed. OpenSocket later finds a non-null
		/// ActiveSocket and copies its endpoints instead of creating and binding a new socket.
		/// </summary>
		internal void AttachSocket(object socket)
		{
			bool lockTaken = false;
			object syncRoot = null;
			try
			{
				Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
				if (this.active)
				{
					this.CloseSocket();
				}
				this.ActiveSocket = (Socket)socket;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		internal object GetSocket()
		{
			object socket = this.ActiveSocket;
			return socket;
		}

		/// <summary>
		/// Sends the whole array as one datagram to the remote endpoint.
		/// </summary>
		internal void SendBytes(byte[] data)
		{
			this.SendDatagram(data, 0, data.Length);
		}

		/// <summary>
		/// While active, refreshes the cached value from the socket, at the IPv6 or IP level to
		/// match the socket's family. A failed read is ignored and the cached value is returned.
		/// </summary>
		internal virtual int GetTimeToLive()
		{
			int ttl;
			if (this.active)
			{
				try
				{
					this.TimeToLive = (int)this.ActiveSocket.GetSocketOption((this.ActiveSocket.AddressFamily == AddressFamily.InterNetworkV6) ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.IpTimeToLive);
				}
				catch
				{
				}
			}
			ttl = this.TimeToLive;
			return ttl;
		}

		/// <summary>
		/// Values outside 0 to 255 are cached as 255; for example, both 300 and -1 cache 255. While
		/// active and the argument is nonzero, the argument is written to the socket. A failure is
		/// wrapped in a NetworkException with the code's own message.
		/// </summary>
		internal virtual void SetTimeToLive(int value)
		{
			checked
			{
				this.TimeToLive = ((value >= 0 && value <= 0xFF) ? value : 0xFF);
				if (this.active && value != 0)
				{
					try
					{
						this.ActiveSocket.SetSocketOption((this.ActiveSocket.AddressFamily == AddressFamily.InterNetworkV6) ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.IpTimeToLive, value);
					}
					catch (Exception ex)
					{
						string text = "Could not set TimetoLive: " + NetworkException.DescribeException(ex);
						throw new NetworkException(0x2BC, text);
					}
				}
			}
		}

		/// <summary>
		/// Same refresh pattern as GetTimeToLive, using the TypeOfService option.
		/// </summary>
		internal int GetQosFlags()
		{
			int flags;
			if (this.active)
			{
				try
				{
					this.QosFlags = (int)this.ActiveSocket.GetSocketOption((this.ActiveSocket.AddressFamily == AddressFamily.InterNetworkV6) ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService);
				}
				catch
				{
				}
			}
			flags = this.QosFlags;
			return flags;
		}

		/// <summary>
		/// The value is cached before the socket write, so it is kept even when the write fails. It
		/// is only written to the socket while active, and ApplySocketOptions applies it on the
		/// next activation.
		/// </summary>
		internal void SetQosFlags(int value)
		{
			checked
			{
				try
				{
					this.QosFlags = value;
					if (this.active)
					{
						this.ActiveSocket.SetSocketOption((this.ActiveSocket.AddressFamily == AddressFamily.InterNetworkV6) ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, value);
					}
				}
				catch (Exception ex)
				{
					string text = "Could not set QOSFlags: " + NetworkException.DescribeException(ex);
					throw new NetworkException(0x2BC, text);
				}
			}
		}

		/// <summary>
		/// Runs the base close and then closes the socket, both under SyncRoot. The active flag is
		/// left as it is.
		/// </summary>
		internal override void Close()
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					base.Close();
					this.CloseSocket();
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		/// <summary>
		/// true opens the socket and throws if the control is already active. false closes the
		/// socket only if it is active. active is assigned after OpenSocket returns, so if
		/// OpenSocket throws, active stays false. IsActive takes SyncRoot again, which Monitor
		/// allows on the same thread.
		/// </summary>
		public virtual void SetActive(bool value)
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (value)
					{
						if (this.IsActive())
						{
							throw new NetworkException(0x68, "Control is already Active.");
						}
						this.OpenSocket();
					}
					else if (this.IsActive())
					{
						this.CloseSocket();
					}
					this.active = value;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		public virtual bool IsActive()
		{
			bool result;
			bool isActive;
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					isActive = this.active;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
				result = isActive;
			}
			return result;
		}

		/// <summary>
		/// Each option is tried on its own. When a write fails, the field is refreshed from the
		/// socket's actual value, so the getters report what is in effect. Buffer sizes of 2048 or
		/// less, including the default 0, are left at the system value. The broadcast step at the
		/// end has no catch, so its errors reach OpenSocket, which closes the socket.
		/// </summary>
		protected virtual void ApplySocketOptions()
		{
			checked
			{
				try
				{
					if (this.inBufferSize > 2048)
					{
						this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, this.inBufferSize);
					}
				}
				catch
				{
					try
					{
						this.inBufferSize = (int)this.ActiveSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer);
					}
					catch
					{
					}
				}
				try
				{
					if (this.outBufferSize > 2048)
					{
						this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, this.outBufferSize);
					}
				}
				catch
				{
					try
					{
						this.outBufferSize = (int)this.ActiveSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer);
					}
					catch
					{
					}
				}
				try
				{
					if (this.dontRoute)
					{
						this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, this.dontRoute);
					}
				}
				catch
				{
					try
					{
						this.dontRoute = (bool)this.ActiveSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute);
					}
					catch
					{
					}
				}
				try
				{
					this.ActiveSocket.SetSocketOption((this.ActiveSocket.AddressFamily == AddressFamily.InterNetworkV6) ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService, this.QosFlags);
				}
				catch
				{
					try
					{
						this.QosFlags = (int)this.ActiveSocket.GetSocketOption(this.UseIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.TypeOfService);
					}
					catch
					{
					}
				}
				try
				{
					// Goes through SetTimeToLive, which clamps the cached value and writes only
					// nonzero values. If it throws, the cached value is read back from the socket.
					this.SetTimeToLive(this.TimeToLive);
				}
				catch
				{
					this.TimeToLive = this.GetTimeToLive();
				}
				int num = (int)this.ActiveSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast);
				bool flag = num != 0;
				if (flag != this.IsBroadcast())
				{
					this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, this.IsBroadcast() ? 1 : 0);
				}
			}
		}

		/// <summary>
		/// Subclasses return true to bind IPv6 sockets to the address from FindLinkLocalAddress
		/// instead of IPv6Any.
		/// </summary>
		protected virtual bool AllowLinkLocalBinding()
		{
			return false;
		}

		/// <summary>
		/// When the remote address has a scope id, returns the first local address with the same
		/// scope id. Otherwise returns the first address whose text starts with "f", skipping text
		/// that ends in "::1", contains "::1%" or starts with "fe80::5efe". Throws when nothing
		/// matches. Example: a remote fe80::1%3 has scope 3, so a local fe80::abcd%3 would be
		/// chosen.
		/// </summary>
		protected IPAddress FindLinkLocalAddress()
		{
			checked
			{
				long scopeId = (this.RemoteAddress == null) ? 0L : this.RemoteAddress.ScopeId;
				ArrayList arrayList = AddressHelper.GetLocalAddresses(true);
				if (scopeId > 0L)
				{
					for (int num = 0; num < arrayList.Count; num++)
					{
						IPAddress iPAddress = (IPAddress)arrayList[num];
						if (scopeId == iPAddress.ScopeId)
						{
							return iPAddress;
						}
					}
				}
				else
				{
					for (int num4 = 0; num4 < arrayList.Count; num4++)
					{
						IPAddress iPAddress2 = (IPAddress)arrayList[num4];
						string text = iPAddress2.ToString();
						if (text.StartsWith("f", StringComparison.Ordinal))
						{
							if (!text.EndsWith("::1", StringComparison.Ordinal))
							{
								if (text.IndexOf("::1%", StringComparison.Ordinal) <= -1)
								{
									if (!text.StartsWith("fe80::5efe", StringComparison.Ordinal))
									{
										return iPAddress2;
									}
								}
							}
						}
					}
				}
				throw new NetworkException(0x76, "Could not find a valid IPv6 link local address.");
			}
		}

		protected virtual bool IsSendAllowed()
		{
			return true;
		}

		protected bool IsBroadcast()
		{
			bool result = object.ReferenceEquals(this.RemoteAddress, IPAddress.Broadcast);
			return result;
		}

		/// <summary>
		/// Builds the endpoint once from RemoteAddress and remotePort and keeps it. SetRemoteHost
		/// and SetRemotePort clear it so the next send rebuilds it. Throws when there is no address
		/// or the port is 0.
		/// </summary>
		protected virtual void ResolveRemoteEndPoint()
		{
			checked
			{
				if (this.RemoteEndPoint == null)
				{
					if (this.RemoteAddress == null)
					{
						throw new NetworkException(0x66, "The RemoteHost address is invalid.");
					}
					if (this.remotePort == 0)
					{
						string errDesc = "RemotePort can't be zero. Please specify a valid service port number.";
						throw new NetworkException(0x74, errDesc);
					}
					this.RemoteEndPoint = new IPEndPoint(this.RemoteAddress, this.remotePort);
				}
			}
		}

		/// <summary>
		/// With IPv6 this returns an empty string, which SetLocalHost treats as no host, so
		/// OpenSocket binds to IPv6Any or a link-local address. Otherwise it returns the machine's
		/// DNS name, which SetLocalHost then resolves.
		/// </summary>
		protected virtual string GetLocalHostName()
		{
			string result;
			if (this.UseIPv6)
			{
				result = "";
			}
			else
			{
				result = Dns.GetHostName();
			}
			return result;
		}

		/// <summary>
		/// A nonnegative addressFamily always wins. Unknown (-1) falls back to IPv6 or IPv4
		/// according to UseIPv6.
		/// </summary>
		protected virtual AddressFamily GetAddressFamily()
		{
			checked
			{
				AddressFamily result;
				if (this.addressFamily >= (AddressFamily)0)
				{
					result = this.addressFamily;
				}
				else if (this.UseIPv6)
				{
					result = AddressFamily.InterNetworkV6;
				}
				else
				{
					result = AddressFamily.InterNetwork;
				}
				return result;
			}
		}

		/// <summary>
		/// Together with GetProtocolType, this is a subclass hook for the kind of socket OpenSocket
		/// creates. OpenSocket also checks the protocol for IcmpV6.
		/// </summary>
		protected virtual SocketType GetSocketType()
		{
			SocketType result = SocketType.Dgram;
			return result;
		}

		protected virtual ProtocolType GetProtocolType()
		{
			ProtocolType result = ProtocolType.Udp;
			return result;
		}

		/// <summary>
		/// Without an attached socket, this creates one and sets ReuseAddress, DontFragment and
		/// AcceptConnection, which must come before Bind. It then picks the local address, binds to
		/// LocalAddress and localPort (port 0 lets the system choose), applies the options and
		/// connects if requested. With an attached socket, it only copies that socket's endpoints.
		/// In both cases it then switches to non-blocking mode, allocates the buffer, starts
		/// receiving and allows sends. Any failure closes the socket and rethrows the error wrapped
		/// in a NetworkException.
		/// </summary>
		protected virtual void OpenSocket()
		{
			checked
			{
				try
				{
					if (this.ActiveSocket == null)
					{
						this.ActiveSocket = new Socket(this.GetAddressFamily(), this.GetSocketType(), this.GetProtocolType());
						// For IcmpV6 with AcceptConnections, the socket is created again with
						// ProtocolType.IP and the new one is kept.
						if (this.GetAddressFamily() == AddressFamily.InterNetworkV6 && this.GetProtocolType() == ProtocolType.IcmpV6 && this.AcceptConnections)
						{
							this.ActiveSocket = new Socket(this.GetAddressFamily(), this.GetSocketType(), ProtocolType.IP);
						}
						if (this.reuseAddress)
						{
							this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
						}
						if (this.DontFragment)
						{
							this.ActiveSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DontFragment, 1);
						}
						if (this.AcceptConnections)
						{
							this.ActiveSocket.SetSocketOption((this.GetAddressFamily() == AddressFamily.InterNetworkV6) ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP, SocketOptionName.AcceptConnection, 1);
						}
						if (this.LocalAddress == null && this.localHost.Length == 0)
						{
							if (this.remoteHost.Equals("127.0.0.1") || this.remoteHost.Equals("localhost"))
							{
								this.SetLocalHost("127.0.0.1");
							}
							else if (this.UseIPv6 && (this.remoteHost.Equals("::1") || this.remoteHost.Equals("0:0:0:0:0:0:0:1")))
							{
								this.SetLocalHost("::1");
							}
							else
							{
								// active is still false at this point, so SetLocalHost does not
								// reject the change even though SetActive is in progress.
								this.SetLocalHost(this.GetLocalHostName());
							}
						}
						// Covers the empty name that GetLocalHostName returns under IPv6. It also
						// covers a LocalAddress cleared in automatic mode because its family did
						// not match the remote address.
						if (this.LocalAddress == null)
						{
							if (this.UseIPv6)
							{
								if (this.AllowLinkLocalBinding())
								{
									this.LocalAddress = this.FindLinkLocalAddress();
								}
								else
								{
									this.LocalAddress = IPAddress.IPv6Any;
								}
							}
							else
							{
								this.LocalAddress = IPAddress.Any;
							}
						}
						this.LocalEndPoint = new IPEndPoint(this.LocalAddress, this.localPort);
						this.ActiveSocket.Bind(this.LocalEndPoint);
						this.ApplySocketOptions();
						if (this.connectToRemote)
						{
							this.ResolveRemoteEndPoint();
							this.ActiveSocket.Connect(this.RemoteEndPoint);
						}
					}
					else
					{
						this.LocalEndPoint = this.ActiveSocket.LocalEndPoint;
						this.RemoteEndPoint = this.ActiveSocket.RemoteEndPoint;
					}
					// Non-blocking mode makes SendTo report would-block instead of waiting, and
					// SendDatagram passes that case to WaitUntilWritable.
					this.ActiveSocket.Blocking = false;
					this.ReceiveEndPoint = null;
					// Reallocated here so a MaxPacketSize set while inactive takes effect.
					this.receiveBuffer = new byte[this.maxPacketSize];
					this.BeginReceive();
					this.readyToSend = true;
				}
				catch (Exception ex)
				{
					this.CloseSocket();
					throw new NetworkException(ex);
				}
			}
		}

		/// <summary>
		/// Failures of Shutdown and Close are ignored, so the fields are always reset. Once
		/// ActiveSocket is null, pending OnReceive callbacks see their socket as stale. The active
		/// flag is not changed here.
		/// </summary>
		protected virtual void CloseSocket()
		{
			checked
			{
				bool flag = this.ActiveSocket != null;
				if (flag)
				{
					try
					{
						this.ActiveSocket.Shutdown(SocketShutdown.Both);
					}
					catch
					{
					}
					try
					{
						this.ActiveSocket.Close();
					}
					catch
					{
					}
				}
				this.ActiveSocket = null;
				this.readyToSend = false;
			}
		}

		/// <summary>
		/// Rejected while active, because only OpenSocket reads this flag.
		/// </summary>
		internal void SetConnectToRemote(bool value)
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active)
					{
						throw new NetworkException(0x75, "Cannot change the property while control is Active.");
					}
					this.connectToRemote = value;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal bool GetConnectToRemote()
		{
			bool connect = this.connectToRemote;
			return connect;
		}

		/// <summary>
		/// Rejected while active. There is no range check; the value becomes the buffer length and
		/// receive count at the next OpenSocket.
		/// </summary>
		internal void SetMaxPacketSize(int value)
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active)
					{
						throw new NetworkException(0x70, "Cannot change the MaxPacketSize while control is Active.");
					}
					this.maxPacketSize = value;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal int GetMaxPacketSize()
		{
			int size = this.maxPacketSize;
			return size;
		}

		/// <summary>
		/// A null array or a count of 0 returns without sending. readyToSend is checked before
		/// active, so either condition raises its own error. On would-block, readyToSend stays
		/// false and a thread-pool item polls the socket, so every later send reports would-block
		/// until the socket is writable. Any other error restores readyToSend before rethrowing.
		/// </summary>
		internal virtual void SendDatagram(byte[] data, int offset, int count)
		{
			checked
			{
				bool lockTaken;
				if (data != null)
				{
					if (count != 0)
					{
						lockTaken = false;
						object syncRoot = null;
						try
						{
							Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
							if (!this.readyToSend)
							{
								throw new NetworkException(0x87, "Operation would block.");
							}
							if (!this.active)
							{
								throw new NetworkException(0x6D, "Control must be Active for this operation.");
							}
							try
							{
								this.readyToSend = false;
								this.ResolveRemoteEndPoint();
								this.ActiveSocket.SendTo(data, offset, count, SocketFlags.None, this.RemoteEndPoint);
								base.OnBytesTransferred(count);
								this.readyToSend = true;
							}
							catch (Exception ex)
							{
								// 10035 is the Winsock would-block code, which occurs because
								// OpenSocket makes the socket non-blocking.
								if (ex is SocketException && NetworkException.GetSocketErrorCode(ex) == 10035)
								{
									// The current socket is passed so that WaitUntilWritable can
									// tell whether it has been replaced in the meantime.
									ThreadPool.QueueUserWorkItem(this.writableCallback, this.ActiveSocket);
									throw new NetworkException(0x87, "Operation would block.");
								}
								this.readyToSend = true;
								throw new NetworkException(ex);
							}
						}
						finally
						{
							if (lockTaken)
							{
								Monitor.Exit(syncRoot);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on the thread pool. The polling loop holds no lock: each pass polls for writability
		/// for up to 10000 microseconds (10 ms) and then calls WaitForEvent(1), and exceptions are
		/// ignored. Once the socket is writable, it checks under SyncRoot that the socket is still
		/// current. If so, it sets readyToSend, calls OnConnected and wakes any waiters.
		/// </summary>
		private void WaitUntilWritable(object socket)
		{
			checked
			{
				if (this.ActiveSocket != null)
				{
					if (socket == this.ActiveSocket)
					{
						while (!this.readyToSend)
						{
							try
							{
								this.readyToSend = this.ActiveSocket.Poll(10000, SelectMode.SelectWrite);
								base.WaitForEvent(1);
							}
							catch
							{
							}
						}
						bool lockTaken = false;
						object syncRoot = null;
						try
						{
							Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
							if (socket == this.ActiveSocket)
							{
								this.readyToSend = true;
								try
								{
									this.OnConnected();
								}
								catch
								{
								}
								SyncHelper.PulseAll(base.SyncRoot);
							}
						}
						finally
						{
							if (lockTaken)
							{
								Monitor.Exit(syncRoot);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A null or empty array returns without sending.
		/// </summary>
		internal virtual void SendNonEmpty(byte[] data)
		{
			checked
			{
				bool flag = data != null;
				if (flag)
				{
					bool flag2 = data.Length != 0;
					if (flag2)
					{
						this.SendDatagram(data, 0, data.Length);
					}
				}
			}
		}

		public bool GetReuseAddress()
		{
			bool reuse = this.reuseAddress;
			return reuse;
		}

		/// <summary>
		/// Takes effect only when OpenSocket creates a new socket, because the option is set before
		/// Bind.
		/// </summary>
		public void SetReuseAddress(bool value)
		{
			this.reuseAddress = value;
		}

		public override int GetLogLevel()
		{
			int level = this.LogLevelValue;
			return level;
		}

		public override void SetLogLevel(int value)
		{
			this.LogLevelValue = value;
		}

		/// <summary>
		/// While active, values above 2048 are written to the socket first, and a failed write
		/// throws without changing the cached value. Values of 2048 or less are cached but not
		/// applied. Example: 1024 while active stores 1024, and the socket keeps its current buffer
		/// size.
		/// </summary>
		internal void SetInBufferSize(int value)
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active)
					{
						try
						{
							if (value > 2048)
							{
								this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, value);
							}
						}
						catch (Exception ex)
						{
							string text = "Could not set InBufferSize: " + NetworkException.DescribeException(ex);
							throw new NetworkException(0x2BC, text);
						}
					}
					this.inBufferSize = value;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal int GetInBufferSize()
		{
			int size = this.inBufferSize;
			return size;
		}

		/// <summary>
		/// Same rules as SetInBufferSize, applied to the send buffer.
		/// </summary>
		internal void SetOutBufferSize(int value)
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active)
					{
						try
						{
							if (value > 2048)
							{
								this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, value);
							}
						}
						catch (Exception ex)
						{
							string text = "Could not set OutBufferSize: " + NetworkException.DescribeException(ex);
							throw new NetworkException(0x2BC, text);
						}
					}
					this.outBufferSize = value;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal int GetOutBufferSize()
		{
			int size = this.outBufferSize;
			return size;
		}

		/// <summary>
		/// Rejected while active. It increments resolveSequence so that any lookup still running is
		/// ignored, and clears the address and endpoint. A null or empty host leaves LocalAddress
		/// null for OpenSocket to fill in. A literal IP is parsed directly, and in automatic mode
		/// its family sets UseIPv6. A name starts an asynchronous DNS lookup, and this thread waits
		/// in 100 ms steps until LocalAddress is set.
		/// </summary>
		internal void SetLocalHost(string host)
		{
			checked
			{
				object syncRoot = null;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active)
					{
						throw new NetworkException(0x6B, "Cannot change the LocalHost while control is Active.");
					}
					int num = this.resolveSequence + 1;
					this.resolveSequence = num;
					this.LocalAddress = null;
					this.LocalEndPoint = null;
					this.localHost = ((host == null) ? "" : host);
					bool isEmpty = this.localHost.Length == 0;
					if (!isEmpty)
					{
						bool parsed = IPAddress.TryParse(host, out this.LocalAddress);
						if (parsed)
						{
							bool autoMode = this.IPv6Mode == 2;
							if (autoMode)
							{
								this.UseIPv6 = (this.LocalAddress.AddressFamily == AddressFamily.InterNetworkV6);
							}
						}
						else
						{
							this.ClearPendingError();
							Dns.BeginGetHostEntry(this.localHost, this.localHostCallback, this.resolveSequence);
							while (this.LocalAddress == null)
							{
								base.WaitForEvent(100);
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal void OnHostResolved(IAsyncResult result)
		{
			checked
			{
				object syncRoot = null;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					bool isCurrent = this.resolveSequence.Equals(result.AsyncState);
					if (isCurrent)
					{
						try
						{
							IPHostEntry hostEntry = Dns.EndGetHostEntry(result);
							this.LocalAddress = hostEntry.AddressList[0];
							for (int num = 0; num < hostEntry.AddressList.Length; num++)
							{
								if (hostEntry.AddressList[num].AddressFamily == (this.UseIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
								{
									this.LocalAddress = hostEntry.AddressList[num];
									break;
								}
							}
							bool autoMode = this.IPv6Mode == 2;
							if (autoMode)
							{
								this.UseIPv6 = (this.LocalAddress.AddressFamily == AddressFamily.InterNetworkV6);
							}
							// localHost is replaced with the address text, so a later read shows
							// the address rather than the name.
							this.localHost = this.LocalAddress.ToString();
						}
						catch (Exception ex)
						{
							this.PendingError = new NetworkException(ex);
						}
						SyncHelper.PulseAll(base.SyncRoot);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal string GetLocalHostAddress()
		{
			bool lockTaken = false;
			object syncRoot = null;
			string result;
			try
			{
				Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
				bool hasSocket = this.active && this.ActiveSocket != null;
				if (hasSocket)
				{
					result = ((IPEndPoint)this.ActiveSocket.LocalEndPoint).Address.ToString();
				}
				else
				{
					result = this.GetLocalHostName();
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		/// <summary>
		/// Rejected while active. It clears LocalEndPoint so the next bind uses the new port.
		/// </summary>
		internal void SetLocalPort(int value)
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active)
					{
						throw new NetworkException(0x6A, "Cannot change the LocalPort at this time. A connection is in progress.");
					}
					this.LocalEndPoint = null;
					this.localPort = value;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		/// <summary>
		/// While active, this reads the port from the bound socket, so after binding to port 0 it
		/// reports the port the system assigned.
		/// </summary>
		internal int GetLocalPort()
		{
			bool lockTaken = false;
			object syncRoot = null;
			int result;
			try
			{
				Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
				if (this.active)
				{
					checked
					{
						result = ((IPEndPoint)this.ActiveSocket.LocalEndPoint).Port;
					}
				}
				else
				{
					result = this.localPort;
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return result;
		}

		/// <summary>
		/// Allowed while active unless the socket is in connected mode. Like SetLocalHost, it
		/// increments resolveSequence and clears the cached address and endpoint. With a socket
		/// present, broadcast is turned off first and turned back on only for the exact broadcast
		/// text. A name waits until either an address or a PendingError is set, so a failed lookup
		/// also ends the wait.
		/// </summary>
		public virtual void SetRemoteHost(string host)
		{
			checked
			{
				object syncRoot = null;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active && this.connectToRemote)
					{
						throw new NetworkException(101, "Cannot change the RemoteHost at this time. A connection is in progress.");
					}
					int num = this.resolveSequence + 1;
					this.resolveSequence = num;
					this.RemoteAddress = null;
					this.RemoteEndPoint = null;
					this.remoteHost = ((host == null) ? "" : host);
					this.remoteHostText = this.remoteHost;
					bool isEmpty = this.remoteHost.Length == 0;
					if (!isEmpty)
					{
						bool hasSocket = this.ActiveSocket != null;
						if (hasSocket)
						{
							int num2 = (int)this.ActiveSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast);
							bool broadcastOn = num2 != 0;
							if (broadcastOn)
							{
								this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 0);
							}
						}
						// Only this exact text is treated as broadcast and gets the shared
						// IPAddress.Broadcast instance.
						bool isBroadcast = host.Equals("255.255.255.255");
						if (isBroadcast)
						{
							this.RemoteAddress = IPAddress.Broadcast;
							bool hasSocket2 = this.ActiveSocket != null;
							if (hasSocket2)
							{
								int num2 = (int)this.ActiveSocket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast);
								bool broadcastOff = num2 != 1;
								if (broadcastOff)
								{
									this.ActiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
								}
							}
						}
						else
						{
							bool parsed = IPAddress.TryParse(this.remoteHost, out this.RemoteAddress);
							if (parsed)
							{
								bool autoMode = this.IPv6Mode == 2;
								if (autoMode)
								{
									this.UseIPv6 = (this.RemoteAddress.AddressFamily == AddressFamily.InterNetworkV6);
									bool familyMismatch = this.LocalAddress != null && this.LocalAddress.AddressFamily != this.RemoteAddress.AddressFamily;
									if (familyMismatch)
									{
										this.LocalAddress = null;
									}
								}
							}
							else
							{
								this.PendingError = null;
								Dns.BeginGetHostEntry(this.remoteHost, this.remoteHostCallback, this.resolveSequence);
								while (this.RemoteAddress == null && this.PendingError == null)
								{
									base.WaitForEvent(100);
								}
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		/// <summary>
		/// Unlike OnHostResolved, there is no fallback to the first address: only the wanted family
		/// is accepted. When nothing matches, the throw inside the try is stored in PendingError,
		/// which ends SetRemoteHost's wait. Example: a host with only IPv4 addresses while UseIPv6
		/// is true yields "IPv6 address not found for specified host."
		/// </summary>
		internal void OnRemoteHostResolved(IAsyncResult result)
		{
			checked
			{
				object syncRoot = null;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					bool isCurrent = this.resolveSequence.Equals(result.AsyncState);
					if (isCurrent)
					{
						try
						{
							IPHostEntry hostEntry = Dns.EndGetHostEntry(result);
							for (int num = 0; num < hostEntry.AddressList.Length; num++)
							{
								if (hostEntry.AddressList[num].AddressFamily == (this.UseIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
								{
									this.RemoteAddress = hostEntry.AddressList[num];
									break;
								}
							}
							bool autoMode = this.IPv6Mode == 2 && this.RemoteAddress != null;
							if (autoMode)
							{
								this.UseIPv6 = (this.RemoteAddress.AddressFamily == AddressFamily.InterNetworkV6);
								bool familyMismatch = this.LocalAddress != null && this.LocalAddress.AddressFamily != this.RemoteAddress.AddressFamily;
								if (familyMismatch)
								{
									this.LocalAddress = null;
								}
							}
							bool notFound = this.RemoteAddress == null;
							if (notFound)
							{
								throw new NetworkException(102, ((this.UseIPv6 ? "IPv6 address" : "Address") + " not found for specified host."));
							}
							// remoteHost is replaced with the resolved address text, while
							// remoteHostText keeps the original name.
							this.remoteHost = this.RemoteAddress.ToString();
						}
						catch (Exception ex)
						{
							this.PendingError = new NetworkException(ex);
						}
						SyncHelper.PulseAll(base.SyncRoot);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal string GetRemoteHost()
		{
			string host = this.remoteHost;
			return host;
		}

		/// <summary>
		/// Clears the cached endpoint so the next send rebuilds it with the new port.
		/// </summary>
		internal void SetRemotePort(int value)
		{
			checked
			{
				bool lockTaken = false;
				object syncRoot = null;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					if (this.active && this.connectToRemote)
					{
						throw new NetworkException(100, "Cannot change the RemotePort at this time. A connection is in progress.");
					}
					this.RemoteEndPoint = null;
					this.remotePort = value;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		internal int GetRemotePort()
		{
			int port = this.remotePort;
			return port;
		}

		/// <summary>
		/// The pulse wakes OnReceive's wait loop so it checks the flag again at once.
		/// </summary>
		public virtual void SetReceiveEnabled(bool value)
		{
			bool lockTaken = false;
			object syncRoot = null;
			try
			{
				Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
				this.receiveEnabled = value;
				SyncHelper.PulseAll(base.SyncRoot);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(syncRoot);
				}
			}
		}

		public virtual bool GetReceiveEnabled()
		{
			bool enabled = this.receiveEnabled;
			return enabled;
		}

		/// <summary>
		/// Loops until a receive has started or the socket is gone. Each failure is reported
		/// through OnError and then retried at once. The socket itself is the async state, so
		/// OnReceive can detect that the socket has been replaced.
		/// </summary>
		internal void BeginReceive()
		{
			checked
			{
				bool started = false;
				while (this.ActiveSocket != null && !started)
				{
					try
					{
						if (this.UseIPv6)
						{
							// The any-address endpoint must match the family of the bound socket,
							// and UseIPv6 decides which one is used.
							this.ReceiveEndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);
						}
						else
						{
							this.ReceiveEndPoint = new IPEndPoint(IPAddress.Any, 0);
						}
						if (this.capturePacketInfo)
						{
							this.ActiveSocket.BeginReceiveMessageFrom(this.receiveBuffer, 0, this.maxPacketSize, SocketFlags.None, ref this.ReceiveEndPoint, this.receiveCallback, this.ActiveSocket);
						}
						else
						{
							this.ActiveSocket.BeginReceiveFrom(this.receiveBuffer, 0, this.maxPacketSize, SocketFlags.None, ref this.ReceiveEndPoint, this.receiveCallback, this.ActiveSocket);
						}
						started = true;
					}
					catch (Exception ex)
					{
						NetworkException ex2 = new NetworkException(ex);
						this.OnError(ex2.GetCode(), ex2.GetDescription());
					}
				}
			}
		}

		/// <summary>
		/// Runs under SyncRoot. A callback for a socket that has since been replaced does nothing
		/// and starts no new receive. Example: a 512-byte datagram with maxPacketSize 4096 is
		/// passed on as a new 512-byte array, so the handler may keep it. After the handler runs,
		/// the loop stops if the socket changed; otherwise BeginReceive starts the next receive.
		/// </summary>
		private void OnReceive(IAsyncResult result)
		{
			checked
			{
				object syncRoot = null;
				bool lockTaken = false;
				try
				{
					Monitor.Enter(syncRoot = base.SyncRoot, ref lockTaken);
					bool isStale = result.AsyncState != this.ActiveSocket;
					if (!isStale)
					{
						try
						{
							int num;
							if (this.capturePacketInfo)
							{
								SocketFlags socketFlags = SocketFlags.None;
								num = this.ActiveSocket.EndReceiveMessageFrom(result, ref socketFlags, ref this.ReceiveEndPoint, out IPPacketInformation packetInformation);
								this.destinationAddress = packetInformation.Address;
							}
							else
							{
								num = this.ActiveSocket.EndReceiveFrom(result, ref this.ReceiveEndPoint);
							}
							while (!this.receiveEnabled)
							{
								SyncHelper.Wait(base.SyncRoot, 100);
								if (result.AsyncState != this.ActiveSocket)
								{
									return;
								}
							}
							// A copy is needed because the next receive overwrites receiveBuffer.
							byte[] array = new byte[num];
							Array.Copy(this.receiveBuffer, 0, array, 0, num);
							base.OnBytesTransferred(num);
							IPEndPoint iPEndPoint = (IPEndPoint)this.ReceiveEndPoint;
							string ipAddress = iPEndPoint.Address.ToString();
							int port = iPEndPoint.Port;
							this.OnDataReceived(array, ipAddress, port);
							if (result.AsyncState != this.ActiveSocket)
							{
								return;
							}
						}
						catch (Exception ex)
						{
							// Exceptions that are not SocketException are dropped silently, and
							// receiving continues.
							if (ex is SocketException)
							{
								int errorCode = ((SocketException)ex).ErrorCode;
								switch (errorCode)
								{
								// The would-block code (10035) and 10038 are ignored. 10054 is
								// reported with the message below, and any other code is reported
								// with the exception's text.
								case 10035:
								case 10038:
									break;
								case 10054:
									this.RaiseError(errorCode, "Destination unreachable (service unavailable?).");
									break;
								default:
									this.RaiseError(errorCode, "Winsock error in recv(): " + ex.Message);
									break;
								}
							}
						}
						this.BeginReceive();
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}
		}

		/// <summary>
		/// Passes the error to OnError, which subclasses override.
		/// </summary>
		public virtual void RaiseError(int code, string description)
		{
			this.OnError(code, description);
		}

		/// <summary>
		/// Override hook. It is called under SyncRoot with a fresh copy of the datagram and the
		/// sender's address and port.
		/// </summary>
		public virtual void OnDataReceived(byte[] abytDatagram, string strSenderIP, int iSenderPort)
		{
		}

		/// <summary>
		/// Override hook, called from WaitUntilWritable once the socket of a blocked send becomes
		/// writable again.
		/// </summary>
		public virtual void OnConnected()
		{
		}

		/// <summary>
		/// Does nothing here. Receive errors and failures to start a receive arrive through this
		/// method.
		/// </summary>
		public override void OnError(int code, string description)
		{
		}
	}
}
