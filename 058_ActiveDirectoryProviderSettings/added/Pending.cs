// The part's types that no file holds, with the members the part's files name. The query path (DataConnection.cs,
// DataAccess.cs, LdapClient.cs) is written in full. NOT FINISHED here: the members of the secondary subsystems (the
// cache and replication scripts, bulk copies, the JSON/XML stream readers, HTTP flow windows and the embedded file,
// archive and crypto components) stand as "dynamic" fields, and as methods that throw "... is not written".
using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {

	internal class ArchiveEngine {
		public ArchiveEngine(params object[] args) {
		}

		internal dynamic A(params object[] args) { throw new NotSupportedException("ArchiveEngine.A is not written."); }
		internal dynamic I(params object[] args) { throw new NotSupportedException("ArchiveEngine.I is not written."); }

		internal dynamic Dispose(params object[] args) { throw new NotSupportedException("ArchiveEngine.Dispose is not written."); }
		internal dynamic Lh(params object[] args) { throw new NotSupportedException("ArchiveEngine.Lh is not written."); }
		internal dynamic Y(params object[] args) { throw new NotSupportedException("ArchiveEngine.Y is not written."); }
		internal dynamic aB(params object[] args) { throw new NotSupportedException("ArchiveEngine.aB is not written."); }
		internal dynamic aE(params object[] args) { throw new NotSupportedException("ArchiveEngine.aE is not written."); }
		internal dynamic aH(params object[] args) { throw new NotSupportedException("ArchiveEngine.aH is not written."); }
		internal dynamic aK(params object[] args) { throw new NotSupportedException("ArchiveEngine.aK is not written."); }
		internal dynamic aS(params object[] args) { throw new NotSupportedException("ArchiveEngine.aS is not written."); }
		internal dynamic ac(params object[] args) { throw new NotSupportedException("ArchiveEngine.ac is not written."); }
		internal dynamic af(params object[] args) { throw new NotSupportedException("ArchiveEngine.af is not written."); }
		internal dynamic al(params object[] args) { throw new NotSupportedException("ArchiveEngine.al is not written."); }
		internal dynamic am(params object[] args) { throw new NotSupportedException("ArchiveEngine.am is not written."); }
		internal dynamic an(params object[] args) { throw new NotSupportedException("ArchiveEngine.an is not written."); }
		internal dynamic ao(params object[] args) { throw new NotSupportedException("ArchiveEngine.ao is not written."); }
		internal dynamic mc(params object[] args) { throw new NotSupportedException("ArchiveEngine.mc is not written."); }
		internal dynamic md(params object[] args) { throw new NotSupportedException("ArchiveEngine.md is not written."); }
		internal dynamic mh(params object[] args) { throw new NotSupportedException("ArchiveEngine.mh is not written."); }
		internal dynamic mm(params object[] args) { throw new NotSupportedException("ArchiveEngine.mm is not written."); }
		internal dynamic mw(params object[] args) { throw new NotSupportedException("ArchiveEngine.mw is not written."); }

	}

	internal class AuthRequest {
		internal dynamic GetValue(params object[] args) { throw new NotSupportedException("AuthRequest.GetValue is not written."); }
		internal dynamic IsGet(params object[] args) { throw new NotSupportedException("AuthRequest.IsGet is not written."); }
		internal dynamic IsNamed(params object[] args) { throw new NotSupportedException("AuthRequest.IsNamed is not written."); }

	}

	internal class BB {
		internal dynamic GetQuery(params object[] args) { throw new NotSupportedException("BB.GetQuery is not written."); }
		internal dynamic ca(params object[] args) { throw new NotSupportedException("BB.ca is not written."); }

	}

	internal interface BZ {
		void EnqueueRows(ItemList<IValueList> rows);
		bool IsQueueEmpty();
		void RequestIterationRestart();
		void SetColumnMetadata(ColumnInfo[] metadata);

	}

	internal interface Bd {
	}

	internal interface Bg {
	}

	internal class BgQ {
		internal dynamic B;
		internal dynamic L;
		internal dynamic Q;
		internal dynamic Y;
		internal dynamic c;
		internal dynamic e;
		internal dynamic m;
		internal dynamic o;
		internal dynamic v;

	}

	internal abstract class FileSystemProviderBase : IFileSystemProvider {
		public virtual string GetFileName(string path) {
			return System.IO.Path.GetFileName(path);
		}

		public virtual System.IO.Stream OpenStream(string path, string mode, bool truncate) {
			return new StreamValue(System.IO.File.Open(path, mode == "r" ? System.IO.FileMode.Open : truncate ? System.IO.FileMode.Create : System.IO.FileMode.OpenOrCreate));
		}


		internal dynamic GE(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.GE is not written."); }
		internal dynamic GJ(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.GJ is not written."); }
		internal dynamic Gr(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.Gr is not written."); }
		internal dynamic Gx(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.Gx is not written."); }
		internal dynamic oD(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.oD is not written."); }
		internal dynamic pD(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.pD is not written."); }
		internal dynamic pS(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.pS is not written."); }
		internal dynamic py(params object[] args) { throw new NotSupportedException("FileSystemProviderBase.py is not written."); }

	}

	internal class Bo {
		internal dynamic or(params object[] args) { throw new NotSupportedException("Bo.or is not written."); }

	}

	internal interface By {
	}

	/// <summary>
	/// The base of the provider's public command: the reader it gave last (x), its statement parser, statement and
	/// parameters.
	/// </summary>
	public abstract class CDataCommandBase : global::System.Data.Common.DbCommand {
		internal global::System.Data.Common.DbDataReader x;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract CDataStatement GetCDataStatement();

		internal abstract QueryParameterCollection DeriveParameters();

		/// <summary>Releases the command's statement (Dispose).</summary>
		protected virtual void Close() {
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				Close();
			}
			base.Dispose(disposing);
		}
	}



	internal class CatalogBase {
	}

	internal abstract class ChecksumStreamBase {
		internal dynamic Checksum;
		internal dynamic ExpectedCrc;
		internal dynamic Inner;
		internal dynamic IsFinished;
		internal dynamic OwnsInner;
		internal dynamic ReadBytes(params object[] args) { throw new NotSupportedException("ChecksumStreamBase.ReadBytes is not written."); }
		internal dynamic ReadLittleEndian(params object[] args) { throw new NotSupportedException("ChecksumStreamBase.ReadLittleEndian is not written."); }
		internal static dynamic FooterLength;

		public abstract void Finish();
		protected internal abstract void VerifyFooter();
	}

	internal class CommandQueryBase {
		public CommandQueryBase(params object[] args) {
		}

	}

	internal abstract class ComparerBase<T> {
		internal static dynamic PropertyNames;

		public abstract int CompareProperties(T first, T second);
		protected internal abstract string GetPropertyName(T property);
		protected internal abstract void ThrowInvalidIndex(int index);
		protected internal abstract void ThrowInvalidName(string name);
	}

	internal class ConfigurationSource {
	}

	internal abstract class ConnectionBase {
		public ConnectionBase(params object[] args) {
		}

		internal dynamic ConnectionId;
		internal dynamic DispatchPacket(params object[] args) { throw new NotSupportedException("ConnectionBase.DispatchPacket is not written."); }
		internal dynamic GetFlowWindow(params object[] args) { throw new NotSupportedException("ConnectionBase.GetFlowWindow is not written."); }
		internal dynamic Listener;

		public virtual void ForwardHandshake(byte[] certificate, string subject, string issuer, string status, bool[] accept) {
		}
		public virtual void ForwardReject(int code, string message) {
		}
		public virtual void ForwardRedirect(string host, int port, string reason) {
		}
		public virtual void ForwardFault(int code, string message) {
		}
		public virtual void ForwardAbort(int code, string message) {
		}
		public virtual void ForwardNotice(int code, string name, string value) {
		}
		public virtual void ForwardWindowOpen(long streamId) {
		}
		public virtual void ForwardWindowClose(long streamId) {
		}
		public virtual void ForwardPayload(long streamId, byte[] buffer, int offset, int count) {
		}
		public virtual void ForwardStreamEnd(long streamId) {
		}
		public virtual void ForwardMessage(string message) {
		}
	}

	internal abstract class ConnectionHandlerBase {
		internal dynamic Ac(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.Ac is not written."); }
		internal dynamic Ga(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.Ga is not written."); }
		internal dynamic Gh(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.Gh is not written."); }
		internal dynamic Gw(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.Gw is not written."); }
		internal dynamic LG(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.LG is not written."); }
		internal dynamic Q;
		internal dynamic X(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.X is not written."); }
		internal dynamic fdn;
		internal dynamic fo(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.fo is not written."); }
		internal dynamic g(params object[] args) { throw new NotSupportedException("ConnectionHandlerBase.g is not written."); }
		internal dynamic k;
		internal dynamic r;

		protected internal abstract void OnDataReceived(string ab, byte[] ac, bool al);
		protected internal abstract bool AcceptsInput();
		protected internal abstract void ReportSendReady(string ab, int ac, bool[] al);
	}



	internal class CredentialStore {
	}

	internal class CryptoEngine {
		public CryptoEngine(params object[] args) {
		}

		internal dynamic A(params object[] args) { throw new NotSupportedException("CryptoEngine.A is not written."); }
		internal dynamic I(params object[] args) { throw new NotSupportedException("CryptoEngine.I is not written."); }
		internal dynamic O(params object[] args) { throw new NotSupportedException("CryptoEngine.O is not written."); }
		internal dynamic T(params object[] args) { throw new NotSupportedException("CryptoEngine.T is not written."); }
		internal dynamic U(params object[] args) { throw new NotSupportedException("CryptoEngine.U is not written."); }
		internal dynamic k(params object[] args) { throw new NotSupportedException("CryptoEngine.k is not written."); }

		internal dynamic Dispose(params object[] args) { throw new NotSupportedException("CryptoEngine.Dispose is not written."); }
		internal dynamic Lh(params object[] args) { throw new NotSupportedException("CryptoEngine.Lh is not written."); }
		internal dynamic N(params object[] args) { throw new NotSupportedException("CryptoEngine.N is not written."); }
		internal dynamic Og(params object[] args) { throw new NotSupportedException("CryptoEngine.Og is not written."); }
		internal dynamic Om(params object[] args) { throw new NotSupportedException("CryptoEngine.Om is not written."); }
		internal dynamic Ow(params object[] args) { throw new NotSupportedException("CryptoEngine.Ow is not written."); }
		internal dynamic d(params object[] args) { throw new NotSupportedException("CryptoEngine.d is not written."); }
		internal dynamic g(params object[] args) { throw new NotSupportedException("CryptoEngine.g is not written."); }
		internal dynamic l(params object[] args) { throw new NotSupportedException("CryptoEngine.l is not written."); }
		internal dynamic m(params object[] args) { throw new NotSupportedException("CryptoEngine.m is not written."); }

	}

	/// <summary>
	/// The base of the part's retrying data-access layer (RetryingDataAccess). The part's layers list no functions
	/// (its IDataAccess had none): GetFunctions and GetFunctionParameters answer empty.
	/// </summary>

	internal class DriverSettingsBase : CatalogBase {
	}

	internal abstract class EvdeFenStatement {
		internal dynamic AliasGenerator;
		internal dynamic CacheConnectionInfo;
		internal dynamic Close(params object[] args) { throw new NotSupportedException("EvdeFenStatement.Close is not written."); }
		internal dynamic ErrorFactory;
		internal dynamic Execute(params object[] args) { throw new NotSupportedException("EvdeFenStatement.Execute is not written."); }
		internal dynamic H;
		internal dynamic K;
		internal dynamic MJ(params object[] args) { throw new NotSupportedException("EvdeFenStatement.MJ is not written."); }
		internal dynamic O(params object[] args) { throw new NotSupportedException("EvdeFenStatement.O is not written."); }
		internal dynamic P(params object[] args) { throw new NotSupportedException("EvdeFenStatement.P is not written."); }
		internal dynamic Prepare(params object[] args) { throw new NotSupportedException("EvdeFenStatement.Prepare is not written."); }
		internal dynamic SetConnection(params object[] args) { throw new NotSupportedException("EvdeFenStatement.SetConnection is not written."); }
		internal dynamic SetMaxRows(params object[] args) { throw new NotSupportedException("EvdeFenStatement.SetMaxRows is not written."); }
		internal dynamic SetParser(params object[] args) { throw new NotSupportedException("EvdeFenStatement.SetParser is not written."); }
		internal dynamic SetQueryMode(params object[] args) { throw new NotSupportedException("EvdeFenStatement.SetQueryMode is not written."); }
		internal dynamic StoredProcedureSource;
		internal dynamic T(params object[] args) { throw new NotSupportedException("EvdeFenStatement.T is not written."); }
		internal dynamic a;
		internal dynamic d;
		internal dynamic dqp;
		internal dynamic dqq;
		internal dynamic dqs;
		internal dynamic dqw;
		internal dynamic ee(params object[] args) { throw new NotSupportedException("EvdeFenStatement.ee is not written."); }
		internal dynamic ev(params object[] args) { throw new NotSupportedException("EvdeFenStatement.ev is not written."); }
		internal dynamic iS(params object[] args) { throw new NotSupportedException("EvdeFenStatement.iS is not written."); }
		internal dynamic ix(params object[] args) { throw new NotSupportedException("EvdeFenStatement.ix is not written."); }
		internal dynamic j;
		internal dynamic s(params object[] args) { throw new NotSupportedException("EvdeFenStatement.s is not written."); }
		internal dynamic v;
		internal dynamic wK(params object[] args) { throw new NotSupportedException("EvdeFenStatement.wK is not written."); }
		internal dynamic x;
		internal object z(params object[] args) { return null; }

		protected internal abstract void ValidateOptions();
		public virtual void ApplyStatement(EvdeFen.Sql.SqlParser parser) {
		}
		protected internal abstract void ReleaseUnlessShared();
		protected internal virtual void PrepareQuery() {
		}
		protected internal abstract EvdeFen.Sql.IResultSet CreateResultSet();
		protected internal virtual EvdeFen.Sql.IResultSet ProcessResult(EvdeFen.Sql.IResultSet result) {
			return result;
		}
		public virtual bool RewriteQuery() {
			return false;
		}
		public abstract bool IsCacheable();
	}

	internal class FileClient {
		public FileClient(params object[] args) {
		}

		internal dynamic A(params object[] args) { throw new NotSupportedException("FileClient.A is not written."); }
		internal dynamic C(params object[] args) { throw new NotSupportedException("FileClient.C is not written."); }
		internal dynamic F(params object[] args) { throw new NotSupportedException("FileClient.F is not written."); }
		internal dynamic I(params object[] args) { throw new NotSupportedException("FileClient.I is not written."); }
		internal dynamic O(params object[] args) { throw new NotSupportedException("FileClient.O is not written."); }
		internal dynamic P(params object[] args) { throw new NotSupportedException("FileClient.P is not written."); }
		internal dynamic T(params object[] args) { throw new NotSupportedException("FileClient.T is not written."); }
		internal dynamic U(params object[] args) { throw new NotSupportedException("FileClient.U is not written."); }

		internal dynamic Dispose(params object[] args) { throw new NotSupportedException("FileClient.Dispose is not written."); }
		internal dynamic N(params object[] args) { throw new NotSupportedException("FileClient.N is not written."); }
		internal dynamic V(params object[] args) { throw new NotSupportedException("FileClient.V is not written."); }
		internal dynamic Y(params object[] args) { throw new NotSupportedException("FileClient.Y is not written."); }
		internal dynamic d(params object[] args) { throw new NotSupportedException("FileClient.d is not written."); }
		internal dynamic g(params object[] args) { throw new NotSupportedException("FileClient.g is not written."); }
		internal dynamic l(params object[] args) { throw new NotSupportedException("FileClient.l is not written."); }

	}

	internal abstract class FlowControlBase {
		public FlowControlBase(params object[] args) {
		}

		internal dynamic Connection;
		internal dynamic ConnectionWindow;
		internal dynamic Finished;
		internal dynamic InitialWindow;
		internal dynamic Log(params object[] args) { throw new NotSupportedException("FlowControlBase.Log is not written."); }
		internal dynamic MarkWindowUpdated(params object[] args) { throw new NotSupportedException("FlowControlBase.MarkWindowUpdated is not written."); }
		internal dynamic MaxWindow;
		internal dynamic ReceiveWindow;
		internal dynamic SendWindow;
		internal dynamic ShouldUpdateWindow(params object[] args) { throw new NotSupportedException("FlowControlBase.ShouldUpdateWindow is not written."); }
		internal dynamic StreamId;
		internal dynamic TimeSource;

		public virtual void UpdateReceiveWindow(long count) {
		}
		public virtual long ComputeWindowSize() {
			return default;
		}
		public virtual void UpdateStreamSendWindow(long count) {
		}
		public virtual long GetAvailableWindow() {
			return default;
		}
	}

	internal class Ht {
		internal dynamic QJ(params object[] args) { throw new NotSupportedException("Ht.QJ is not written."); }
		internal dynamic Qf(params object[] args) { throw new NotSupportedException("Ht.Qf is not written."); }
		internal dynamic Qu(params object[] args) { throw new NotSupportedException("Ht.Qu is not written."); }
		internal dynamic Qv(params object[] args) { throw new NotSupportedException("Ht.Qv is not written."); }
		internal dynamic wS(params object[] args) { throw new NotSupportedException("Ht.wS is not written."); }

	}

	internal interface IAggregateState : IValue {
		void SetValue(object value);
		void Increment();
		long GetCount();
		int CompareTo(IValue other, IRowContext context);
	}

	internal interface IArchiveEvents {
	}

	internal interface IArchiveListener {
		void AppendText(string text);
		void OnDtd(string text);
		void EndElement(string namespaceUri, string name, string qualifiedName, bool isEmpty);
		void OnEndDocument(string text);
		void OnError(int code, string message);
		void OnAttributeList(string name, string[] values);
		void OnStartDocument(string text);
		void OnIgnorable(string text);
		void OnSkipped(string text);
		void WriteInstruction(string target, string data);
		void StartElement(string namespaceUri, string name, string qualifiedName, bool isEmpty);
		void OnPrefixMapping(string prefix, string uri);
	}

	internal interface IAuthEvents {
	}

	internal interface ICacheEvents {
	}

	internal interface IColumn {
		ItemList<IExpression> GetChildren();
		string GetName();
		bool IsAggregateFree();
		bool IsComputed();
		bool IsConstant();
		bool IsDistinct();
		bool IsGrouped();
		bool IsNumeric();
		bool IsPrimaryKey();
		bool IsSorted();
		bool IsVisible();
		int GetPosition();
		IColumn[] GetSelfArray();
		void Bind(IRowContext context);
		IValue Evaluate(IValueList scope);
		ColumnInfo GetColumnInfo(int index, int depth);
		string GetTypeName();
		bool IsSameAs(IColumn other, IRowContext context);
		IValue ResolveValue(IValueList scope);
	}

	internal interface ICryptoEvents {
	}

	internal interface ICryptoListener {
		dynamic Q(params object[] args);
		dynamic R(params object[] args);
		dynamic n(params object[] args);

	}

	internal interface IDescribable {
	}

	internal interface IDirectoryEvents {
	}

	internal interface IDirectoryListener {
		dynamic U(params object[] args);
		dynamic X(params object[] args);
		dynamic k(params object[] args);
		dynamic C(params object[] args);

		dynamic B(params object[] args);
		dynamic E(params object[] args);
		dynamic Q(params object[] args);
		dynamic V(params object[] args);
		dynamic e(params object[] args);
		dynamic q(params object[] args);
		dynamic r(params object[] args);
		dynamic t(params object[] args);
		dynamic w(params object[] args);

	}


	internal interface IEventSink {
		dynamic QE(params object[] args);
		dynamic QJ(params object[] args);
		dynamic Qr(params object[] args);
		dynamic Qu(params object[] args);
		dynamic cG(params object[] args);
		dynamic o(params object[] args);
		dynamic oM(params object[] args);
		dynamic ox(params object[] args);
		dynamic p(params object[] args);
		dynamic rG(params object[] args);
		dynamic rf(params object[] args);
		dynamic rv(params object[] args);
		dynamic to(params object[] args);
		dynamic tp(params object[] args);
		dynamic tt(params object[] args);

	}

	/// <summary>An expression of a query; every expression is a column (IColumn).</summary>
	internal interface IExpression : IColumn {
	}

	internal interface IFileSystemProvider {
		string GetFileName(string url);
		global::System.IO.Stream OpenStream(string url, string mode, bool flag);
	}

	internal interface IMetadataLoader {
	}

	internal interface IOrderSpec {
	}

	internal interface IOutputColumn {
	}

	internal interface IRowContext {
	}

	internal interface ISessionEvents {
	}

	internal interface IStorageEvents {
	}

	internal interface IValue {
		object tc();
		int GetDataType();
		int GetTypeCode();
		object GetValue();
		bool IsNull();
	}

	internal interface IValueList : System.Collections.Generic.IList<IValue> {
		int GetEndIndex();
		int GetStartIndex();
	}

	internal interface IViewHost {
	}

	internal interface IWriter {
	}

	internal abstract class JsonHandlerBase {
		protected JsonHandlerBase() {
		}

		protected JsonHandlerBase(object options) {
		}

		protected internal bool OuterValueCaptured;
		protected internal dynamic OuterValuePaths;
		protected internal dynamic OuterValue;
		protected internal int IndexLimit = -1;

		internal string E;
		internal dynamic ddr;
		internal dynamic ddx;
		internal dynamic EmitEntry(params object[] args) { throw new NotSupportedException("JsonHandlerBase.EmitEntry is not written."); }

		public virtual void ReadStartKey(string key) {
		}
		public virtual KeyValueMap<string, string> GetElementMap() {
			return default;
		}
		public virtual void InitializeFlatten(JsonObject elementMap) {
		}
		public virtual void OnBoolFlag(bool enabled) {
		}
		public virtual void ProcessValueStart(string token) {
		}
		public virtual void ProcessValueEnd(string token) {
		}
		protected internal virtual void ProcessCollectionEnd(string token) {
		}
		protected internal virtual void EmitRows() {
		}
		protected internal virtual void FlushPending() {
		}
		public virtual void hx (string _name) {
		}
		protected internal virtual void Mu () {
		}
		public virtual void xJ (ItemList<string> _uri) {
		}
		public virtual void hM (string _name) {
		}
		public virtual void hE (string _nextText) {
		}
	}

	internal class KeyProviderBase {
	}


	internal class MetadataBase {
	}

	internal class PZ<T> {
		internal dynamic d(params object[] args) { throw new NotSupportedException("PZ.d is not written."); }

	}

	internal abstract class PacketHandlerBase {
		internal dynamic Connections;
		internal dynamic DictionaryHelper;
		internal dynamic ForwardAbort(params object[] args) { throw new NotSupportedException("PacketHandlerBase.ForwardAbort is not written."); }
		internal dynamic HandlePacket(params object[] args) { throw new NotSupportedException("PacketHandlerBase.HandlePacket is not written."); }
		internal dynamic SetRemoteHost(params object[] args) { throw new NotSupportedException("PacketHandlerBase.SetRemoteHost is not written."); }
		internal dynamic SetRemotePort(params object[] args) { throw new NotSupportedException("PacketHandlerBase.SetRemotePort is not written."); }
		internal dynamic SyncRoot;

		public abstract void DispatchPacket(byte[] packet, string host, int port);
		protected internal virtual string ResolveToken(AuthRequest request) {
			return default(string);
		}
	}

	internal class PathUtil {
		internal dynamic P(params object[] args) { throw new NotSupportedException("PathUtil.P is not written."); }
		internal dynamic T(params object[] args) { throw new NotSupportedException("PathUtil.T is not written."); }
		internal dynamic X(params object[] args) { throw new NotSupportedException("PathUtil.X is not written."); }
		internal static dynamic C(params object[] args) { throw new NotSupportedException("PathUtil.C is not written."); }
		internal static dynamic I(params object[] args) { throw new NotSupportedException("PathUtil.I is not written."); }
		internal static dynamic O(params object[] args) { throw new NotSupportedException("PathUtil.O is not written."); }

		internal dynamic Append(params object[] args) { throw new NotSupportedException("PathUtil.Append is not written."); }
		internal dynamic RemoveLast(params object[] args) { throw new NotSupportedException("PathUtil.RemoveLast is not written."); }
		internal dynamic W(params object[] args) { throw new NotSupportedException("PathUtil.W is not written."); }
		internal dynamic Y(params object[] args) { throw new NotSupportedException("PathUtil.Y is not written."); }
		internal dynamic d(params object[] args) { throw new NotSupportedException("PathUtil.d is not written."); }
		internal static dynamic Escape(params object[] args) { throw new NotSupportedException("PathUtil.Escape is not written."); }
		internal static dynamic GetParent(params object[] args) { throw new NotSupportedException("PathUtil.GetParent is not written."); }
		internal static dynamic IsPrefix(params object[] args) { throw new NotSupportedException("PathUtil.IsPrefix is not written."); }
		internal static dynamic Matches(params object[] args) { throw new NotSupportedException("PathUtil.Matches is not written."); }
		internal static dynamic V(params object[] args) { throw new NotSupportedException("PathUtil.V is not written."); }

	}

	internal abstract class Pi {
		/// <summary>A star column over one table (SELECT t.*): its index, its text and its table.</summary>
		internal sealed class StarColumn : ComputedValueColumn, IStarExpression {
			private readonly SqlTable table;

			public StarColumn(int index, string text, SqlTable table) : base(text, null) {
				this.table = table;
			}

			public string GetText() {
				return GetName();
			}

			public new string GetAlias() {
				return table == null ? null : table.GetAlias();
			}

			protected override IValue Evaluate2(IValueList scope) {
				return new ValueBase(null);
			}

			public override void ReplaceChild(IExpression oldChild, IExpression newChild) {
			}

			public override ItemList<IExpression> GetChildren() {
				return null;
			}

			public override bool IsConstant() {
				return false;
			}

			public override void Bind(IRowContext context) {
			}

			public override IValue ResolveValue(IValueList scope) {
				return Evaluate2(scope);
			}

			protected override ColumnInfo BuildMetaInfo(int index, int depth) {
				return CreateMetaInfo(index);
			}
		}

		public Pi(params object[] args) {
		}

		internal static dynamic X(params object[] args) { throw new NotSupportedException("StarColumn.X is not written."); }

		internal dynamic A(params object[] args) { throw new NotSupportedException("StarColumn.A is not written."); }
		internal dynamic U(params object[] args) { throw new NotSupportedException("StarColumn.U is not written."); }
		internal dynamic d(params object[] args) { throw new NotSupportedException("StarColumn.d is not written."); }
		internal static dynamic yU(params object[] args) { throw new NotSupportedException("StarColumn.yU is not written."); }

		protected abstract void BuildColumns(SqlCollection<SqlColumn> selectColumns, ItemList<SqlTable> tables);
		protected virtual SqlTable ResolveTable(SqlStatement statement) {
			return default(SqlTable);
		}
		protected abstract SqlCollection<SqlExpression> GetGroupings(SqlStatement statement);
		protected abstract SqlCollection<SqlOrderSpec> GetOrderSpecs(SqlStatement statement);
		protected abstract void AddJoinTables(SqlStatement statement, ItemList<SqlTable> tables);
		protected abstract SqlCollection<SqlColumn> CreateColumns(SqlStatement statement);
		protected abstract SqlTable ResolveSourceTable(SqlStatement statement, SqlTable table);
		protected abstract void ClearTables(ItemList<SqlTable> tables);
		protected abstract void ApplyLimits(SqlStatement statement, oZ context);
	}

	internal class ProviderConnection {
		internal dynamic GetCatalogName(params object[] args) { throw new NotSupportedException("ProviderConnection.GetCatalogName is not written."); }
		internal dynamic GetConnectionProperty(params object[] args) { throw new NotSupportedException("ProviderConnection.GetConnectionProperty is not written."); }
		internal dynamic GetLogger(params object[] args) { throw new NotSupportedException("ProviderConnection.GetLogger is not written."); }
		internal dynamic GetSchemaName(params object[] args) { throw new NotSupportedException("ProviderConnection.GetSchemaName is not written."); }
		internal dynamic LG(params object[] args) { throw new NotSupportedException("ProviderConnection.LG is not written."); }
		internal dynamic Qy(params object[] args) { throw new NotSupportedException("ProviderConnection.Qy is not written."); }
		internal dynamic tZ(params object[] args) { throw new NotSupportedException("ProviderConnection.tZ is not written."); }

	}

	/// <summary>
	/// The base of the provider's public connection: its connection string, its property map, the data connection
	/// that runs statements, its log and transformation handlers.
	/// </summary>
	public abstract class ProviderConnection2 : global::System.Data.Common.DbConnection {
		internal object customLogger;

		internal CapabilityConnection H() {
			return DataConnection;
		}

		internal StatementFactory k() {
			return DataConnection.LL();
		}

		internal CDataStatement m(int commandType, string commandText) {
			return DataConnection.LL().pw(DataConnection, commandType, commandText);
		}

		/// <summary>Opens the data connection (its data-access chain).</summary>
		public override void Open() {
			DataConnection.Open();
		}

		public override void Close() {
			if (dataConnection != null) {
				dataConnection.Close();
			}
		}

		internal void TestConnectionInternal() {
			bool wasOpen = DataConnection.IsOpen();
			DataConnection.Open();
			try {
				DataConnection.Lh().TestConnection();
			} finally {
				if (!wasOpen) {
					DataConnection.Close();
				}
			}
		}

		/// <summary>The last result of the connection (none is kept).</summary>
		internal System.Collections.Hashtable GetLastResultInternal() {
			return new System.Collections.Hashtable();
		}

		/// <summary>A schema collection: the tables (Tables) or a table's columns (Columns, restriction: the table).</summary>
		internal global::System.Data.DataTable GetSchemaInternal(string collection, string[] restrictions) {
			global::System.Data.DataTable result = new global::System.Data.DataTable(collection);
			string table = restrictions != null && restrictions.Length > 0 ? restrictions[restrictions.Length - 1] : null;
			if (string.Equals(collection, "Tables", StringComparison.OrdinalIgnoreCase)) {
				result.Columns.Add("TABLE_NAME");
				foreach (TableInfo info in DataConnection.GetTables(null, null, table)) {
					result.Rows.Add(info.GetTableName());
				}
			} else if (string.Equals(collection, "Columns", StringComparison.OrdinalIgnoreCase)) {
				result.Columns.Add("TABLE_NAME");
				result.Columns.Add("COLUMN_NAME");
				foreach (ColumnInfo info in DataConnection.GetColumns(null, null, table)) {
					result.Rows.Add(info.GetTableName(), info.GetColumnName());
				}
			} else {
				result.Columns.Add("CollectionName");
				result.Rows.Add("Tables");
				result.Rows.Add("Columns");
			}
			return result;
		}

		/// <summary>Applies a configuration string: each "name=value;" sets a connection property; the settings are given back.</summary>
		internal string ApplyConfiguration(ConfigurationString command) {
			foreach (System.Collections.Generic.KeyValuePair<string, string> pair in command.Pairs) {
				DataConnection.SetConnectionProperty(pair.Key, pair.Value);
			}
			return command.Text;
		}


		public delegate void ConnectionLogHandler(object sender, string message);

		internal string rawConnectionString = "";
		internal CapabilityConnection dataConnection;
		internal ConnectionLogHandler logHandler;
		internal Delegate syncTransformHandlers;
		internal KeyValueMap<string, object> connectionProperties = new KeyValueMap<string, object>();

		internal abstract global::System.Data.Common.DbConnectionStringBuilder ConnString { get; }

		internal abstract CapabilityConnection DataConnection { get; }

		internal abstract void Initialize();
	}

	internal class ProviderOptions {
	}

	internal class ProxyInvoker {
		public ProxyInvoker(params object[] args) {
		}

		internal dynamic BindMethod(params object[] args) { throw new NotSupportedException("ProxyInvoker.BindMethod is not written."); }
		internal dynamic Invoke(params object[] args) { throw new NotSupportedException("ProxyInvoker.Invoke is not written."); }

	}

	internal class ResultSetSettings {
		internal dynamic CloseReaderAtEnd;
		internal dynamic DataAvailableMode;
		internal static dynamic ModeAfterResults;
		internal static dynamic ModeBeforeResults;
		internal static dynamic ModeDirect;
		internal static dynamic ModeOnFirstNextResult;

	}

	internal class SchemaProviderBase {
	}

	internal class ScratchBuffer {
		internal dynamic Set(params object[] args) { throw new NotSupportedException("ScratchBuffer.Set is not written."); }
		internal dynamic k(params object[] args) { throw new NotSupportedException("ScratchBuffer.k is not written."); }

		internal dynamic Add(params object[] args) { throw new NotSupportedException("ScratchBuffer.Add is not written."); }
		internal dynamic Count(params object[] args) { throw new NotSupportedException("ScratchBuffer.Count is not written."); }
		internal dynamic e(params object[] args) { throw new NotSupportedException("ScratchBuffer.e is not written."); }

	}

	internal class SessionState {
	}

	internal abstract class SettingsProviderBase<T1, T2, T3> {
		internal dynamic DefaultContext;
		internal dynamic EventListener;
		internal dynamic GetOAuthAuthorization(params object[] args) { throw new NotSupportedException("SettingsProviderBase.GetOAuthAuthorization is not written."); }
		internal dynamic GetProjectId(params object[] args) { throw new NotSupportedException("SettingsProviderBase.GetProjectId is not written."); }
		internal dynamic PrimaryContext;
		internal dynamic SecondaryContext;
		internal dynamic SetOAuthAuthorization(params object[] args) { throw new NotSupportedException("SettingsProviderBase.SetOAuthAuthorization is not written."); }
		internal dynamic SetProjectId(params object[] args) { throw new NotSupportedException("SettingsProviderBase.SetProjectId is not written."); }

		protected internal abstract T1 CreateSessionState();
		protected internal abstract T2 CreateCredentialStore();
		protected internal abstract T3 CreateOptions();
		protected internal abstract ConfigurationSource GetPrimaryContext();
		protected internal abstract ConfigurationSource GetSecondaryContext();
		protected internal abstract ConfigurationSource GetDefaultContext();
		protected internal virtual string ResolveAuthToken(AuthRequest request) {
			return default(string);
		}
		public abstract void NotifyCredentials(string user, string password, string domain, string realm);
		public abstract void NotifyLimits(int current, int maximum, bool[] cancel);
		public abstract void NotifyWarning(string code, string message);
		public abstract void NotifyDetailed(string source, string kind, string message, long code, string host, string port, string path, string user, string detail, bool isSecure, bool isFinal);
		public abstract void NotifyStatus(int level, string source, string message, long code, string host, string path, string detail);
		public abstract void NotifyInfo(string code, string message);
	}

	internal class SqlExecutionContext {
		/// <summary>The upsert command of a bulk copy into the cache database: the cache database keeps none, so no
		/// command is made and no rows are held.</summary>
		internal global::System.Data.Common.DbCommand J(SqlTable table, ColumnInfo[] columns, int[] mappings, out global::System.Data.DataTable cachedRows) {
			cachedRows = new global::System.Data.DataTable();
			return null;
		}

		internal dynamic T(params object[] args) { throw new NotSupportedException("SqlExecutionContext.T is not written."); }
		internal dynamic X(params object[] args) { throw new NotSupportedException("SqlExecutionContext.X is not written."); }

		internal dynamic BeginTransaction(params object[] args) { throw new NotSupportedException("SqlExecutionContext.BeginTransaction is not written."); }
		internal dynamic CommitTransaction(params object[] args) { throw new NotSupportedException("SqlExecutionContext.CommitTransaction is not written."); }
		internal dynamic Connection;
		internal dynamic CreateStatement(params object[] args) { throw new NotSupportedException("SqlExecutionContext.CreateStatement is not written."); }
		internal dynamic ExecuteQuery(params object[] args) { throw new NotSupportedException("SqlExecutionContext.ExecuteQuery is not written."); }
		internal dynamic GetColumnMetadata(params object[] args) { throw new NotSupportedException("SqlExecutionContext.GetColumnMetadata is not written."); }
		internal dynamic GetColumns(params object[] args) { throw new NotSupportedException("SqlExecutionContext.GetColumns is not written."); }
		internal dynamic GetResultSetSettings(params object[] args) { throw new NotSupportedException("SqlExecutionContext.GetResultSetSettings is not written."); }
		internal dynamic La(params object[] args) { throw new NotSupportedException("SqlExecutionContext.La is not written."); }
		internal dynamic Lc(params object[] args) { throw new NotSupportedException("SqlExecutionContext.Lc is not written."); }
		internal dynamic Log(params object[] args) { throw new NotSupportedException("SqlExecutionContext.Log is not written."); }
		internal dynamic M(params object[] args) { throw new NotSupportedException("SqlExecutionContext.M is not written."); }
		internal dynamic N(params object[] args) { throw new NotSupportedException("SqlExecutionContext.N is not written."); }
		internal dynamic Qc(params object[] args) { throw new NotSupportedException("SqlExecutionContext.Qc is not written."); }
		internal dynamic Qp(params object[] args) { throw new NotSupportedException("SqlExecutionContext.Qp is not written."); }
		internal dynamic Qr(params object[] args) { throw new NotSupportedException("SqlExecutionContext.Qr is not written."); }
		internal dynamic Qt(params object[] args) { throw new NotSupportedException("SqlExecutionContext.Qt is not written."); }
		internal dynamic R(params object[] args) { throw new NotSupportedException("SqlExecutionContext.R is not written."); }
		internal dynamic ReadValue(params object[] args) { throw new NotSupportedException("SqlExecutionContext.ReadValue is not written."); }
		internal dynamic RollbackTransaction(params object[] args) { throw new NotSupportedException("SqlExecutionContext.RollbackTransaction is not written."); }
		internal dynamic aiz;
		internal dynamic cQ(params object[] args) { throw new NotSupportedException("SqlExecutionContext.cQ is not written."); }
		internal dynamic ch(params object[] args) { throw new NotSupportedException("SqlExecutionContext.ch is not written."); }
		internal dynamic cp(params object[] args) { throw new NotSupportedException("SqlExecutionContext.cp is not written."); }
		internal dynamic e(params object[] args) { throw new NotSupportedException("SqlExecutionContext.e is not written."); }
		internal dynamic hZ(params object[] args) { throw new NotSupportedException("SqlExecutionContext.hZ is not written."); }
		internal dynamic j(params object[] args) { throw new NotSupportedException("SqlExecutionContext.j is not written."); }
		internal dynamic oF(params object[] args) { throw new NotSupportedException("SqlExecutionContext.oF is not written."); }
		internal dynamic oN(params object[] args) { throw new NotSupportedException("SqlExecutionContext.oN is not written."); }
		internal dynamic tB(params object[] args) { throw new NotSupportedException("SqlExecutionContext.tB is not written."); }
		internal dynamic tG(params object[] args) { throw new NotSupportedException("SqlExecutionContext.tG is not written."); }
		internal dynamic tM(params object[] args) { throw new NotSupportedException("SqlExecutionContext.tM is not written."); }
		internal dynamic v(params object[] args) { throw new NotSupportedException("SqlExecutionContext.v is not written."); }
		internal dynamic wD(params object[] args) { throw new NotSupportedException("SqlExecutionContext.wD is not written."); }
		internal dynamic wE(params object[] args) { throw new NotSupportedException("SqlExecutionContext.wE is not written."); }
		internal dynamic wJ(params object[] args) { throw new NotSupportedException("SqlExecutionContext.wJ is not written."); }
		internal static dynamic DebugLevel;
		internal static dynamic GetColumnTable(params object[] args) { throw new NotSupportedException("SqlExecutionContext.GetColumnTable is not written."); }
		internal static dynamic IsSignedType(params object[] args) { throw new NotSupportedException("SqlExecutionContext.IsSignedType is not written."); }
		internal static dynamic Q;
		internal static dynamic ToBoolean(params object[] args) { throw new NotSupportedException("SqlExecutionContext.ToBoolean is not written."); }
		internal static dynamic ToInt32(params object[] args) { throw new NotSupportedException("SqlExecutionContext.ToInt32 is not written."); }
		internal static dynamic aip;
		internal static dynamic aiq;
		internal static dynamic air;
		internal static dynamic w;

	}


	internal abstract class UL {
		public UL(params object[] args) {
		}

		protected virtual eH BuildUncorrelated(Bo builder, BB statement, bool correlated) {
			return default(eH);
		}
		protected abstract SqlQueryStatement InlineCteQuery(BB statement);
	}

	internal abstract class Uo {
		public Uo(params object[] args) {
		}

		protected abstract int ReadLimit(PZ<IRowContext> parent);
		protected abstract int ReadOffset(PZ<IRowContext> parent);
	}

	/// <summary>
	/// A value with its data type (the engine's codes: 1 binary, 3 boolean, 5 date, 6 datetime, 7 decimal, 8 double,
	/// 9 guid, 11 int, 12 long, 16 string, 17 time); without a type given, the type is read from the value.
	/// </summary>
	internal class ValueBase : IValue {
		/// <summary>The value (tc: as the row reader reads it).</summary>
		public object tc() {
			return GetValue();
		}


		private object value;

		private int dataType;

		public ValueBase(object value) : this(value, TypeOf(value), null) {
		}

		public ValueBase(object value, int dataType, IRowContext context) {
			this.value = value;
			this.dataType = dataType;
		}

		internal static int TypeOf(object value) {
			switch (Convert.GetTypeCode(value)) {
				case TypeCode.Boolean: return 3;
				case TypeCode.DateTime: return 6;
				case TypeCode.Decimal: return 7;
				case TypeCode.Double:
				case TypeCode.Single: return 8;
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.Int32: return 11;
				case TypeCode.Int64: return 12;
			}
			if (value is byte[]) {
				return 1;
			}
			if (value is Guid) {
				return 9;
			}
			return 16;
		}

		public virtual int GetDataType() {
			return dataType;
		}

		public virtual object GetValue() {
			return value;
		}

		public virtual void SetValue(object value) {
			this.value = value is IValue ? ((IValue)value).GetValue() : value;
		}

		public virtual bool IsNull() {
			return value == null || value is DBNull;
		}

		/// <summary>The value's System.TypeCode as a number.</summary>
		public virtual int GetTypeCode() {
			return (int)Convert.GetTypeCode(value);
		}

		/// <summary>Compares with another value (nulls first; numbers as numbers, others as text).</summary>
		public virtual int CompareTo(IValue other, IRowContext context) {
			object a = GetValue();
			object b = other == null ? null : other.GetValue();
			if (a == null || b == null) {
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			if (a is IComparable && a.GetType() == b.GetType()) {
				return ((IComparable)a).CompareTo(b);
			}
			double x, y;
			if (double.TryParse(Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out x)
				&& double.TryParse(Convert.ToString(b, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out y)) {
				return x.CompareTo(y);
			}
			return string.CompareOrdinal(Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture), Convert.ToString(b, System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	internal class ValueConverter {
		internal dynamic FormatValue(params object[] args) { throw new NotSupportedException("ValueConverter.FormatValue is not written."); }
		internal dynamic ParseValue(params object[] args) { throw new NotSupportedException("ValueConverter.ParseValue is not written."); }
		internal dynamic nX(params object[] args) { throw new NotSupportedException("ValueConverter.nX is not written."); }
		internal dynamic q(params object[] args) { throw new NotSupportedException("ValueConverter.q is not written."); }
		internal static dynamic Default;

	}

	internal abstract class ViewSourceBase {
		public abstract SqlTable ExpandNestedQuery(SqlTable table, bool forceParse);
		public abstract bool IsDefined();
		public abstract bool CreateView(String viewName, SqlQueryStatement statement);
		public abstract bool AlterView(String viewName, SqlQueryStatement statement);
		public abstract bool DropView(String viewName);
		public abstract void SetSchema(String schema);
		public abstract string[] GetViewNames(String viewName);
		public abstract ColumnInfo[] GetColumnMetadata(String catalog, String schema, String table);
	}

	internal class WriteOptions {
		internal dynamic A(params object[] args) { throw new NotSupportedException("WriteOptions.A is not written."); }
		internal dynamic T(params object[] args) { throw new NotSupportedException("WriteOptions.T is not written."); }
		internal dynamic k(params object[] args) { throw new NotSupportedException("WriteOptions.k is not written."); }

		internal dynamic M;
		internal dynamic Q;
		internal dynamic R;
		internal dynamic b;
		internal dynamic d;
		internal dynamic e;
		internal dynamic ego;
		internal dynamic egt;
		internal dynamic egv;
		internal dynamic egy;
		internal dynamic f;
		internal dynamic g;
		internal dynamic h;
		internal dynamic j;
		internal dynamic m(params object[] args) { throw new NotSupportedException("WriteOptions.m is not written."); }
		internal dynamic o;
		internal dynamic r;

	}

	internal class WriteResult {
		internal dynamic X(params object[] args) { throw new NotSupportedException("WriteResult.X is not written."); }

		internal dynamic J;
		internal dynamic P;

	}

	internal abstract class WriterBase {
		internal dynamic Counter;
		internal dynamic Inner;
		internal dynamic PendingLength;
		internal dynamic Progress;

		public virtual void Finish() {
		}
	}

	internal class eH {
	}


	internal interface eU {
	}


	internal class efk<T> {
		internal dynamic A(params object[] args) { throw new NotSupportedException("efk.A is not written."); }
		internal dynamic I(params object[] args) { throw new NotSupportedException("efk.I is not written."); }

		internal dynamic d(params object[] args) { throw new NotSupportedException("efk.d is not written."); }
		internal dynamic e(params object[] args) { throw new NotSupportedException("efk.e is not written."); }
		internal dynamic m(params object[] args) { throw new NotSupportedException("efk.m is not written."); }

	}

	internal class fL {
	}


	/// <summary>
	/// A column that is a row source (a derived table): Open binds it, Fetch gives its next row, and the
	/// children SetInner gives it are its columns.
	/// </summary>
	internal abstract class fX : ComputedValueColumn {
		private ItemList<IExpression> inner = new ItemList<IExpression>();

		protected fX(string name, IColumn source) : base(name, source) {
		}

		internal string cc() {
			return GetTypeName();
		}

		internal int ch() {
			return GetIndex();
		}

		internal string cp() {
			return GetAlias();
		}

		internal string cr() {
			return GetName();
		}

		/// <summary>The column size; a row source has none.</summary>
		internal int pE() {
			return 0;
		}

		public override void ReplaceChild(IExpression oldChild, IExpression newChild) {
			SetInner(oldChild, newChild);
		}

		public virtual void SetInner(IExpression oldChild, IExpression newChild) {
			int index = oldChild == null ? -1 : inner.IndexOf(oldChild);
			if (index >= 0) {
				inner.Set(index, newChild);
			} else {
				inner.Add(newChild);
			}
		}

		public override ItemList<IExpression> GetChildren() {
			return inner;
		}

		public override bool IsConstant() {
			return false;
		}

		public override void Bind(IRowContext context) {
			Open(context);
		}

		public virtual void Open(IRowContext context) {
			foreach (IExpression child in inner) {
				child.Bind(context);
			}
		}

		public override IValue ResolveValue(IValueList scope) {
			return Fetch(scope);
		}

		protected override IValue Evaluate2(IValueList scope) {
			return Fetch(scope);
		}

		public virtual IValue Fetch(IValueList parameters) {
			return this;
		}

		public virtual void CloseSource() {
		}

		public virtual IColumn[] CreateSelfChildren() {
			IColumn[] columns = new IColumn[inner.Count()];
			for (int i = 0; i < columns.Length; i++) {
				columns[i] = (IColumn)inner.Get(i);
			}
			return columns;
		}

		protected override ColumnInfo BuildMetaInfo(int index, int depth) {
			return CreateMetaInfo(index);
		}

		public new virtual ColumnInfo GetColumnInfo(int ordinal, int index) {
			return base.GetColumnInfo(ordinal, index);
		}
	}

	internal interface fZs {
	}

	internal class iw {
		internal dynamic I(params object[] args) { throw new NotSupportedException("iw.I is not written."); }
		internal dynamic O(params object[] args) { throw new NotSupportedException("iw.O is not written."); }

	}

	internal abstract class oCo {
		internal dynamic AttributeRepeat;
		internal dynamic Elements;
		internal dynamic EmittedPaths;
		internal dynamic FilterPaths(params object[] args) { throw new NotSupportedException("oCo.FilterPaths is not written."); }
		internal dynamic HasAttributePaths;
		internal dynamic HasColumnPaths;
		internal dynamic HasRootPath;
		internal dynamic L;
		internal dynamic LowercaseValues;
		internal dynamic M;
		internal dynamic NormalizedPaths;
		internal dynamic PathBuilder;
		internal dynamic PendingError;
		internal dynamic TextBuffer;
		internal XmlRowWriter Writer = new XmlRowWriter();
		internal dynamic XmlParser;
		internal dynamic djd;
		internal dynamic dje;
		internal dynamic WriteCurrentElement(params object[] args) { throw new NotSupportedException("oCo.WriteCurrentElement is not written."); }
		internal dynamic c;

		public virtual void StartElement(string namespaceUri, string name, string qualifiedName, bool isEmpty) {
		}
		public virtual void EndElement(string namespaceUri, string name, string qualifiedName, bool isEmpty) {
		}
		protected internal virtual void FlushPending() {
		}
		protected internal virtual void WriteElement(string name) {
		}
		public virtual void Configure(ItemList<string> paths) {
		}
		public virtual void EndDocument() {
		}
		public abstract void SetAggregate(bool value);
		public virtual void SetPaths(JsonObject paths) {
		}
		public abstract void SetAggregatePaths(JsonObject paths);
	}

	internal class oZ {
		internal dynamic c(params object[] args) { throw new NotSupportedException("oZ.c is not written."); }
		internal dynamic cD(params object[] args) { throw new NotSupportedException("oZ.cD is not written."); }
		internal dynamic cn(params object[] args) { throw new NotSupportedException("oZ.cn is not written."); }
		internal dynamic tG(params object[] args) { throw new NotSupportedException("oZ.tG is not written."); }

	}

	internal interface oiR {
	}

	internal class ong {
		internal dynamic A(params object[] args) { throw new NotSupportedException("ong.A is not written."); }
		internal string I(params object[] args) { return null; }
		internal dynamic O(params object[] args) { throw new NotSupportedException("ong.O is not written."); }
		internal dynamic T(params object[] args) { throw new NotSupportedException("ong.T is not written."); }
		internal dynamic U(params object[] args) { throw new NotSupportedException("ong.U is not written."); }
		internal string X(params object[] args) { return null; }

		internal dynamic R(params object[] args) { throw new NotSupportedException("ong.R is not written."); }
		internal dynamic W(params object[] args) { throw new NotSupportedException("ong.W is not written."); }
		internal dynamic Y(params object[] args) { throw new NotSupportedException("ong.Y is not written."); }
		internal dynamic g(params object[] args) { throw new NotSupportedException("ong.g is not written."); }
		internal dynamic j(params object[] args) { throw new NotSupportedException("ong.j is not written."); }
		internal dynamic m(params object[] args) { throw new NotSupportedException("ong.m is not written."); }
		internal dynamic q(params object[] args) { throw new NotSupportedException("ong.q is not written."); }

	}

	internal class onm {
		public onm(params object[] args) {
		}

		internal dynamic P(params object[] args) { throw new NotSupportedException("onm.P is not written."); }
		internal string X(params object[] args) { return null; }

		internal dynamic H(params object[] args) { throw new NotSupportedException("onm.H is not written."); }
		internal string N(params object[] args) { return null; }
		internal dynamic j(params object[] args) { throw new NotSupportedException("onm.j is not written."); }
		internal dynamic m(params object[] args) { throw new NotSupportedException("onm.m is not written."); }

	}

	internal class onn {
		internal dynamic A(params object[] args) { throw new NotSupportedException("onn.A is not written."); }
		internal dynamic I(params object[] args) { throw new NotSupportedException("onn.I is not written."); }
		internal dynamic P(params object[] args) { throw new NotSupportedException("onn.P is not written."); }
		internal dynamic T(params object[] args) { throw new NotSupportedException("onn.T is not written."); }
		internal dynamic U(params object[] args) { throw new NotSupportedException("onn.U is not written."); }

		internal dynamic H(params object[] args) { throw new NotSupportedException("onn.H is not written."); }
		internal dynamic N(params object[] args) { throw new NotSupportedException("onn.N is not written."); }
		internal dynamic d(params object[] args) { throw new NotSupportedException("onn.d is not written."); }
		internal dynamic l(params object[] args) { throw new NotSupportedException("onn.l is not written."); }
		internal dynamic s(params object[] args) { throw new NotSupportedException("onn.s is not written."); }
		internal static dynamic K;
		internal static dynamic dfd;

	}

	internal abstract class oo {
		public oo(params object[] args) {
		}

		internal dynamic EnhancedDataAccess;
		internal dynamic I(params object[] args) { throw new NotSupportedException("oo.I is not written."); }
		internal dynamic PL;
		internal dynamic X(params object[] args) { throw new NotSupportedException("oo.X is not written."); }
		internal dynamic b(params object[] args) { throw new NotSupportedException("oo.b is not written."); }

		protected abstract bool ProcessRecursiveBatch(ItemList<IValueList> rows);
		protected abstract bool IsNonRecursive();
		protected virtual void tf(IResultSet results) {
		}
		protected abstract IResultSet OpenQuery(oZ context, SqlTable table, ColumnInfo[] columns, IValueList values, int mode);
		protected abstract ColumnInfo[] GetResultMetadata(IResultSet results, oZ context);
		protected abstract void RegisterTable(SqlTable table, oZ context, ColumnInfo[] columns);
		protected virtual void OnComplete(IResultSet results) {
		}
		protected virtual IValueList FetchUnique(IResultSet results, IValueList row) {
			return default(IValueList);
		}
		protected abstract void AddPageWatcher(IResultSet results, INextPageWatcher watcher);
	}

	internal abstract class ooR {
		internal dynamic BjZ;
		internal dynamic Bjy;

		public abstract string Evaluate(string[] args);
	}

	internal class ots {
		internal dynamic Y(params object[] args) { throw new NotSupportedException("ots.Y is not written."); }

	}

	internal enum OperandKind {
		UNKNOWN,
		COLUMN,
		STRING,
		NUMBER,
		BOOLEAN,
		NULL_VALUE,
		EXPRESSION
	}
}
