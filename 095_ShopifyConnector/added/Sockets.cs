using System;
using System.Net.Sockets;
using System.Threading;

namespace ShopifyConnector {
	/// <summary>
	/// The base of the part's socket controls: SyncRoot guards their state; WaitForEvent waits a little for the socket's
	/// events; ResolveOption answers the options no control knows (AbsoluteTimeout, here) and refuses the others.
	/// </summary>
	internal abstract class SocketControlBase : IDisposable {
		protected readonly object Owner;
		private readonly object syncRoot = new object();
		private bool absoluteTimeout;

		protected SocketControlBase(object owner) {
			Owner = owner;
		}

		protected object SyncRoot {
			get { return syncRoot; }
		}

		/// <summary>The error met while resolving an address, until it is read.</summary>
		protected NetworkException PendingError;

		protected void ClearPendingError() {
			PendingError = null;
		}

		protected void WaitForEvent(int milliseconds) {
			Thread.Sleep(milliseconds);
		}

		/// <summary>A count of bytes went through the socket.</summary>
		protected void OnBytesTransferred(int count) {
		}

		protected void SetAbsoluteTimeout(bool value) {
			absoluteTimeout = value;
		}

		protected bool GetAbsoluteTimeout() {
			return absoluteTimeout;
		}

		protected internal virtual string ResolveOption(OptionReader option) {
			throw new NetworkException(0x2BC, "Unknown configuration setting: " + option.Name);
		}

		public virtual void ReleaseResources(bool disposing) {
		}

		internal virtual void Close() {
		}

		public abstract int GetLogLevel();

		public abstract void SetLogLevel(int value);

		public abstract void OnError(int code, string description);

		public void Dispose() {
			ReleaseResources(true);
		}
	}

	/// <summary>Wakes or waits on a lock's waiters.</summary>
	internal static class SyncHelper {
		public static void PulseAll(object syncRoot) {
			lock (syncRoot) {
				Monitor.PulseAll(syncRoot);
			}
		}

		public static void Wait(object syncRoot, int milliseconds) {
			lock (syncRoot) {
				Monitor.Wait(syncRoot, milliseconds);
			}
		}
	}

	/// <summary>The addresses of this machine's network interfaces (IPv6 ones, or IPv4 ones).</summary>
	internal static class AddressHelper {
		public static System.Collections.ArrayList GetLocalAddresses(bool ipv6) {
			System.Collections.ArrayList addresses = new System.Collections.ArrayList();
			foreach (System.Net.NetworkInformation.NetworkInterface network in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()) {
				foreach (System.Net.NetworkInformation.UnicastIPAddressInformation address in network.GetIPProperties().UnicastAddresses) {
					if ((address.Address.AddressFamily == AddressFamily.InterNetworkV6) == ipv6) {
						addresses.Add(address.Address);
					}
				}
			}
			return addresses;
		}
	}

	/// <summary>A configuration setting "Name" (a query) or "Name=Value": Matches its name, reads its value.</summary>
	internal class OptionReader {
		public readonly string Name;
		private readonly string value;

		public OptionReader(string setting) {
			int equals = setting.IndexOf('=');
			Name = (equals < 0 ? setting : setting.Substring(0, equals)).Trim();
			value = equals < 0 ? null : setting.Substring(equals + 1).Trim();
		}

		public bool Matches(string name) {
			return StringUtil.xy(Name, name);
		}

		public bool IsQuery() {
			return value == null;
		}

		public int IntValue() {
			return int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public string StringValue() {
			return value;
		}

		public bool BoolValue() {
			return StringUtil.xf(value, false) || value == "1";
		}
	}

	/// <summary>The machine's operating system (its major version: 6 or more for Windows Vista on, the kernel's elsewhere).</summary>
	internal static class PlatformInfo {
		public static int GetOsMajorVersion() {
			return Environment.OSVersion.Version.Major;
		}
	}

	/// <summary>A socket error: its code and description.</summary>
	internal class NetworkException : Exception {
		private readonly int code;

		public NetworkException(int code, string description) : base(description) {
			this.code = code;
		}

		public NetworkException(Exception inner) : base(DescribeException(inner), inner) {
			code = inner is SocketException ? GetSocketErrorCode(inner) : 0x2BC;
		}

		public int GetCode() {
			return code;
		}

		public string GetDescription() {
			return Message;
		}

		public static string DescribeException(Exception error) {
			return error.Message;
		}

		public static int GetSocketErrorCode(Exception error) {
			SocketException socket = error as SocketException;
			return socket == null ? 0 : socket.ErrorCode;
		}
	}
}
