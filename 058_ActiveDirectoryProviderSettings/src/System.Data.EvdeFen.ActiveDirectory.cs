using System;
using System.Net;
using System.IO;
using System.Text;
using EvdeFen.Sql;
namespace ActiveDirectoryProvider.Settings
{
	internal partial class ProxyConnection : ISessionEvents, IAuthEvents, ICacheEvents, IStorageEvents, IDisposable
	{
		private IEventSink sink;
		public ProxyConnection() : this((IEventSink)null)
		{
		}
		public ProxyConnection(IEventSink target) : this(target, (object)null)
		{
		}
		/// <summary>
		/// Every setter below goes through Q, so if creating it throws a ProtocolException, which
		/// is swallowed here, later calls fail with a null reference instead of a wrapped error.
		/// </summary>
		public ProxyConnection(IEventSink target, object owner)
		{
			sink = target;
			try
			{
				// With no owner given, this instance acts as its own owner.
				Q = new ProxySession(this, owner == null ? this : owner);
				Q.b("");
				Q.U(0);
				Q.I("");
				Q.A(0);
				Q.Hw(0);
				Q.d("");
				Q.X(false);
				// The region starts as us-east-1 and the timeout as 60 until the setters change
				// them.
				Q.vb("us-east-1");
				Q.vw("");
				Q.yp(0);
				Q.LQ(60);
			}
			catch (ProtocolException)
			{
			}
		}
		public void Dispose()
		{
			// Q is cleared after disposal so a repeated Dispose is a no-op.
			if (Q != null)
			{
				Q.Dispose();
				Q = null;
			}
		}
		public void SetHost(string value)
		{
			try
			{
				Q.I(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetPort(int value)
		{
			try
			{
				Q.Am().R(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		/// <summary>
		/// Names are matched without regard to case; the codes are not consecutive, as SOCKS4A maps
		/// to 10.
		/// </summary>
		public void SetProxyTypeByName(string value)
		{
			try
			{
				// A null name is raised as a ProtocolException so the catch below wraps it the
				// same way as an unknown name.
				if (value == null)
				{
					throw new ProtocolException("The Enum string value can't be null.");
				}
				switch (value.ToUpper())
				{
				case "NONE":
					SetPort(0);
					break;
				case "TUNNEL":
					SetPort(1);
					break;
				case "SOCKS4":
					SetPort(2);
					break;
				case "SOCKS5":
					SetPort(3);
					break;
				case "SOCKS4A":
					SetPort(10);
					break;
				default:
					throw new ProtocolException("The Enum string value '" + value + "' is invalid.");
				}
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetProxyUser(string value)
		{
			try
			{
				Q.Am().U(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetProxyPassword(string value)
		{
			try
			{
				Q.Am().N(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetProxyProtocol(int value)
		{
			try
			{
				Q.Am().g(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetProxyHost(string value)
		{
			try
			{
				Q.Am().W(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public byte[] GetPayload()
		{
			return Q.l();
		}
		public void SetPayload(byte[] value)
		{
			try
			{
				Q.P(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetSecure(bool value)
		{
			try
			{
				Q.X(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetAuthType(int value)
		{
			try
			{
				Q.Kx().X(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		/// <summary>
		/// BASIC through NEGOTIATE map to the codes 0 to 5 in the order listed here.
		/// </summary>
		public void SetAuthTypeByName(string value)
		{
			try
			{
				if (value == null)
				{
					throw new ProtocolException("The Enum string value can't be null.");
				}
				switch (value.ToUpper())
				{
				case "BASIC":
					this.SetAuthType(0);
					break;
				case "DIGEST":
					this.SetAuthType(1);
					break;
				case "PROPRIETARY":
					this.SetAuthType(2);
					break;
				case "NONE":
					this.SetAuthType(3);
					break;
				case "NTLM":
					this.SetAuthType(4);
					break;
				case "NEGOTIATE":
					this.SetAuthType(5);
					break;
				default:
					throw new ProtocolException("The Enum string value '" + value + "' is invalid.");
				}
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCacheEnabled(bool value)
		{
			try
			{
				Q.Kx().ic(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCacheFolder(string value)
		{
			try
			{
				Q.Kx().Y(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCacheExpiry(int value)
		{
			try
			{
				Q.Kx().V(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCacheKey(string value)
		{
			try
			{
				Q.Kx().T(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCacheLevel(int value)
		{
			try
			{
				Q.Kx().e(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCacheLevelByName(string value)
		{
			try
			{
				if (value == null)
				{
					throw new ProtocolException("The Enum string value can't be null.");
				}
				switch (value.ToUpper())
				{
				case "AUTOMATIC":
					SetCacheLevel(0);
					break;
				case "ALWAYS":
					SetCacheLevel(1);
					break;
				case "NEVER":
					SetCacheLevel(2);
					break;
				case "TUNNEL":
					SetCacheLevel(3);
					break;
				default:
					throw new ProtocolException("The Enum string value '" + value + "' is invalid.");
				}
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCachePrefix(string value)
		{
			try
			{
				Q.Kx().iO(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetRegion(string value)
		{
			try
			{
				Q.vb(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetStorageProvider(int value)
		{
			try
			{
				Q.vG(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		/// <summary>
		/// Providers are numbered 0 to 12 in order, while CUSTOM jumps to 255, so new named
		/// providers can be added below it.
		/// </summary>
		public void SetStorageProviderByName(string value)
		{
			try
			{
				if (value == null)
				{
					throw new ProtocolException("The Enum string value can't be null.");
				}
				switch (value.ToUpper())
				{
				case "AMAZON_S3":
					this.SetStorageProvider(0);
					break;
				case "DIGITAL_OCEAN":
					this.SetStorageProvider(1);
					break;
				case "GOOGLE_STORAGE":
					this.SetStorageProvider(2);
					break;
				case "WASABI":
					this.SetStorageProvider(3);
					break;
				case "BACKBLAZE_B2":
					this.SetStorageProvider(4);
					break;
				case "HUAWEI":
					this.SetStorageProvider(5);
					break;
				case "ALIBABA":
					this.SetStorageProvider(6);
					break;
				case "IBM":
					this.SetStorageProvider(7);
					break;
				case "ORACLE":
					this.SetStorageProvider(8);
					break;
				case "LINODE":
					this.SetStorageProvider(9);
					break;
				case "CLOUDFLARE_R2":
					this.SetStorageProvider(10);
					break;
				case "SEAGATE_LYVE_CLOUD":
					this.SetStorageProvider(11);
					break;
				case "OORT_DSS":
					this.SetStorageProvider(12);
					break;
				case "CUSTOM":
					this.SetStorageProvider(255);
					break;
				default:
					throw new ProtocolException("The Enum string value '" + value + "' is invalid.");
				}
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetTimeout(int value)
		{
			try
			{
				Q.LQ(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public string LookupValue(string value)
		{
			try
			{
				return Q.Lh(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetCredential(string value)
		{
			try
			{
				Q.vF(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public string GetStatus()
		{
			try
			{
				return Q.nJ();
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetSignature(string value)
		{
			try
			{
				Q.vr(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		/// <summary>
		/// Each Notify method forwards to the sink only when one was given; with no sink the event
		/// is dropped silently.
		/// </summary>
		public virtual void NotifyCredentials(string first, string second, string third, string fourth)
		{
			if (sink != null)
			{
				sink.tt(first, second, third, fourth);
			}
		}
		public virtual void NotifyProgress(int value)
		{
			if (sink != null)
			{
				sink.rG(value);
			}
		}
		public virtual void NotifyCount(int count, string text)
		{
			if (sink != null)
			{
				sink.Qu(count, text);
			}
		}
		public virtual void NotifyFlags(int first, int second, bool[] flags)
		{
			if (sink != null)
			{
				sink.ox(first, second, flags);
			}
		}
		public virtual void NotifyPair(string name, string value)
		{
			if (sink != null)
			{
				sink.QJ(name, value);
			}
		}
		public virtual void NotifyStatus(int code, string description, string text)
		{
			if (sink != null)
			{
				sink.oM(code, description, text);
			}
		}
		public virtual void NotifyInfo(string name, string value)
		{
			if (sink != null)
			{
				sink.Qr(name, value);
			}
		}
		public virtual void NotifyEntry(string name, string path, string type, long size, string date, string owner, string group, string permissions, string link, bool firstFlag, bool secondFlag)
		{
			if (sink != null)
			{
				sink.o(name, path, type, size, date, owner, group, permissions, link, firstFlag, secondFlag);
			}
		}
		public virtual void NotifyRecord(int code, string name, string path, long size, string date, string owner, string text)
		{
			if (sink != null)
			{
				sink.p(code, name, path, size, date, owner, text);
			}
		}
		public virtual void NotifyDetail(string name, string value)
		{
			if (sink != null)
			{
				sink.QE(name, value);
			}
		}
		public virtual void NotifyRange(int code, long start, long end, int length)
		{
			if (sink != null)
			{
				sink.to(code, start, end, length);
			}
		}
		public virtual void NotifyBlock(byte[] data, string first, string second, string third, bool[] flags)
		{
			if (sink != null)
			{
				sink.cG(data, first, second, third, flags);
			}
		}
		public virtual void NotifyMessage(string message)
		{
			if (sink != null)
			{
				sink.rv(message);
			}
		}
		public virtual void NotifyCode(int code)
		{
			if (sink != null)
			{
				sink.rf(code);
			}
		}
		public virtual void NotifyChunk(int code, long position, int length, byte[] data)
		{
			if (sink != null)
			{
				sink.tp(code, position, length, data);
			}
		}
	}
	internal class CryptoWrapper : ICryptoEvents, IDisposable
	{
		private CryptoEngine engine;
		private ICryptoListener listener;
		public CryptoWrapper() : this((ICryptoListener)null)
		{
		}
		public CryptoWrapper(ICryptoListener target) : this(target, (object)null)
		{
		}
		/// <summary>
		/// As in ProxyConnection, a failure creating the engine is swallowed and leaves engine null
		/// for later calls.
		/// </summary>
		public CryptoWrapper(ICryptoListener target, object owner)
		{
			listener = target;
			try
			{
				engine = new CryptoEngine(this, owner == null ? this : owner);
				engine.O(true);
				// Defaults are 3DES and SHA256, set before any caller setting.
				engine.U("3DES");
				engine.m(true);
				engine.g(false);
				engine.l(false);
				engine.Ow("");
				engine.Om(new byte[0]);
				engine.I("");
				engine.Og("");
				engine.T(true);
				engine.N("SHA256");
				engine.A(false);
				engine.k(false);
			}
			catch (ProtocolException)
			{
			}
		}
		public void Dispose()
		{
			if (engine != null)
			{
				engine.Dispose();
				engine = null;
			}
		}
		public string GetFingerprint()
		{
			return engine.d().Wl();
		}
		public string Resolve(string value)
		{
			try
			{
				return engine.Lh(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public virtual void NotifyPrompt(int code, string text)
		{
			if (listener != null)
			{
				listener.Q(code, text);
			}
		}
		public virtual void NotifyTokenIssued(string first, string second, string third, string fourth)
		{
			if (listener != null)
			{
				listener.R(first, second, third, fourth);
			}
		}
		public virtual void NotifyDataBlock(string first, string second, string third, byte[] data)
		{
			if (listener != null)
			{
				listener.n(first, second, third, data);
			}
		}
	}
	internal class DirectoryClient : IDirectoryEvents, IDisposable
	{
		private FileClient client;
		private IDirectoryListener listener;
		public DirectoryClient() : this((IDirectoryListener)null)
		{
		}
		public DirectoryClient(IDirectoryListener target) : this(target, (object)null)
		{
		}
		/// <summary>
		/// A failed FileClient construction leaves client null, so later getters throw a null
		/// reference.
		/// </summary>
		public DirectoryClient(IDirectoryListener target, object owner)
		{
			listener = target;
			try
			{
				client = new FileClient(this, owner == null ? this : owner);
				client.F(true);
				client.d("");
				client.O("");
				client.P("");
				client.U("");
				client.Y(false);
				client.I(true);
				client.C("");
				client.g("");
				client.l("");
				client.V("");
				client.A("");
			}
			catch (ProtocolException)
			{
			}
		}
		public void Dispose()
		{
			if (client != null)
			{
				client.Dispose();
				client = null;
			}
		}
		public void SetIncludeHidden(bool value)
		{
			try
			{
				client.F(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetRootPath(string value)
		{
			try
			{
				client.d(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public int GetEntryCount()
		{
			return client.I().Count;
		}
		/// <summary>
		/// index must lie between 0 and GetEntryCount() - 1; the entry is cast to DirectoryEntry,
		/// so any other item type throws.
		/// </summary>
		public string GetEntryName(int index)
		{
			return ((DirectoryEntry)client.I()[index]).I();
		}
		public string GetEntryPath(int index)
		{
			return ((DirectoryEntry)client.I()[index]).U();
		}
		public string GetCurrentPath()
		{
			return client.g();
		}
		public void SetCurrentPath(string value)
		{
			try
			{
				client.l(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public string GetParentPath()
		{
			return client.T();
		}
		public void Reload()
		{
			try
			{
				client.N();
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public virtual void NotifyDirectoryEntered(string path)
		{
			if (listener != null)
			{
				listener.t(path);
			}
		}
		public virtual void NotifyDirectoryLeft(string path)
		{
			if (listener != null)
			{
				listener.U(path);
			}
		}
		public virtual void NotifyFileFound(string first, string second, string third, bool flag)
		{
			if (listener != null)
			{
				listener.X(first, second, third, flag);
			}
		}
		public virtual void NotifyError(string message)
		{
			if (listener != null)
			{
				listener.w(message);
			}
		}
		public virtual void NotifyEntryLoaded(int index, string name)
		{
			if (listener != null)
			{
				listener.q(index, name);
			}
		}
		public virtual void NotifyListing(string path, string[] entries)
		{
			if (listener != null)
			{
				listener.e(path, entries);
			}
		}
		public virtual void NotifyWarning(string message)
		{
			if (listener != null)
			{
				listener.k(message);
			}
		}
		public virtual void NotifyStart(string path)
		{
			if (listener != null)
			{
				listener.E(path);
			}
		}
		public virtual void NotifyEnd(string path)
		{
			if (listener != null)
			{
				listener.B(path);
			}
		}
		public virtual void NotifyRename(string source, string target)
		{
			if (listener != null)
			{
				listener.V(source, target);
			}
		}
		public virtual void NotifyFileCreated(string first, string second, string third, bool flag)
		{
			if (listener != null)
			{
				listener.Q(first, second, third, flag);
			}
		}
		public virtual void NotifyMove(string source, string target)
		{
			if (listener != null)
			{
				listener.C(source, target);
			}
		}
		public virtual void NotifyDelete(string path)
		{
			if (listener != null)
			{
				listener.r(path);
			}
		}
	}
	internal class ArchiveReader : IArchiveEvents, IDisposable
	{
		private ArchiveEngine engine;
		private IArchiveListener listener;
		public ArchiveReader() : this((IArchiveListener)null)
		{
		}
		public ArchiveReader(IArchiveListener target) : this(target, (object)null)
		{
		}
		/// <summary>
		/// A failed engine construction is swallowed and leaves engine null.
		/// </summary>
		public ArchiveReader(IArchiveListener target, object owner)
		{
			listener = target;
			try
			{
				engine = new ArchiveEngine(this, owner == null ? this : owner);
				engine.md(true);
				engine.mw(true);
				engine.mh(true);
				engine.mc("");
			}
			catch (ProtocolException)
			{
			}
		}
		public void Dispose()
		{
			if (engine != null)
			{
				engine.Dispose();
				engine = null;
			}
		}
		public void SetCompressed(bool value)
		{
			try
			{
				engine.md(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public int GetItemCount()
		{
			return engine.ao().Count;
		}
		/// <summary>
		/// index must be below GetItemCount(); items, folders and links are separate lists, each
		/// with its own count.
		/// </summary>
		public string GetItemName(int index)
		{
			return ((ItemEntry)engine.ao()[index]).W();
		}
		public string GetItemPath(int index)
		{
			return ((ItemEntry)engine.ao()[index]).q();
		}
		public void SetEncrypted(bool value)
		{
			try
			{
				engine.mh(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public int GetFolderCount()
		{
			return engine.aS().Count;
		}
		public string GetFolderName(int index)
		{
			return ((DirectoryEntry)engine.aS()[index]).I();
		}
		public string GetFolderPath(int index)
		{
			return ((DirectoryEntry)engine.aS()[index]).s();
		}
		public string GetFolderDate(int index)
		{
			return ((DirectoryEntry)engine.aS()[index]).d();
		}
		public string GetFolderOwner(int index)
		{
			return ((DirectoryEntry)engine.aS()[index]).U();
		}
		public int GetLinkCount()
		{
			return engine.aB().Count;
		}
		public string GetLinkName(int index)
		{
			return ((LinkEntry)engine.aB()[index]).O();
		}
		public string GetLinkTarget(int index)
		{
			return ((LinkEntry)engine.aB()[index]).k();
		}
		public string GetLinkType(int index)
		{
			return ((LinkEntry)engine.aB()[index]).l();
		}
		public string GetLinkComment(int index)
		{
			return ((LinkEntry)engine.aB()[index]).A();
		}
		public string GetArchiveName()
		{
			return engine.aE();
		}
		public string GetArchiveComment()
		{
			return engine.af();
		}
		public string GetArchivePassword()
		{
			return engine.am();
		}
		public string GetArchiveFormat()
		{
			return engine.ac();
		}
		public void SetArchiveName(string value)
		{
			try
			{
				engine.mc(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public string GetArchiveVersion()
		{
			return engine.al();
		}
		public string GetArchiveHash()
		{
			return engine.aK();
		}
		public string GetArchiveSize()
		{
			return engine.aH();
		}
		/// <summary>
		/// Writes count chars from buffer starting at offset; offset + count must stay within the
		/// buffer.
		/// </summary>
		public void WriteChars(char[] buffer, int offset, int count)
		{
			try
			{
				engine.A(buffer, offset, count);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public string ResolveName(string value)
		{
			try
			{
				return engine.Y(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public string ResolvePath(string value)
		{
			try
			{
				return engine.Lh(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public bool IsValidName(string value)
		{
			try
			{
				return engine.mm(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void SetDefaultName(string value)
		{
			try
			{
				engine.I(value);
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public void Flush()
		{
			try
			{
				engine.an();
			}
			catch (ProtocolException ex)
			{
				throw new ConnectorWrapperException(ex);
			}
		}
		public virtual void NotifyItemAdded(string name)
		{
			if (listener != null)
			{
				listener.AppendText(name);
			}
		}
		public virtual void NotifyItemRemoved(string name)
		{
			if (listener != null)
			{
				listener.OnDtd(name);
			}
		}
		public virtual void NotifyItemChanged(string first, string second, string third, bool flag)
		{
			if (listener != null)
			{
				listener.EndElement(first, second, third, flag);
			}
		}
		public virtual void NotifyItemMoved(string name)
		{
			if (listener != null)
			{
				listener.OnEndDocument(name);
			}
		}
		public virtual void NotifyItemIndexed(int index, string name)
		{
			if (listener != null)
			{
				listener.OnError(index, name);
			}
		}
		public virtual void NotifyItemsBatch(string name, string[] items)
		{
			if (listener != null)
			{
				listener.OnAttributeList(name, items);
			}
		}
		public virtual void NotifyItemRead(string name)
		{
			if (listener != null)
			{
				listener.OnStartDocument(name);
			}
		}
		public virtual void NotifyItemWritten(string name)
		{
			if (listener != null)
			{
				listener.OnIgnorable(name);
			}
		}
		public virtual void NotifyItemSkipped(string name)
		{
			if (listener != null)
			{
				listener.OnSkipped(name);
			}
		}
		public virtual void NotifyItemPatched(string name, string value)
		{
			if (listener != null)
			{
				listener.WriteInstruction(name, value);
			}
		}
		public virtual void NotifyItemCompleted(string first, string second, string third, bool flag)
		{
			if (listener != null)
			{
				listener.StartElement(first, second, third, flag);
			}
		}
		public virtual void NotifyItemFailed(string name, string message)
		{
			if (listener != null)
			{
				listener.OnPrefixMapping(name, message);
			}
		}
	}
	internal class CancelToken
	{
		/// <summary>
		/// volatile so a Cancel from another thread is seen by readers without a lock.
		/// </summary>
		private volatile bool cancelled;
		public void Cancel()
		{
			cancelled = true;
		}
	}
	[System.Serializable]
	internal class ConnectorException : System.Exception
	{
		private string code;
		private string details;
		public ConnectorException(string code, string message) : base(message)
		{
			this.code = code;
			// Details join the code and message with " -- "; a null code gives an empty prefix, so
			// the text starts with " -- ".
			details = (code == null ? "" : code) + " -- " + message;
		}
		public ConnectorException(string code, string message, System.Exception inner) : base(message, inner)
		{
			this.code = code;
			details = (code == null ? "" : code) + " -- " + message;
		}
		public ConnectorException(string code, string message, string details) : base(message)
		{
			this.code = code;
			this.details = details;
		}
		public string GetMessageText()
		{
			return Message;
		}
		public string GetDetails()
		{
			return details;
		}
		public void SetDetails(string value)
		{
			details = value;
		}
		public string GetCode()
		{
			return this.code;
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}
			// Details and code are added before the base data so they travel with the exception
			// when it is serialized.
			info.AddValue("GetDetails", this.GetDetails());
			info.AddValue("GetCode", this.GetCode());
			base.GetObjectData(info, context);
		}
	}
	internal class ValueParser
	{
		/// <summary>
		/// Null gives 0 instead of an error; any other text that fails to parse, including an empty
		/// string, throws with the raw value in the message.
		/// </summary>
		public static int ParseInt(string value)
		{
			if (value == null)
			{
				return 0;
			}
			try
			{
				return int.Parse(value.Trim());
			}
			catch (System.Exception)
			{
				throw new ConnectorException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
			}
		}
		/// <summary>
		/// Accepts 1, yes or true and 0, no or false, ignoring case and surrounding spaces; null
		/// counts as false and anything else throws.
		/// </summary>
		public static bool ParseBool(string value)
		{
			if (value == null)
			{
				return false;
			}
			value = value.Trim();
			if (value.Equals("1") || value.ToLower().Equals("yes") || value.ToLower().Equals("true"))
			{
				return true;
			}
			else if (value.Equals("0") || value.ToLower().Equals("no") || value.ToLower().Equals("false"))
			{
				return false;
			}
			else
			{
				throw new ConnectorException("mirorel:StrFormat", "Error parsing boolean value [" + value + "]");
			}
		}
	}
	internal class ClientOptions
	{
		/// <summary>
		/// -1 in RetryCount and PageSize marks "not set", unlike 0, which is a real value.
		/// </summary>
		public int RetryCount = -1;
		public int TimeoutSeconds = 60;
		public int PageSize = -1;
		public static int LevelNone = 0;
		public static int LevelPartial = 1;
		public static int LevelFull = 2;
	}
	internal sealed class HttpFileAccess : IFileSystemProvider
	{
		public System.IO.Stream OpenStream(string url, string mode, bool flag)
		{
			// Mode is a flag string such as "r" or "w"; one HTTP request cannot carry both a body
			// upload and a download, so mixing them is refused.
			if (mode.IndexOf('w') >= 0 && mode.IndexOf('r') >= 0)
			{
				throw new System.NotSupportedException("Can't read and write to HTTP files at the same time");
			}
			// "+" is refused because an HTTP file cannot be extended in place.
			if (mode.IndexOf('+') >= 0)
			{
				throw new System.NotSupportedException("Appending to HTTP files not supported at this time");
			}
			System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
			// The request sends the process's default credentials, so servers that ask for Windows
			// authentication can be reached without a password.
			request.UseDefaultCredentials = true;
			if (mode.IndexOf('w') >= 0)
			{
				// Write mode gives a stream whose body is sent as a POST; the response is fetched
				// only when that stream is disposed.
				return new HttpFileAccess.PostStream(request);
			}
			// Read mode sends the request at once and returns the response body; the caller owns
			// and must dispose the stream.
			return ((System.Net.HttpWebResponse)request.GetResponse()).GetResponseStream();
		}
		public void MoveFile(string source, string target)
		{
			throw new System.NotSupportedException("Move() not supported for HTTP access");
		}
		public void DeleteFile(string path)
		{
			throw new System.NotSupportedException("Delete() not supported for HTTP access");
		}
		public void CreateDirectory(string path)
		{
			throw new System.NotSupportedException("CreateDir() not supported for HTTP access");
		}
		public string GetFileName(string url)
		{
			System.Uri	uri = new System.Uri(url);
			return System.IO.Path.GetFileName(uri.AbsolutePath);
		}
		public long GetLastModified2(string path)
		{
			throw new System.NotSupportedException("GetLastModified() not supported for HTTP access");
		}
		/// <summary>
		/// Adding "w" turns any mode into a write; a mode that already holds "r" then fails the
		/// read-and-write check.
		/// </summary>
		public System.IO.Stream OpenWriteStream(string url, string mode, bool flag)
		{
			return OpenStream(url, mode + "w", flag);
		}
		private sealed class PostStream : System.IO.Stream
		{
			private System.Net.HttpWebRequest request;
			private System.IO.Stream stream;
			public PostStream(System.Net.HttpWebRequest httpRequest)
			{
				request = httpRequest;
				// Method must be set before GetRequestStream, since the request headers are fixed
				// once the body stream is opened.
				request.Method = "POST";
				stream = httpRequest.GetRequestStream();
			}
			protected override void Dispose(bool disposing)
			{
				// The body stream is closed before GetResponse so the request is complete when it
				// is sent; stream is set to null so a second Dispose does nothing.
				if (disposing && stream != null)
				{
					stream.Dispose();
					// The response is awaited and disposed only to finish the exchange and release
					// the connection; its content is not read.
					request.GetResponse().Dispose();
					stream = null;
				}
			}
			public override int EndRead(System.IAsyncResult asyncResult)
			{
				return stream.EndRead(asyncResult);
			}
			public override void EndWrite(System.IAsyncResult asyncResult)
			{
				stream.EndWrite(asyncResult);
			}
			public override void Flush()
			{
				stream.Flush();
			}
			public override int Read(byte[] buffer, int offset, int count)
			{
				return stream.Read(buffer, offset, count);
			}
			public override int ReadByte()
			{
				return stream.ReadByte();
			}
			public override long Seek(long offset, System.IO.SeekOrigin origin)
			{
				return stream.Seek(offset, origin);
			}
			public override void SetLength(long value)
			{
				stream.SetLength(value);
			}
			public override void Write(byte[] buffer, int offset, int count)
			{
				stream.Write(buffer, offset, count);
			}
			public override void WriteByte(byte value)
			{
				stream.WriteByte(value);
			}
			public override bool CanRead
			{
				get
				{
					return stream.CanRead;
				}
			}
			public override bool CanSeek
			{
				get
				{
					return stream.CanSeek;
				}
			}
			public override bool CanWrite
			{
				get
				{
					return stream.CanWrite;
				}
			}
			public override long Length
			{
				get
				{
					return stream.Length;
				}
			}
			public override long Position
			{
				set
				{
					stream.Position = value;
				}
				get
				{
					return stream.Position;
				}
			}
		}
	}
	internal class LdapOptionsMapper
	{
		public static void MapConnectionProperties(ICommandContext context, PropertyBag properties)
		{
			CapabilityConnection connection = (CapabilityConnection)context.Ea("connection");
			ConnectionHelper.m(properties, (IDataConnection)connection);
			bool integratedSecurity = StringUtilities.Uo(connection.GetConnectionProperty("IntegratedSecurity"), false);
			bool useDefaultDc = StringUtilities.Uo(connection.GetConnectionProperty("UseDefaultDC"), false);
			if (useDefaultDc)
			{
				// Only a true value is copied; a false UseDefaultDC leaves the property absent
				// rather than set to false.
				properties.ww("UseDefaultDC", useDefaultDc.ToString() ?? "");
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("user")))
			{
				properties.ww("authdn", connection.GetConnectionProperty("user"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("password")))
			{
				properties.ww("password", connection.GetConnectionProperty("password"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("server")))
			{
				properties.ww("server", connection.GetConnectionProperty("server"));
			}
			else if (!useDefaultDc)
			{
				throw LdapErrorMessages.CreateException("500", "Property ' {0} ' must be specified in connection string.", new object[]{"server"});
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("port")))
			{
				properties.ww("port", connection.GetConnectionProperty("port"));
			}
			// Version takes priority; LDAPVersion is read only when Version is empty, and both map
			// onto the same "version" property.
			if (!StringUtilities.og(connection.GetConnectionProperty("Version")))
			{
				properties.ww("version", connection.GetConnectionProperty("Version"));
			}
			else if (!StringUtilities.og(connection.GetConnectionProperty("LDAPVersion")))
			{
				properties.ww("version", connection.GetConnectionProperty("LDAPVersion"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("BaseDN")))
			{
				properties.ww("basedn", connection.GetConnectionProperty("BaseDN"));
			}
			else if (useDefaultDc)
			{
				ConnectionStringBuilder builder = new ConnectionStringBuilder();
				builder.Xi("UseDefaultDC=true");
				builder.Xi("UseNTLMv2=true");
				string[] parts = StringUtilities.NN(builder.Xi("DomainController"), ".");
				System.Text.StringBuilder baseDn = new System.Text.StringBuilder();
				for (int i = 0; i < parts.Length; i++)
				{
					// The first part has no leading comma, so the result never starts with a
					// separator.
					baseDn.Append(i == 0 ? "DC=" + parts[i] : ",DC=" + parts[i]);
				}
				properties.ww("basedn", baseDn.ToString());
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("schema")))
			{
				properties.ww("schema", connection.GetConnectionProperty("schema"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("PageSize")))
			{
				properties.ww("pagesize", connection.GetConnectionProperty("PageSize"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("Scope")))
			{
				properties.ww("Scope", connection.GetConnectionProperty("Scope"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("FollowReferrals")))
			{
				properties.ww("followreferrals", connection.GetConnectionProperty("FollowReferrals"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("UseInternalSecurityAPI")))
			{
				bool useInternalSecurity = StringUtilities.Uo(connection.GetConnectionProperty("UseInternalSecurityAPI"), false);
				// The flag is parsed and then written back in upper case, so any accepted spelling
				// reaches the request as one form.
				properties.ww("UseInternalSecurityAPI", StringUtilities.oC(useInternalSecurity).ToUpper());
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("AuthMechanism")))
			{
				properties.ww("authmechanism", connection.GetConnectionProperty("AuthMechanism"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("connectionobject")))
			{
				properties.ww("connectionobject", connection.GetConnectionProperty("connectionobject"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("FriendlyGUID")))
			{
				properties.ww("FriendlyGUID", connection.GetConnectionProperty("FriendlyGUID"));
			}
			if (!StringUtilities.og(connection.GetConnectionProperty("FriendlySID")))
			{
				properties.ww("FriendlySID", connection.GetConnectionProperty("FriendlySID"));
			}
			// UseSSL must be both present and true; a present but false value leaves SSLMode unset
			// instead of turning it off.
			if (!StringUtilities.og(connection.GetConnectionProperty("UseSSL")) && StringUtilities.Uo(connection.GetConnectionProperty("UseSSL"), false))
			{
				properties.ww("SSLMode", "EXPLICIT");
			}
			// This check runs last so it sees the AuthMechanism already copied above; with no
			// mechanism set, SIMPLE is assumed, and that is rejected.
			if (integratedSecurity)
			{
				if (!StringUtilities.UX(StringUtilities.UH(properties.Ew("AuthMechanism"), "SIMPLE"), "NEGOTIATE"))
				{
					throw new ConnectorException("LDAP", "Integrated Authentication only supported when AuthMechanism is set to NEGOTITATE");
				}
				// Under integrated security any user and password copied earlier are blanked, so
				// the bind relies on the process identity rather than the connection string.
				properties.ww("authdn", "");
				properties.ww("password", "");
			}
		}
	}
	internal class LdapSearchHandler : LdapStoredProcedure
	{
		protected internal override void ApplyRequestSettings(PropertyBag properties)
		{
			// With no dn given, BaseDN stands in as the target entry; in both branches the server
			// part is stripped so the dn stays relative to the connection.
			if (StringUtilities.og(properties.Ew("dn")))
			{
				string baseDn = StringUtilities.UH(properties.Ew("BaseDN"), "");
				baseDn = LdapUtils.StripServerFromDn(baseDn, properties.Ew("Server"));
				properties.ww("dn", baseDn);
			}
			else
			{
				string dn = StringUtilities.UH(properties.Ew("dn"), "");
				dn = LdapUtils.StripServerFromDn(dn, properties.Ew("Server"));
				properties.ww("dn", dn);
			}
			// An empty filter is replaced by objectClass=*, which matches any entry, so the
			// base-object read always returns the entry if it exists.
			if (StringUtilities.og(properties.Ew("filter")))
			{
				properties.ww("filter", "objectClass=*");
			}
			// The scope is always forced to BASEOBJECT, whatever the caller or the connection
			// gave, so only the single entry at dn is read and never its children.
			properties.ww("Scope", "BASEOBJECT");
			return;
		}
		protected internal override void ApplyResult(PropertyBag properties)
		{
			// Each attribute name becomes one output row per value, so a name with three values
			// gives three rows that repeat the name; a name with zero values gives no row at all.
			string[] names = properties.EG("*");
			ItemList<ItemList<string>> values = new ItemList<ItemList<string>>();
			for (int i = 0; i < names.Length; i++)
			{
				ItemList<string> attributeValues = new ItemList<string>();
				for (int k = 0; k < properties.EL(names[i]); k++)
				{
					attributeValues.Add(properties.wQ(names[i], k));
				}
				values.Add(attributeValues);
			}
			// Values are copied into the lists above before this reset, because the reset may
			// clear the same "*" entries that were just read; reading them after it could find
			// them empty.
			Context.xu().Ev("*");
			for (int i = 0; i < names.Length; i++)
			{
				for (int k = 0; k < values.oJ(i).pE(); k++)
				{
					// The "#" suffix on both keys marks a per-row column; each xE call closes the
					// current row, so both columns must be set before it.
					Context.Qn("AttributeName#", names[i]);
					Context.Qn("AttributeValue#", values.oJ(i).oJ(k));
					Context.xE();
				}
			}
		}
	}
}
