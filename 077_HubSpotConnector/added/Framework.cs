// The part's framework types that its files name and no part holds, with the members the files call. They were
// written from the calls: a member's type is dynamic where the files give it none, a method takes the arguments
// as the files pass them; virtual members return the default where the part's classes override them. A member that
// stands off the query path refuses (NotInPart); those of outside libraries (XML signature, certificate, codec and
// cipher engines, Windows CNG) refuse as such. The query path's types are written out in Runtime.cs, Requests.cs,
// Query.cs, HubSpotQueries.cs, Collections.cs, Records.cs, Json.cs, SqlUtilities.cs and Text.cs; the operations' cycle
// (the bottom data-access layer, ConnectorBase's configuration, MetadataTableBase, PagedSelectBase) and the members it calls in
// Cycle.cs.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Security.Cryptography;
using EvdeFen.Sql;

namespace HubSpotConnector {
	/// <summary>The refusal of a framework member that no part holds.</summary>
	internal static class NotInPart {
		public static NotSupportedException Member(string name) {
			return new NotSupportedException(name + " is not in this part: no part holds this member of the provider's framework.");
		}

		public static NotSupportedException Library(string name, string library) {
			return new NotSupportedException(name + " belongs to an outside library (" + library + ") that no registry serves; it is not here.");
		}
	}
	public partial class A {
		public A() { }
		public A(params object[] args) { }
	}
	public partial class ActionContext {
		public dynamic Oa(params object[] args) { throw NotInPart.Member("ActionContext.Oa"); }
		public dynamic DZ(params object[] args) { throw NotInPart.Member("ActionContext.DZ"); }
		public dynamic RW(params object[] args) { throw NotInPart.Member("ActionContext.RW"); }
		public dynamic GetResult(params object[] args) { throw NotInPart.Member("ActionContext.GetResult"); }
		public dynamic SetState(params object[] args) { throw NotInPart.Member("ActionContext.SetState"); }
		public dynamic WriteRow(params object[] args) { throw NotInPart.Member("ActionContext.WriteRow"); }
		public dynamic GetState(params object[] args) { throw NotInPart.Member("ActionContext.GetState"); }
		public dynamic RunRequest(params object[] args) { throw NotInPart.Member("ActionContext.RunRequest"); }
		public dynamic Feedback(params object[] args) { throw NotInPart.Member("ActionContext.Feedback"); }
		public dynamic Done(params object[] args) { throw NotInPart.Member("ActionContext.Done"); }
		public dynamic RunRequestAsUpdate(params object[] args) { throw NotInPart.Member("ActionContext.RunRequestAsUpdate"); }
		public dynamic GetConnectionProperty(params object[] args) { throw NotInPart.Member("ActionContext.GetConnectionProperty"); }
		public dynamic RunResponse(params object[] args) { throw NotInPart.Member("ActionContext.RunResponse"); }
	}
	public partial class AesCoreEngine {
		public AesCoreEngine() { }
		public AesCoreEngine(params object[] args) { }
		public dynamic k(params object[] args) { throw NotInPart.Library("AesCoreEngine.k", "cipher engine"); }
		public dynamic B(params object[] args) { throw NotInPart.Library("AesCoreEngine.B", "cipher engine"); }
		public dynamic T(params object[] args) { throw NotInPart.Library("AesCoreEngine.T", "cipher engine"); }
		public dynamic s(params object[] args) { throw NotInPart.Library("AesCoreEngine.s", "cipher engine"); }
		public dynamic l(params object[] args) { throw NotInPart.Library("AesCoreEngine.l", "cipher engine"); }
		public dynamic L(params object[] args) { throw NotInPart.Library("AesCoreEngine.L", "cipher engine"); }
		public dynamic o(params object[] args) { throw NotInPart.Library("AesCoreEngine.o", "cipher engine"); }
		public dynamic u(params object[] args) { throw NotInPart.Library("AesCoreEngine.u", "cipher engine"); }
		public dynamic m(params object[] args) { throw NotInPart.Library("AesCoreEngine.m", "cipher engine"); }
	}
	public partial class AliasResolver {
		public AliasResolver() { }
		public AliasResolver(params object[] args) { }
		public dynamic Modify(params object[] args) { throw NotInPart.Member("AliasResolver.Modify"); }
	}
	public partial class AlternateSinkBase {
		public AlternateSinkBase() { }
		public AlternateSinkBase(params object[] args) { }
		public virtual void RelayCode(int code, String message) { }
		public virtual void RelayUpdate(String name, String message) { }
		public virtual void RelayRecordIndexed(String name, String value, int index) { }
	}
	public partial class AnalyticsState {
		public AnalyticsState() { }
		public AnalyticsState(params object[] args) { }
		public static dynamic e(params object[] args) { throw NotInPart.Member("AnalyticsState.e"); }
		public static dynamic i(params object[] args) { throw NotInPart.Member("AnalyticsState.i"); }
		public static dynamic B(params object[] args) { throw NotInPart.Member("AnalyticsState.B"); }
		public static dynamic g(params object[] args) { throw NotInPart.Member("AnalyticsState.g"); }
	}
	partial class AssociationDescriptor {
		public dynamic dns { get; set; }
	}
	public partial class AsteriskExpander {
		public AsteriskExpander() { }
		public AsteriskExpander(params object[] args) { }
		public static dynamic o(params object[] args) { throw NotInPart.Member("AsteriskExpander.o"); }
	}
	public partial class AttributeDefinition {
		public AttributeDefinition() { }
		public AttributeDefinition(params object[] args) { }
		public dynamic y { get; set; }
		public dynamic T { get; set; }
		public dynamic n { get; set; }
		public dynamic m { get; set; }
		public dynamic C { get; set; }
		public dynamic q { get; set; }
	}
	public partial class AttributeItem {
		public AttributeItem() { }
		public AttributeItem(params object[] args) { }
		public dynamic AppendAttribute(params object[] args) { throw NotInPart.Member("AttributeItem.AppendAttribute"); }
		public dynamic ClearAttribute(params object[] args) { throw NotInPart.Member("AttributeItem.ClearAttribute"); }
		public dynamic SetAttribute(params object[] args) { throw NotInPart.Member("AttributeItem.SetAttribute"); }
	}
	public partial class AuthMechanismException : Exception {
		public AuthMechanismException() { }
		public AuthMechanismException(params object[] args) { }
		public static dynamic GetMessage(params object[] args) { throw NotInPart.Member("AuthMechanismException.GetMessage"); }
	}
	public partial class B {
		public B() { }
		public B(params object[] args) { }
	}
	public partial class BI {
		public BI() { }
		public BI(params object[] args) { }
		public dynamic g(params object[] args) { throw NotInPart.Member("BI.g"); }
		public dynamic w(params object[] args) { throw NotInPart.Member("BI.w"); }
		public dynamic o(params object[] args) { throw NotInPart.Member("BI.o"); }
		public dynamic k(params object[] args) { throw NotInPart.Member("BI.k"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("BI.m"); }
	}
	public partial class BID<T0> {
		public BID() { }
		public BID(params object[] args) { }
		public dynamic k(params object[] args) { throw NotInPart.Member("BID.k"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("BID.F"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("BID.m"); }
	}
	public partial class BL {
		public BL() { }
		public BL(params object[] args) { }
		public dynamic t(params object[] args) { throw NotInPart.Member("BL.t"); }
	}
	public partial class BaseConnection {
		public BaseConnection() { }
		public BaseConnection(params object[] args) { }
		public dynamic Wc(params object[] args) { throw NotInPart.Member("BaseConnection.Wc"); }
		public dynamic fU(params object[] args) { throw NotInPart.Member("BaseConnection.fU"); }
		public dynamic fa(params object[] args) { throw NotInPart.Member("BaseConnection.fa"); }
		public dynamic TA(params object[] args) { throw NotInPart.Member("BaseConnection.TA"); }
		public dynamic BB(params object[] args) { throw NotInPart.Member("BaseConnection.BB"); }
		public dynamic Br(params object[] args) { throw NotInPart.Member("BaseConnection.Br"); }
		public dynamic tP(params object[] args) { throw NotInPart.Member("BaseConnection.tP"); }
		public dynamic WT(params object[] args) { throw NotInPart.Member("BaseConnection.WT"); }
		public dynamic aP(params object[] args) { throw NotInPart.Member("BaseConnection.aP"); }
		public dynamic To(params object[] args) { throw NotInPart.Member("BaseConnection.To"); }
		public dynamic ta(params object[] args) { throw NotInPart.Member("BaseConnection.ta"); }
		public dynamic TF(params object[] args) { throw NotInPart.Member("BaseConnection.TF"); }
		public dynamic hG(params object[] args) { throw NotInPart.Member("BaseConnection.hG"); }
		public dynamic TD(params object[] args) { throw NotInPart.Member("BaseConnection.TD"); }
		public dynamic fG(params object[] args) { throw NotInPart.Member("BaseConnection.fG"); }
		public dynamic tN(params object[] args) { throw NotInPart.Member("BaseConnection.tN"); }
		public dynamic GQ(params object[] args) { throw NotInPart.Member("BaseConnection.GQ"); }
		public dynamic hz(params object[] args) { throw NotInPart.Member("BaseConnection.hz"); }
		public dynamic WD(params object[] args) { throw NotInPart.Member("BaseConnection.WD"); }
		public dynamic ty(params object[] args) { throw NotInPart.Member("BaseConnection.ty"); }
		public dynamic Ba(params object[] args) { throw NotInPart.Member("BaseConnection.Ba"); }
		public dynamic Wo(params object[] args) { throw NotInPart.Member("BaseConnection.Wo"); }
		public dynamic d(params object[] args) { throw NotInPart.Member("BaseConnection.d"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("BaseConnection.C"); }
		public dynamic ds(params object[] args) { throw NotInPart.Member("BaseConnection.ds"); }
		public dynamic g(params object[] args) { throw NotInPart.Member("BaseConnection.g"); }
		public dynamic p(params object[] args) { throw NotInPart.Member("BaseConnection.p"); }
		public dynamic dr(params object[] args) { throw NotInPart.Member("BaseConnection.dr"); }
		public dynamic dd(params object[] args) { throw NotInPart.Member("BaseConnection.dd"); }
		public dynamic w(params object[] args) { throw NotInPart.Member("BaseConnection.w"); }
		public dynamic ff(params object[] args) { throw NotInPart.Member("BaseConnection.ff"); }
		public dynamic KT(params object[] args) { throw NotInPart.Member("BaseConnection.KT"); }
		public dynamic mJ(params object[] args) { throw NotInPart.Member("BaseConnection.mJ"); }
		public dynamic WQ(params object[] args) { throw NotInPart.Member("BaseConnection.WQ"); }
		public dynamic TR(params object[] args) { throw NotInPart.Member("BaseConnection.TR"); }
		public dynamic TI(params object[] args) { throw NotInPart.Member("BaseConnection.TI"); }
		public dynamic i(params object[] args) { throw NotInPart.Member("BaseConnection.i"); }
		public dynamic GetBoolOption(params object[] args) { throw NotInPart.Member("BaseConnection.GetBoolOption"); }
		public dynamic GetFunctions(params object[] args) { throw NotInPart.Member("BaseConnection.GetFunctions"); }
		public dynamic GetTableNameSet(params object[] args) { throw NotInPart.Member("BaseConnection.GetTableNameSet"); }
		public dynamic GetPoolManager(params object[] args) { throw NotInPart.Member("BaseConnection.GetPoolManager"); }
		public dynamic GetSettings(params object[] args) { throw NotInPart.Member("BaseConnection.GetSettings"); }
		public dynamic IsOptionEnabled(params object[] args) { throw NotInPart.Member("BaseConnection.IsOptionEnabled"); }
		public dynamic GetForeignKeys(params object[] args) { throw NotInPart.Member("BaseConnection.GetForeignKeys"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("BaseConnection.s"); }
		public dynamic Wj(params object[] args) { throw NotInPart.Member("BaseConnection.Wj"); }
		public dynamic Ra(params object[] args) { throw NotInPart.Member("BaseConnection.Ra"); }
		public dynamic hF(params object[] args) { throw NotInPart.Member("BaseConnection.hF"); }
		public dynamic GetProcedures(params object[] args) { throw NotInPart.Member("BaseConnection.GetProcedures"); }
		public dynamic GetColumns(params object[] args) { throw NotInPart.Member("BaseConnection.GetColumns"); }
		public dynamic GetTables(params object[] args) { throw NotInPart.Member("BaseConnection.GetTables"); }
		public dynamic GetPrimaryKeys(params object[] args) { throw NotInPart.Member("BaseConnection.GetPrimaryKeys"); }
		public dynamic Y(params object[] args) { throw NotInPart.Member("BaseConnection.Y"); }
	}
	public partial class BaseTransform {
		public BaseTransform() { }
		public BaseTransform(params object[] args) { }
	}
	public partial class BatchCache {
		public BatchCache() { }
		public BatchCache(params object[] args) { }
		public dynamic q(params object[] args) { throw NotInPart.Member("BatchCache.q"); }
	}
	public partial interface BatchCallback {
	}
	public partial class BatchDataAccess : ProxyIDataAccess {
		public BatchDataAccess() : base(null, null) { }
		public BatchDataAccess(params object[] args) : base(null, null) { }
		public BatchDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	public partial class BatchExecutor {
		public BatchExecutor() { }
		public BatchExecutor(params object[] args) { }
		public dynamic hR(params object[] args) { throw NotInPart.Member("BatchExecutor.hR"); }
		public dynamic B(params object[] args) { throw NotInPart.Member("BatchExecutor.B"); }
		public dynamic Run(params object[] args) { throw NotInPart.Member("BatchExecutor.Run"); }
		public dynamic GetErrors(params object[] args) { throw NotInPart.Member("BatchExecutor.GetErrors"); }
	}
	public partial class BatchValuesByIndex {
		public BatchValuesByIndex() { }
		public BatchValuesByIndex(params object[] args) { }
	}
	public partial class BinaryConverter {
		public BinaryConverter() { }
		public BinaryConverter(params object[] args) { }
		public static dynamic CopyRange(params object[] args) { throw NotInPart.Member("BinaryConverter.CopyRange"); }
		public static dynamic FromString(params object[] args) { throw NotInPart.Member("BinaryConverter.FromString"); }
		public static dynamic ToBase64(params object[] args) { throw NotInPart.Member("BinaryConverter.ToBase64"); }
		public static dynamic EqualsIgnoreCase(params object[] args) { throw NotInPart.Member("BinaryConverter.EqualsIgnoreCase"); }
		public static dynamic StringToBytes(params object[] args) { throw NotInPart.Member("BinaryConverter.StringToBytes"); }
		public static dynamic BytesToText(params object[] args) { throw NotInPart.Member("BinaryConverter.BytesToText"); }
		public static dynamic xm(params object[] args) { throw NotInPart.Member("BinaryConverter.xm"); }
		public static dynamic Substring(params object[] args) { throw NotInPart.Member("BinaryConverter.Substring"); }
		public static dynamic ToUtf8Bytes(params object[] args) { throw NotInPart.Member("BinaryConverter.ToUtf8Bytes"); }
		public static dynamic FromBase64(params object[] args) { throw NotInPart.Member("BinaryConverter.FromBase64"); }
		public static dynamic ToAsciiString(params object[] args) { throw NotInPart.Member("BinaryConverter.ToAsciiString"); }
	}
	public partial class BlockDecryptorBase : BaseTransform {
		public BlockDecryptorBase() { }
		public BlockDecryptorBase(params object[] args) { }
		public dynamic eux { get; set; }
		public dynamic eut { get; set; }
		public virtual void UpdateDecrypt(byte[] iv, byte[] authData, byte[] tag, int tagBits) { }
		protected virtual void ProcessPendingBlock() { }
		public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) { throw NotInPart.Library("BlockDecryptorBase.TransformFinalBlock", "cipher engine"); }
	}
	public partial class BlockEncryptorBase : BaseTransform {
		public BlockEncryptorBase() { }
		public BlockEncryptorBase(params object[] args) { }
		public dynamic eux { get; set; }
		public dynamic eut { get; set; }
		public virtual void UpdateEncrypt(byte[] iv, byte[] authData, int tagBits) { }
		protected virtual void ProcessPendingBlock() { }
		public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) { throw NotInPart.Library("BlockEncryptorBase.TransformFinalBlock", "cipher engine"); }
	}
	public partial class BqW {
		public BqW() { }
		public BqW(params object[] args) { }
	}
	public partial class By {
		public By() { }
		public By(params object[] args) { }
		public dynamic X(params object[] args) { throw NotInPart.Member("By.X"); }
		public dynamic d(params object[] args) { throw NotInPart.Member("By.d"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("By.F"); }
	}
	public partial class CacheDriver {
		public CacheDriver() { }
		public CacheDriver(params object[] args) { }
		public dynamic GZ(params object[] args) { throw NotInPart.Member("CacheDriver.GZ"); }
		public dynamic k(params object[] args) { throw NotInPart.Member("CacheDriver.k"); }
	}
	public partial class CacheDriverInfo {
		public CacheDriverInfo() { }
		public CacheDriverInfo(params object[] args) { }
		public dynamic cgk { get; set; }
		public dynamic cfx { get; set; }
		public dynamic cfz { get; set; }
		public dynamic x { get; set; }
		public dynamic g { get; set; }
		public dynamic yv { get; set; }
		public dynamic i { get; set; }
		public dynamic yQ { get; set; }
		public dynamic cgi { get; set; }
		public dynamic v { get; set; }
		public static dynamic F(params object[] args) { throw NotInPart.Member("CacheDriverInfo.F"); }
	}
	public partial class CacheSettings {
		public CacheSettings() { }
		public CacheSettings(params object[] args) { }
	}
	public partial class CachedDataAccess : ProxyIDataAccess {
		public CachedDataAccess() : base(null, null) { }
		public CachedDataAccess(params object[] args) : base(null, null) { }
		public CachedDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	public partial class CalendarDate {
		public CalendarDate() { }
		public CalendarDate(params object[] args) { }
		public static dynamic j(params object[] args) { throw NotInPart.Member("CalendarDate.j"); }
		public dynamic H(params object[] args) { throw NotInPart.Member("CalendarDate.H"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("CalendarDate.C"); }
		public dynamic d(params object[] args) { throw NotInPart.Member("CalendarDate.d"); }
		public static dynamic i(params object[] args) { throw NotInPart.Member("CalendarDate.i"); }
		public static dynamic n(params object[] args) { throw NotInPart.Member("CalendarDate.n"); }
		public dynamic Y(params object[] args) { throw NotInPart.Member("CalendarDate.Y"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("CalendarDate.F"); }
	}
	public partial class CandidateValue {
		public CandidateValue() { }
		public CandidateValue(params object[] args) { }
	}
	public partial class CandidateValueAttribute : Attribute {
		public CandidateValueAttribute() { }
		public CandidateValueAttribute(params object[] args) { }
	}
	public partial class CapabilitiesProvider {
		public CapabilitiesProvider() { }
		public CapabilitiesProvider(params object[] args) { }
	}
	public partial class CatalogList {
		public CatalogList() { }
		public CatalogList(params object[] args) { }
		public dynamic H(params object[] args) { throw NotInPart.Member("CatalogList.H"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("CatalogList.s"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("CatalogList.q"); }
	}
	public partial class Certificate : WXN {
		public Certificate() { }
		public Certificate(params object[] args) { }
		public dynamic GetKeyInfoXml(params object[] args) { throw NotInPart.Library("Certificate.GetKeyInfoXml", "certificate engine"); }
	}
	public partial class CertificateComponent {
		public CertificateComponent() { }
		public CertificateComponent(params object[] args) { }
	}
	public partial class CertificateData {
		public CertificateData() { }
		public CertificateData(params object[] args) { }
	}
	public partial class CertificateEngine {
		public CertificateEngine() { }
		public CertificateEngine(params object[] args) { }
		public dynamic GetCertificateBytes(params object[] args) { throw NotInPart.Library("CertificateEngine.GetCertificateBytes", "certificate engine"); }
		public dynamic GetAuthVersion(params object[] args) { throw NotInPart.Library("CertificateEngine.GetAuthVersion", "certificate engine"); }
		public dynamic SetAuthVersion(params object[] args) { throw NotInPart.Library("CertificateEngine.SetAuthVersion", "certificate engine"); }
		public dynamic GetPassword(params object[] args) { throw NotInPart.Library("CertificateEngine.GetPassword", "certificate engine"); }
		public dynamic SetPassword(params object[] args) { throw NotInPart.Library("CertificateEngine.SetPassword", "certificate engine"); }
		public dynamic SetCertificate(params object[] args) { throw NotInPart.Library("CertificateEngine.SetCertificate", "certificate engine"); }
		public dynamic SetKeyData(params object[] args) { throw NotInPart.Library("CertificateEngine.SetKeyData", "certificate engine"); }
		public dynamic GetCertificate(params object[] args) { throw NotInPart.Library("CertificateEngine.GetCertificate", "certificate engine"); }
		public dynamic SetLogFile(params object[] args) { throw NotInPart.Library("CertificateEngine.SetLogFile", "certificate engine"); }
		public dynamic Dispose(params object[] args) { throw NotInPart.Library("CertificateEngine.Dispose", "certificate engine"); }
		public dynamic GetPublicData(params object[] args) { throw NotInPart.Library("CertificateEngine.GetPublicData", "certificate engine"); }
		public dynamic GetPrivateData(params object[] args) { throw NotInPart.Library("CertificateEngine.GetPrivateData", "certificate engine"); }
		public dynamic GetErrorMessage(params object[] args) { throw NotInPart.Library("CertificateEngine.GetErrorMessage", "certificate engine"); }
		public dynamic TransformString(params object[] args) { throw NotInPart.Library("CertificateEngine.TransformString", "certificate engine"); }
		public dynamic ResetEngine(params object[] args) { throw NotInPart.Library("CertificateEngine.ResetEngine", "certificate engine"); }
		public dynamic ClearStore(params object[] args) { throw NotInPart.Library("CertificateEngine.ClearStore", "certificate engine"); }
		public dynamic FlushStore(params object[] args) { throw NotInPart.Library("CertificateEngine.FlushStore", "certificate engine"); }
		public dynamic GetTextEncoding(params object[] args) { throw NotInPart.Library("CertificateEngine.GetTextEncoding", "certificate engine"); }
	}
	public partial class CertificateListener {
		public CertificateListener() { }
		public CertificateListener(params object[] args) { }
		public dynamic OnEvent(params object[] args) { throw NotInPart.Library("CertificateListener.OnEvent", "certificate engine"); }
	}
	public partial class Clock {
		public Clock() { }
		public Clock(params object[] args) { }
		public static dynamic X(params object[] args) { throw NotInPart.Member("Clock.X"); }
	}
	public partial class CloseableLogger {
		public CloseableLogger() { }
		public CloseableLogger(params object[] args) { }
		public dynamic aa(params object[] args) { throw NotInPart.Member("CloseableLogger.aa"); }
	}
	public partial class CngNative {
		public CngNative() { }
		public CngNative(params object[] args) { }
		public static int X(out IntPtr handle, string algorithm, string implementation, int flags) { handle = IntPtr.Zero; return NotSupported; }
		public static int X(IntPtr handle, int flags) { return 0; }
		public static string fbv { get; set; }
		public static string fbs { get; set; }
		public static byte[] G { get; set; }
		public static uint C(IntPtr provider, IntPtr keyHandleIn, string blobType, out IntPtr keyHandle, IntPtr keyObject, int keyObjectLength, byte[] key, int keyLength, int flags) { keyHandle = IntPtr.Zero; return unchecked((uint)NotSupported); }
		public static string b { get; set; }
		public static string S { get; set; }
		public static byte[] j(IntPtr keyHandle, byte[] input, byte[] tag, ref od state) { throw new PlatformNotSupportedException("The Windows CNG library (bcrypt) is not available here."); }
		public static string I { get; set; }
		public static dynamic V(params object[] args) { throw NotInPart.Library("CngNative.V", "Windows CNG library (bcrypt)"); }
		public static string R { get; set; }
		public static uint Y(IntPtr keyHandle) { return 0; }
		public static byte[] Y(IntPtr keyHandle, byte[] input, byte[] tag, ref od state) { throw new PlatformNotSupportedException("The Windows CNG library (bcrypt) is not available here."); }
		public static byte[] m(IntPtr handle, string property) { throw new PlatformNotSupportedException("The Windows CNG library (bcrypt) is not available here."); }
		/// <summary>The status the stand-in gives for each call that the Windows CNG library (bcrypt) would run: not supported.</summary>
		public const int NotSupported = unchecked((int)0xC00000BB);
	}
	public partial class CodecComponent {
		public CodecComponent() { }
		public CodecComponent(params object[] args) { }
	}
	public partial class CodecEngine {
		public CodecEngine() { }
		public CodecEngine(params object[] args) { }
		public dynamic GetOutputString(params object[] args) { throw NotInPart.Library("CodecEngine.GetOutputString", "codec engine"); }
		public dynamic SetCharset(params object[] args) { throw NotInPart.Library("CodecEngine.SetCharset", "codec engine"); }
		public dynamic GetEncodedBytes(params object[] args) { throw NotInPart.Library("CodecEngine.GetEncodedBytes", "codec engine"); }
		public dynamic DecodeBytes(params object[] args) { throw NotInPart.Library("CodecEngine.DecodeBytes", "codec engine"); }
		public dynamic GetTextEncoding(params object[] args) { throw NotInPart.Library("CodecEngine.GetTextEncoding", "codec engine"); }
		public dynamic GetEncodedString(params object[] args) { throw NotInPart.Library("CodecEngine.GetEncodedString", "codec engine"); }
		public dynamic SetLineEnding(params object[] args) { throw NotInPart.Library("CodecEngine.SetLineEnding", "codec engine"); }
		public dynamic GetBufferSize(params object[] args) { throw NotInPart.Library("CodecEngine.GetBufferSize", "codec engine"); }
		public dynamic GetCharset(params object[] args) { throw NotInPart.Library("CodecEngine.GetCharset", "codec engine"); }
		public dynamic SetFileName(params object[] args) { throw NotInPart.Library("CodecEngine.SetFileName", "codec engine"); }
		public dynamic GetEncodingType(params object[] args) { throw NotInPart.Library("CodecEngine.GetEncodingType", "codec engine"); }
		public dynamic SetEncodingType(params object[] args) { throw NotInPart.Library("CodecEngine.SetEncodingType", "codec engine"); }
		public dynamic SetFileMode(params object[] args) { throw NotInPart.Library("CodecEngine.SetFileMode", "codec engine"); }
		public dynamic SetStrictMode(params object[] args) { throw NotInPart.Library("CodecEngine.SetStrictMode", "codec engine"); }
		public dynamic SetLineLength(params object[] args) { throw NotInPart.Library("CodecEngine.SetLineLength", "codec engine"); }
		public dynamic GetFileMode(params object[] args) { throw NotInPart.Library("CodecEngine.GetFileMode", "codec engine"); }
		public dynamic GetStrictMode(params object[] args) { throw NotInPart.Library("CodecEngine.GetStrictMode", "codec engine"); }
		public dynamic GetLineLength(params object[] args) { throw NotInPart.Library("CodecEngine.GetLineLength", "codec engine"); }
		public dynamic ConvertString(params object[] args) { throw NotInPart.Library("CodecEngine.ConvertString", "codec engine"); }
		public dynamic FlushBuffers(params object[] args) { throw NotInPart.Library("CodecEngine.FlushBuffers", "codec engine"); }
		public dynamic ResetState(params object[] args) { throw NotInPart.Library("CodecEngine.ResetState", "codec engine"); }
		public dynamic CloseStream(params object[] args) { throw NotInPart.Library("CodecEngine.CloseStream", "codec engine"); }
		public dynamic Finish(params object[] args) { throw NotInPart.Library("CodecEngine.Finish", "codec engine"); }
		public dynamic ReadFromStream(params object[] args) { throw NotInPart.Library("CodecEngine.ReadFromStream", "codec engine"); }
		public dynamic WriteToStream(params object[] args) { throw NotInPart.Library("CodecEngine.WriteToStream", "codec engine"); }
		public dynamic Dispose(params object[] args) { throw NotInPart.Library("CodecEngine.Dispose", "codec engine"); }
		public dynamic GetOutputBytes(params object[] args) { throw NotInPart.Library("CodecEngine.GetOutputBytes", "codec engine"); }
		public dynamic WriteBytes(params object[] args) { throw NotInPart.Library("CodecEngine.WriteBytes", "codec engine"); }
	}
	public partial class CodecListener {
		public CodecListener() { }
		public CodecListener(params object[] args) { }
		public dynamic OnError(params object[] args) { throw NotInPart.Library("CodecListener.OnError", "codec engine"); }
		public dynamic OnStatus(params object[] args) { throw NotInPart.Library("CodecListener.OnStatus", "codec engine"); }
	}
	public partial class CollectionDefinition {
		public CollectionDefinition() { }
		public CollectionDefinition(params object[] args) { }
		public dynamic E { get; set; }
		public dynamic L { get; set; }
		public dynamic bkh { get; set; }
	}
	public partial class ColumnBinder {
		public ColumnBinder() { }
		public ColumnBinder(params object[] args) { }
	}
	public partial class ColumnCondition {
		public ColumnCondition() { }
		public ColumnCondition(params object[] args) { }
		public dynamic GetOperator(params object[] args) { throw NotInPart.Member("ColumnCondition.GetOperator"); }
		public dynamic GetValues(params object[] args) { throw NotInPart.Member("ColumnCondition.GetValues"); }
		public dynamic GetColumnName(params object[] args) { throw NotInPart.Member("ColumnCondition.GetColumnName"); }
		public dynamic GetValue(params object[] args) { throw NotInPart.Member("ColumnCondition.GetValue"); }
		public dynamic r(params object[] args) { throw NotInPart.Member("ColumnCondition.r"); }
		public dynamic B(params object[] args) { throw NotInPart.Member("ColumnCondition.B"); }
		public dynamic t(params object[] args) { throw NotInPart.Member("ColumnCondition.t"); }
		public dynamic u(params object[] args) { throw NotInPart.Member("ColumnCondition.u"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("ColumnCondition.s"); }
		public void V(ComparisonType value) { comparison = value; }
		public dynamic H(params object[] args) { throw NotInPart.Member("ColumnCondition.H"); }
		public dynamic d(params object[] args) { throw NotInPart.Member("ColumnCondition.d"); }
		public ComparisonType m() { return comparison; }
		private ComparisonType comparison;
	}
	public partial class ColumnDescriptor2 {
		public ColumnDescriptor2() { }
		public ColumnDescriptor2(params object[] args) { }
		public dynamic F { get; set; }
		public dynamic J { get; set; }
		public dynamic L { get; set; }
		public dynamic Y { get; set; }
		public dynamic O { get; set; }
	}
	public partial class ColumnFilter {
		public ColumnFilter() { }
		public ColumnFilter(params object[] args) { }
		public dynamic Names { get; set; }
		public dynamic Name { get; set; }
		public virtual void RemoveStateParameter(ActionContext context, MetadataItem item) { }
	}
	public partial class ColumnLookup {
		public ColumnLookup() { }
		public ColumnLookup(params object[] args) { }
		public static dynamic r(params object[] args) { throw NotInPart.Member("ColumnLookup.r"); }
		public static dynamic A(params object[] args) { throw NotInPart.Member("ColumnLookup.A"); }
		public static dynamic i(params object[] args) { throw NotInPart.Member("ColumnLookup.i"); }
		public static dynamic d(params object[] args) { throw NotInPart.Member("ColumnLookup.d"); }
		public static dynamic e(params object[] args) { throw NotInPart.Member("ColumnLookup.e"); }
		public static dynamic UseSingleFilter(params object[] args) { throw NotInPart.Member("ColumnLookup.UseSingleFilter"); }
		public static dynamic vb(params object[] args) { throw NotInPart.Member("ColumnLookup.vb"); }
		public static dynamic tm(params object[] args) { throw NotInPart.Member("ColumnLookup.tm"); }
		public static dynamic tr(params object[] args) { throw NotInPart.Member("ColumnLookup.tr"); }
		public static dynamic tW(params object[] args) { throw NotInPart.Member("ColumnLookup.tW"); }
		public static dynamic rV(params object[] args) { throw NotInPart.Member("ColumnLookup.rV"); }
		public static dynamic rH(params object[] args) { throw NotInPart.Member("ColumnLookup.rH"); }
		public static dynamic C(params object[] args) { throw NotInPart.Member("ColumnLookup.C"); }
		public static dynamic rp(params object[] args) { throw NotInPart.Member("ColumnLookup.rp"); }
		public static dynamic X(params object[] args) { throw NotInPart.Member("ColumnLookup.X"); }
		public static dynamic n(params object[] args) { throw NotInPart.Member("ColumnLookup.n"); }
		public static dynamic tG(params object[] args) { throw NotInPart.Member("ColumnLookup.tG"); }
		public static dynamic H(params object[] args) { throw NotInPart.Member("ColumnLookup.H"); }
		public static dynamic IncludeAPITables(params object[] args) { throw NotInPart.Member("ColumnLookup.IncludeAPITables"); }
		public static dynamic IncludeCustomTables(params object[] args) { throw NotInPart.Member("ColumnLookup.IncludeCustomTables"); }
		public static dynamic ta(params object[] args) { throw NotInPart.Member("ColumnLookup.ta"); }
		public static dynamic tv(params object[] args) { throw NotInPart.Member("ColumnLookup.tv"); }
		public static dynamic L(params object[] args) { throw NotInPart.Member("ColumnLookup.L"); }
		public static dynamic GetTableMetadata(params object[] args) { throw NotInPart.Member("ColumnLookup.GetTableMetadata"); }
		public static dynamic GetColumns(params object[] args) { throw NotInPart.Member("ColumnLookup.GetColumns"); }
		public static dynamic BuildOutputMap(params object[] args) { throw NotInPart.Member("ColumnLookup.BuildOutputMap"); }
		public static dynamic ApplyOutputMap(params object[] args) { throw NotInPart.Member("ColumnLookup.ApplyOutputMap"); }
		public static dynamic MapStaticPaths(params object[] args) { throw NotInPart.Member("ColumnLookup.MapStaticPaths"); }
		public static dynamic rw(params object[] args) { throw NotInPart.Member("ColumnLookup.rw"); }
		public static dynamic k(params object[] args) { throw NotInPart.Member("ColumnLookup.k"); }
		public static dynamic tP(params object[] args) { throw NotInPart.Member("ColumnLookup.tP"); }
		public static dynamic tC(params object[] args) { throw NotInPart.Member("ColumnLookup.tC"); }
		public static dynamic q(params object[] args) { throw NotInPart.Member("ColumnLookup.q"); }
		public static dynamic m(params object[] args) { throw NotInPart.Member("ColumnLookup.m"); }
		public static dynamic F(params object[] args) { throw NotInPart.Member("ColumnLookup.F"); }
		public static dynamic z(params object[] args) { throw NotInPart.Member("ColumnLookup.z"); }
	}
	partial class ColumnLookup {
	public enum LP {
		Unknown,
	}
	}
	public partial class ColumnMap {
		public ColumnMap() { }
		public ColumnMap(params object[] args) { }
		public dynamic buk { get; set; }
		public dynamic J { get; set; }
		public dynamic buj { get; set; }
	}
	public partial class ColumnMetadataProvider {
		public ColumnMetadataProvider() { }
		public ColumnMetadataProvider(params object[] args) { }
		public dynamic UR(params object[] args) { throw NotInPart.Member("ColumnMetadataProvider.UR"); }
	}
	public partial class ColumnQueryOptions {
		public ColumnQueryOptions() { }
		public ColumnQueryOptions(params object[] args) { }
		public dynamic k { get; set; }
		public dynamic w { get; set; }
		public dynamic o { get; set; }
		public dynamic U { get; set; }
		public dynamic ExpandCatalogSchemas { get; set; }
		public dynamic NativeHints { get; set; }
		public dynamic ExpandWhiteSpace { get; set; }
		public dynamic SortPseudoColumns { get; set; }
		public dynamic ShowAPICallColumn { get; set; }
		public dynamic t { get; set; }
	}
	public partial class ColumnReference : ComparisonSide {
		public ColumnReference() { }
		public ColumnReference(params object[] args) { }
	}
	public partial class CommandRunner {
		public CommandRunner() { }
		public CommandRunner(params object[] args) { }
		public dynamic L(params object[] args) { throw NotInPart.Member("CommandRunner.L"); }
		public dynamic Jf(params object[] args) { throw NotInPart.Member("CommandRunner.Jf"); }
		public dynamic MI(params object[] args) { throw NotInPart.Member("CommandRunner.MI"); }
		public dynamic JG(params object[] args) { throw NotInPart.Member("CommandRunner.JG"); }
		public dynamic n(params object[] args) { throw NotInPart.Member("CommandRunner.n"); }
		public dynamic Mc(params object[] args) { throw NotInPart.Member("CommandRunner.Mc"); }
		public dynamic X(params object[] args) { throw NotInPart.Member("CommandRunner.X"); }
		public dynamic cax { get; set; }
		public dynamic cau { get; set; }
		public dynamic j(params object[] args) { throw NotInPart.Member("CommandRunner.j"); }
		public dynamic K { get; set; }
		public dynamic TO(params object[] args) { throw NotInPart.Member("CommandRunner.TO"); }
		public dynamic a { get; set; }
		public dynamic S { get; set; }
		public dynamic cba { get; set; }
		public dynamic f { get; set; }
		public dynamic caw { get; set; }
		public dynamic y { get; set; }
		public dynamic l { get; set; }
		public dynamic r(params object[] args) { throw NotInPart.Member("CommandRunner.r"); }
		public dynamic B { get; set; }
		public dynamic MT(params object[] args) { throw NotInPart.Member("CommandRunner.MT"); }
		public dynamic Ts(params object[] args) { throw NotInPart.Member("CommandRunner.Ts"); }
		public dynamic TF(params object[] args) { throw NotInPart.Member("CommandRunner.TF"); }
		public dynamic Tl(params object[] args) { throw NotInPart.Member("CommandRunner.Tl"); }
		public dynamic e(params object[] args) { throw NotInPart.Member("CommandRunner.e"); }
		public dynamic Jh(params object[] args) { throw NotInPart.Member("CommandRunner.Jh"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("CommandRunner.q"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("CommandRunner.m"); }
		public dynamic Rf(params object[] args) { throw NotInPart.Member("CommandRunner.Rf"); }
		public dynamic g(params object[] args) { throw NotInPart.Member("CommandRunner.g"); }
		public virtual IResultSet CreateResultSet() { throw NotInPart.Member("CommandRunner.CreateResultSet"); }
		protected internal virtual void ValidateCacheState() { }
		public virtual void ValidateSelectInto() { }
		public virtual void PrepareSelect() { }
		public virtual void AssignStatement(SqlParser parser) { }
		public virtual void InitializeSource() { }
	}
	public partial class ComparisonSide {
		public ComparisonSide() { }
		public ComparisonSide(params object[] args) { }
		public dynamic Ub(params object[] args) { throw NotInPart.Member("ComparisonSide.Ub"); }
	}
	public partial class ConfigRequest {
		public ConfigRequest() { }
		public ConfigRequest(params object[] args) { }
		public dynamic IsProperty(params object[] args) { throw NotInPart.Member("ConfigRequest.IsProperty"); }
		public dynamic IsGet(params object[] args) { throw NotInPart.Member("ConfigRequest.IsGet"); }
		public dynamic GetBoolValue(params object[] args) { throw NotInPart.Member("ConfigRequest.GetBoolValue"); }
		public dynamic GetValue(params object[] args) { throw NotInPart.Member("ConfigRequest.GetValue"); }
		public dynamic GetIntValue(params object[] args) { throw NotInPart.Member("ConfigRequest.GetIntValue"); }
		public dynamic GetIndex(params object[] args) { throw NotInPart.Member("ConfigRequest.GetIndex"); }
	}
	public partial class ConnectionBase {
		public ConnectionBase() { }
		public ConnectionBase(params object[] args) { }
		public dynamic J { get; set; }
		public dynamic dgs { get; set; }
		public dynamic v { get; set; }
		public dynamic dgq { get; set; }
		public dynamic X(params object[] args) { throw NotInPart.Member("ConnectionBase.X"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("ConnectionBase.C"); }
		public dynamic V { get; set; }
		public dynamic p { get; set; }
		public virtual void RegisterParameters() { }
		public virtual void Connect(ActionContext c, IDataConnection d, ResultRow f) { }
	}
	partial class ConnectionBase {
	public partial class AuthMode {
		public AuthMode() { }
		public AuthMode(params object[] args) { }
	}
	}
	public partial class ConnectionHelper {
		public ConnectionHelper() { }
		public ConnectionHelper(params object[] args) { }
		public static dynamic B(params object[] args) { throw NotInPart.Member("ConnectionHelper.B"); }
	}
	public partial class ConnectionInfo {
		public ConnectionInfo() { }
		public ConnectionInfo(params object[] args) { }
		public dynamic Count { get; set; }
		public object this[int index] { get { throw NotInPart.Member("ConnectionInfo.this[]"); } }
	}
	public partial class ConnectionKind {
		public ConnectionKind() { }
		public ConnectionKind(params object[] args) { }
		public static dynamic K { get; set; }
		public static dynamic V(params object[] args) { throw NotInPart.Member("ConnectionKind.V"); }
	}
	public partial class ConnectionManager {
		public ConnectionManager() { }
		public ConnectionManager(params object[] args) { }
		public static dynamic L(params object[] args) { throw NotInPart.Member("ConnectionManager.L"); }
	}
	public partial class ConnectionMetadataBase {
		public ConnectionMetadataBase() { }
		public ConnectionMetadataBase(params object[] args) { }
	}
	public partial class ConnectionMode {
		public ConnectionMode() { }
		public ConnectionMode(params object[] args) { }
		public static dynamic btx { get; set; }
		public static dynamic O { get; set; }
	}
	public partial class ConnectionOptions {
		public ConnectionOptions() { }
		public ConnectionOptions(params object[] args) { }
		public dynamic t(params object[] args) { throw NotInPart.Member("ConnectionOptions.t"); }
		public dynamic H(params object[] args) { throw NotInPart.Member("ConnectionOptions.H"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("ConnectionOptions.s"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("ConnectionOptions.F"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("ConnectionOptions.q"); }
		public bool m() { return false; }
	}
	public partial class ConnectionPool {
		public ConnectionPool() { }
		public ConnectionPool(params object[] args) { }
		public dynamic d(params object[] args) { throw NotInPart.Member("ConnectionPool.d"); }
	}
	public partial class ConnectionScope {
		public ConnectionScope() { }
		public ConnectionScope(params object[] args) { }
		public dynamic k(params object[] args) { throw NotInPart.Member("ConnectionScope.k"); }
		public dynamic Dispose(params object[] args) { throw NotInPart.Member("ConnectionScope.Dispose"); }
	}
	public partial class ConnectionSettingsBase {
		public ConnectionSettingsBase() { }
		public ConnectionSettingsBase(params object[] args) { }
		public dynamic up { get; set; }
		public dynamic uM { get; set; }
		public dynamic uT { get; set; }
		public dynamic lfz { get; set; }
		public dynamic uW { get; set; }
		public dynamic ub { get; set; }
		public dynamic B { get; set; }
		public dynamic uY { get; set; }
		public dynamic uA { get; set; }
		public dynamic O { get; set; }
		public dynamic uc { get; set; }
		public dynamic uI { get; set; }
		public dynamic uj { get; set; }
		public dynamic uE { get; set; }
		public dynamic uD { get; set; }
		public dynamic uZ { get; set; }
		public dynamic Kl { get; set; }
		public dynamic Ku { get; set; }
		public dynamic KK { get; set; }
		public dynamic Kr { get; set; }
		public dynamic lge { get; set; }
		public dynamic F { get; set; }
		public dynamic C { get; set; }
		public dynamic Kh { get; set; }
		public dynamic V { get; set; }
		public dynamic lgg { get; set; }
		public dynamic Ko { get; set; }
		public dynamic l { get; set; }
		public dynamic u { get; set; }
		public dynamic o { get; set; }
		public dynamic X { get; set; }
		public dynamic g { get; set; }
		public dynamic lfu { get; set; }
		public dynamic f { get; set; }
		public dynamic s { get; set; }
		public dynamic M { get; set; }
		public dynamic lfv { get; set; }
		public dynamic lfw { get; set; }
		public dynamic lfx { get; set; }
		public dynamic T { get; set; }
		public dynamic W { get; set; }
		public dynamic b { get; set; }
		public dynamic Y { get; set; }
		public dynamic A { get; set; }
		public dynamic J { get; set; }
		public dynamic I { get; set; }
		public dynamic j { get; set; }
		public dynamic E { get; set; }
		public dynamic q { get; set; }
		public dynamic lfy { get; set; }
		public dynamic ul { get; set; }
		public dynamic uu { get; set; }
		public dynamic uK { get; set; }
		public dynamic ur { get; set; }
		public dynamic uh { get; set; }
		public dynamic uN { get; set; }
		public dynamic uX { get; set; }
		public dynamic GetValidKeywords(params object[] args) { throw NotInPart.Member("ConnectionSettingsBase.GetValidKeywords"); }
		public dynamic RemoveKeyword(params object[] args) { throw NotInPart.Member("ConnectionSettingsBase.RemoveKeyword"); }
		public dynamic ContainsKey(params object[] args) { throw NotInPart.Member("ConnectionSettingsBase.ContainsKey"); }
		public bool TryGetProperty(string key, out object value) { value = null; return false; }
		public static dynamic Create(params object[] args) { throw NotInPart.Member("ConnectionSettingsBase.Create"); }
		public dynamic TrySetProperty(params object[] args) { throw NotInPart.Member("ConnectionSettingsBase.TrySetProperty"); }
		public dynamic GetPropertyName(params object[] args) { throw NotInPart.Member("ConnectionSettingsBase.GetPropertyName"); }
		public dynamic ArchivedConnectionProperty { get; set; }
		public dynamic AuthSchemeConnectionProperty { get; set; }
		public dynamic AutoCacheConnectionProperty { get; set; }
		public dynamic BatchSizeConnectionProperty { get; set; }
		public dynamic BrowsableSchemasConnectionProperty { get; set; }
		public dynamic CacheConnectionConnectionProperty { get; set; }
		public dynamic CacheLocationConnectionProperty { get; set; }
		public dynamic CacheMetadataConnectionProperty { get; set; }
		public dynamic CacheProviderConnectionProperty { get; set; }
		public dynamic CacheToleranceConnectionProperty { get; set; }
		public dynamic CallbackURLConnectionProperty { get; set; }
		public dynamic CallPropertiesFileConnectionProperty { get; set; }
		public dynamic ColumnSizesConnectionProperty { get; set; }
		public dynamic CompanyPropertiesFileConnectionProperty { get; set; }
		public dynamic ConnectionLifeTimeConnectionProperty { get; set; }
		public dynamic ContactPropertiesFileConnectionProperty { get; set; }
		public dynamic DealPropertiesFileConnectionProperty { get; set; }
		public dynamic EmailPropertiesFileConnectionProperty { get; set; }
		public dynamic ExpandAssociationsConnectionProperty { get; set; }
		public dynamic FeedbackSubmissionPropertiesFileConnectionProperty { get; set; }
		public dynamic FirewallPasswordConnectionProperty { get; set; }
		public dynamic FirewallPortConnectionProperty { get; set; }
		public dynamic FirewallServerConnectionProperty { get; set; }
		public dynamic FirewallTypeConnectionProperty { get; set; }
		public dynamic FirewallUserConnectionProperty { get; set; }
		public dynamic GenerateSchemaFilesConnectionProperty { get; set; }
		public dynamic GoalPropertiesFileConnectionProperty { get; set; }
		public dynamic IncludeCustomTablesConnectionProperty { get; set; }
		public dynamic InitiateOAuthConnectionProperty { get; set; }
		public dynamic LeadPropertiesFileConnectionProperty { get; set; }
		public dynamic LineItemPropertiesFileConnectionProperty { get; set; }
		public dynamic LocationConnectionProperty { get; set; }
		public dynamic LogfileConnectionProperty { get; set; }
		public dynamic LogModulesConnectionProperty { get; set; }
		public dynamic MaxLogFileCountConnectionProperty { get; set; }
		public dynamic MaxLogFileSizeConnectionProperty { get; set; }
		public dynamic MaxRowsConnectionProperty { get; set; }
		public dynamic MeetingPropertiesFileConnectionProperty { get; set; }
		public dynamic NotePropertiesFileConnectionProperty { get; set; }
		public dynamic NumberColumnModeConnectionProperty { get; set; }
		public dynamic OAuthAccessTokenConnectionProperty { get; set; }
		public dynamic OAuthClientIdConnectionProperty { get; set; }
		public dynamic OAuthClientSecretConnectionProperty { get; set; }
		public dynamic OAuthExpiresInConnectionProperty { get; set; }
		public dynamic OAuthOptionalScopesConnectionProperty { get; set; }
		public dynamic OAuthRefreshTokenConnectionProperty { get; set; }
		public dynamic OAuthRequiredScopesConnectionProperty { get; set; }
		public dynamic OAuthSettingsLocationConnectionProperty { get; set; }
		public dynamic OAuthTokenTimestampConnectionProperty { get; set; }
		public dynamic OAuthVerifierConnectionProperty { get; set; }
		public dynamic OfflineConnectionProperty { get; set; }
		public dynamic OrderPropertiesFileConnectionProperty { get; set; }
		public dynamic OtherConnectionProperty { get; set; }
		public dynamic PagesizeConnectionProperty { get; set; }
		public dynamic PoolIdleTimeoutConnectionProperty { get; set; }
		public dynamic PoolMaxSizeConnectionProperty { get; set; }
		public dynamic PoolMinSizeConnectionProperty { get; set; }
		public dynamic PoolWaitTimeConnectionProperty { get; set; }
		public dynamic ProductPropertiesFileConnectionProperty { get; set; }
		public dynamic ProxyAuthSchemeConnectionProperty { get; set; }
		public dynamic ProxyAutoDetectConnectionProperty { get; set; }
		public dynamic ProxyExceptionsConnectionProperty { get; set; }
		public dynamic ProxyPasswordConnectionProperty { get; set; }
		public dynamic ProxyPortConnectionProperty { get; set; }
		public dynamic ProxyServerConnectionProperty { get; set; }
		public dynamic ProxySSLTypeConnectionProperty { get; set; }
		public dynamic ProxyUserConnectionProperty { get; set; }
		public dynamic PseudoColumnsConnectionProperty { get; set; }
		public dynamic QuotePropertiesFileConnectionProperty { get; set; }
		public dynamic ReadonlyConnectionProperty { get; set; }
		public dynamic RTKConnectionProperty { get; set; }
		public dynamic SchemaConnectionProperty { get; set; }
		public dynamic SSLServerCertConnectionProperty { get; set; }
		public dynamic TablesConnectionProperty { get; set; }
		public dynamic TaskPropertiesFileConnectionProperty { get; set; }
		public dynamic TicketPropertiesFileConnectionProperty { get; set; }
		public dynamic TimeoutConnectionProperty { get; set; }
		public dynamic UseConnectionPoolingConnectionProperty { get; set; }
		public dynamic UseDisplayNamesConnectionProperty { get; set; }
		public dynamic UseDropdownLabelsConnectionProperty { get; set; }
		public dynamic UserDefinedViewsConnectionProperty { get; set; }
		public dynamic UseSimpleNamesConnectionProperty { get; set; }
		public dynamic VerbosityConnectionProperty { get; set; }
		public dynamic ViewsConnectionProperty { get; set; }
		public dynamic Clear(params object[] args) { throw NotInPart.Member("ConnectionSettingsBase.Clear"); }
		public virtual bool ResetProperty(string name) { return default(bool); }
		public virtual bool SetPropertyValue(string name, object value) { return default(bool); }
		public virtual String GetCanonicalName(string name) { throw NotInPart.Member("ConnectionSettingsBase.GetCanonicalName"); }
		public virtual void FillMissingValues(ConnectionProperties properties) { }
		public virtual void ResetToDefaults() { }
		public virtual List<String> GetPropertyNames() { throw NotInPart.Member("ConnectionSettingsBase.GetPropertyNames"); }
		public virtual bool IsKnownProperty(string name) { return default(bool); }
		public virtual bool GetPropertyValue(string name, out object value) { value = default; return default(bool); }
	}
	public partial class ConnectionStatistics {
		public ConnectionStatistics() { }
		public ConnectionStatistics(params object[] args) { }
	}
	public partial class ConnectionStringBuilder {
		public ConnectionStringBuilder() { }
		public ConnectionStringBuilder(params object[] args) { }
		public dynamic L(params object[] args) { throw NotInPart.Member("ConnectionStringBuilder.L"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("ConnectionStringBuilder.m"); }
	}
	public partial class ConnectionStringPair {
		public ConnectionStringPair() { }
		public ConnectionStringPair(params object[] args) { }
		public dynamic Key { get; set; }
		public dynamic Value { get; set; }
	}
	public partial class ConnectionStringReader {
		public ConnectionStringReader() { }
		public ConnectionStringReader(params object[] args) { }
		public dynamic ReadPair(params object[] args) { throw NotInPart.Member("ConnectionStringReader.ReadPair"); }
	}
	public partial class ConnectionStringWriter {
		public ConnectionStringWriter() { }
		public ConnectionStringWriter(params object[] args) { }
		public dynamic Add(params object[] args) { throw NotInPart.Member("ConnectionStringWriter.Add"); }
		public dynamic GetConnectionString(params object[] args) { throw NotInPart.Member("ConnectionStringWriter.GetConnectionString"); }
	}
	public partial class ConnectorBase {
		public ConnectorBase() { }
		public ConnectorBase(params object[] args) { }
		public dynamic t { get; set; }
		public dynamic dgx { get; set; }
		public dynamic D { get; set; }
		public dynamic K { get; set; }
		public dynamic F { get; set; }
		public dynamic B { get; set; }
		public dynamic n { get; set; }
		public dynamic b { get; set; }
		public dynamic T { get; set; }
		public dynamic dgz { get; set; }
		public dynamic e { get; set; }
		public dynamic X(params object[] args) { throw NotInPart.Member("ConnectorBase.X"); }
		public dynamic dgu { get; set; }
		public dynamic dha { get; set; }
		public static dynamic O { get; set; }
		public static dynamic v { get; set; }
		public static dynamic Y { get; set; }
		public static dynamic J { get; set; }
		public static dynamic d { get; set; }
		public static dynamic x { get; set; }
		public static dynamic m { get; set; }
		public dynamic dgv { get; set; }
		public TableInfo dgw { get; set; }
		public dynamic dgy { get; set; }
		public dynamic C(params object[] args) { throw NotInPart.Member("ConnectorBase.C"); }
		public dynamic Connection { get; set; }
		public dynamic Settings { get; set; }
		public dynamic ExecuteRequest(params object[] args) { throw NotInPart.Member("ConnectorBase.ExecuteRequest"); }
		public dynamic RequestSpec { get; set; }
		public virtual void Prepare() { }
		protected internal virtual void RegisterTypes() { }
		public virtual System.Boolean IsSupportedStatement(EvdeFen.Sql.StatementType type) { return default(System.Boolean); }
	}
	public partial class ConstantNames {
		public ConstantNames() { }
		public ConstantNames(params object[] args) { }
		public static dynamic t { get; set; }
		public static dynamic v { get; set; }
		public static dynamic s { get; set; }
		public static dynamic H { get; set; }
		public static dynamic d { get; set; }
		public static dynamic P { get; set; }
		public static dynamic U { get; set; }
		public static dynamic W { get; set; }
		public static dynamic Y { get; set; }
		public static dynamic X { get; set; }
		public static dynamic R { get; set; }
		public static dynamic A { get; set; }
		public static dynamic N { get; set; }
		public static dynamic q { get; set; }
		public static dynamic m { get; set; }
		public static dynamic J { get; set; }
		public static dynamic E { get; set; }
	}
	public partial class CoreDataAccess : ProxyIDataAccess {
		public CoreDataAccess() : base(null, null) { }
		public CoreDataAccess(params object[] args) : base(null, null) { }
		public CoreDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	public partial class CreateSchemaCommand {
		public CreateSchemaCommand() { }
		public CreateSchemaCommand(params object[] args) { }
	}
	public partial class CredentialProvider {
		public CredentialProvider() { }
		public CredentialProvider(params object[] args) { }
	}
	partial class CrmRequestBuilder {
		public dynamic H(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.H"); }
		public dynamic u(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.u"); }
		public dynamic w(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.w"); }
		public dynamic o(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.o"); }
		public dynamic L(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.L"); }
		public dynamic B(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.B"); }
		public dynamic n(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.n"); }
		public dynamic j(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.j"); }
		public dynamic X(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.X"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.s"); }
		public dynamic A(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.A"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.F"); }
		public dynamic Y(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.Y"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("CrmRequestBuilder.m"); }
	}
	public partial class CurrentRequest {
		public CurrentRequest() { }
		public CurrentRequest(params object[] args) { }
		public dynamic d(params object[] args) { throw NotInPart.Member("CurrentRequest.d"); }
	}
	public partial class DataAccessSession {
		public DataAccessSession() { }
		public DataAccessSession(params object[] args) { }
		public dynamic GetConnection(params object[] args) { throw NotInPart.Member("DataAccessSession.GetConnection"); }
	}
	public partial class DataAdapter {
		public DataAdapter() { }
		public DataAdapter(params object[] args) { }
		public dynamic ConvertToString(params object[] args) { throw NotInPart.Member("DataAdapter.ConvertToString"); }
	}
	public partial class DataBuffer {
		public DataBuffer() { }
		public DataBuffer(params object[] args) { }
		public dynamic SetValue(params object[] args) { throw NotInPart.Member("DataBuffer.SetValue"); }
		public dynamic Clear(params object[] args) { throw NotInPart.Member("DataBuffer.Clear"); }
		public dynamic GetValue(params object[] args) { throw NotInPart.Member("DataBuffer.GetValue"); }
		public dynamic SetBytes(params object[] args) { throw NotInPart.Member("DataBuffer.SetBytes"); }
		public dynamic GetBytes(params object[] args) { throw NotInPart.Member("DataBuffer.GetBytes"); }
		public dynamic GetText(params object[] args) { throw NotInPart.Member("DataBuffer.GetText"); }
		public dynamic Length(params object[] args) { throw NotInPart.Member("DataBuffer.Length"); }
		public dynamic SetText(params object[] args) { throw NotInPart.Member("DataBuffer.SetText"); }
		public dynamic DecodeBase64(params object[] args) { throw NotInPart.Member("DataBuffer.DecodeBase64"); }
		public dynamic TextEquals(params object[] args) { throw NotInPart.Member("DataBuffer.TextEquals"); }
		public dynamic Replace(params object[] args) { throw NotInPart.Member("DataBuffer.Replace"); }
		public dynamic Contains(params object[] args) { throw NotInPart.Member("DataBuffer.Contains"); }
	}
	partial class DataConnection {
		public dynamic F(params object[] args) { throw NotInPart.Member("DataConnection.F"); }
	}
	partial class DataConnection {
	public partial class ConnectionOptions {
		public ConnectionOptions() { }
		public ConnectionOptions(params object[] args) { }
		public dynamic bmk { get; set; }
		public dynamic C(params object[] args) { throw NotInPart.Member("ConnectionOptions.C"); }
		public dynamic L { get; set; }
		public dynamic bml { get; set; }
		public dynamic y { get; set; }
		public dynamic bmi { get; set; }
	}
	}
	internal partial class DataObjectHandler : ConnectorBase, IDefinitionReader {
		public DataObjectHandler() { }
		public DataObjectHandler(params object[] args) { }
		public dynamic ResultsByTraceId { get; set; }
		public dynamic ProcessResponseRecord(params object[] args) { throw NotInPart.Member("DataObjectHandler.ProcessResponseRecord"); }
		public dynamic BatchValuesByIndex { get; set; }
		public TableInfo dgw { get; set; }
		public dynamic ExpandAssociations { get; set; }
		public dynamic t { get; set; }
		public dynamic IsAssociationTable { get; set; }
		public dynamic dgx { get; set; }
		public dynamic IsListMembershipTable { get; set; }
		public dynamic RepeatPath { get; set; }
		public dynamic T { get; set; }
		public dynamic GetWritableColumns(params object[] args) { throw NotInPart.Member("DataObjectHandler.GetWritableColumns"); }
		public dynamic dgz { get; set; }
		public dynamic C { get; set; }
		public dynamic K { get; set; }
		public dynamic WriteRows(params object[] args) { throw NotInPart.Member("DataObjectHandler.WriteRows"); }
		public dynamic BatchRowIndex { get; set; }
		public dynamic IsPropertiesTable { get; set; }
		public dynamic TrackWriteTrace { get; set; }
		public dynamic BatchSize { get; set; }
		public dynamic AddRowToBatch(params object[] args) { throw NotInPart.Member("DataObjectHandler.AddRowToBatch"); }
		public dynamic ExecuteBatchWrite(params object[] args) { throw NotInPart.Member("DataObjectHandler.ExecuteBatchWrite"); }
		public dynamic dgv { get; set; }
		public dynamic dgu { get; set; }
		public dynamic CurrentListId { get; set; }
		public dynamic Y { get; set; }
		public dynamic ConfigureAssociations(params object[] args) { throw NotInPart.Member("DataObjectHandler.ConfigureAssociations"); }
		public dynamic LoadTableAndMetadata(params object[] args) { throw NotInPart.Member("DataObjectHandler.LoadTableAndMetadata"); }
		public dynamic B { get; set; }
		public dynamic ApplyBatchResults(params object[] args) { throw NotInPart.Member("DataObjectHandler.ApplyBatchResults"); }
		public dynamic D { get; set; }
		public dynamic IsObjectsApiTable { get; set; }
		public dynamic IsListTable { get; set; }
		public dynamic SendBatchRequest(params object[] args) { throw NotInPart.Member("DataObjectHandler.SendBatchRequest"); }
		public dynamic CompleteBatch(params object[] args) { throw NotInPart.Member("DataObjectHandler.CompleteBatch"); }
		public dynamic BuildErrorResults(params object[] args) { throw NotInPart.Member("DataObjectHandler.BuildErrorResults"); }
		public dynamic b { get; set; }
		public dynamic CaptureRowValues(params object[] args) { throw NotInPart.Member("DataObjectHandler.CaptureRowValues"); }
		public dynamic StandardPropertyNames { get; set; }
		public dynamic n { get; set; }
		public dynamic WriteBatchRows(params object[] args) { throw NotInPart.Member("DataObjectHandler.WriteBatchRows"); }
		public virtual void CreateAssociationBuilder() { }
		public virtual void FinishBatch() { }
		protected internal virtual void WriteInputs(DataReader reader, ColumnMap columnMap, RequestClient request, IDefinitionReader handler) { }
		protected internal virtual void HandleFailure(ApiException error) { }
		protected internal virtual void BeginRecordWrite(RequestClient request, DataReader reader, ColumnMap columnMap, int index) { }
		protected internal virtual void WriteColumnValue(RequestClient request, EvdeFen.Sql.ColumnInfo column, string value, int index) { }
		public virtual void HandleRecordError(ResultRow row) { }
		public virtual void AfterPrepare(ActionContext context) { }
		public virtual void CollectResponse(ResultRow row) { }
		public virtual void ProcessResult(ResultRow row) { }
		protected internal virtual void FlushPending(ApiException error) { }
		public virtual void PrepareRequest() { }
		protected internal virtual void AddRecordResult(ResultRow row, RowCollection<ResultRow> results) { }
		protected internal virtual void AddContextResults(ResultRow row, RowCollection<ResultRow> results) { }
		protected internal virtual void BuildResults(ApiException error, RowCollection<ResultRow> results) { }
		public virtual void SendBatch(DataReader reader) { }
		public virtual void RouteStatement(ActionContext context) { }
		public virtual void CreateUpsertBuilder() { }
		protected internal virtual void ResolveUpsertKey(RequestClient client, DataReader reader, ColumnMap columnMap, int rowIndex) { }
		public virtual void ValidateStatementSupport(ActionContext context) { }
		public virtual void CollectRecord(ResultRow record) { }
		protected internal virtual void ApplyTracedValue(ResultRow response, ResultRow record) { }
		protected internal virtual void ApplyTraceIdValue(ResultRow response, ResultRow record) { }
		public virtual void WriteResults() { }
		public virtual void QueueRecord(ResultRow record) { }
		public virtual void ExecuteRequest() { }
		public virtual SqlStatement GetUpsertSelect(SqlParser parser) { throw NotInPart.Member("DataObjectHandler.GetUpsertSelect"); }
		protected internal virtual ColumnInfo[] BuildColumnArray(PropertyGroup metadata) { throw NotInPart.Member("DataObjectHandler.BuildColumnArray"); }
		protected internal virtual void ApplyUniqueValue(RowCollection<ResultRow> results, ResultRow record, string columnName, string value) { }
		protected internal virtual void ProcessPage(DataReader reader, ColumnMap columnMap, RequestClient client, IDefinitionReader handler) { }
		public virtual void PrepareRequest(DataReader reader) { }
	}
	public partial class DataReader {
		public DataReader() { }
		public DataReader(params object[] args) { }
		public dynamic hU(params object[] args) { throw NotInPart.Member("DataReader.hU"); }
		public dynamic hf(params object[] args) { throw NotInPart.Member("DataReader.hf"); }
		public dynamic hE(params object[] args) { throw NotInPart.Member("DataReader.hE"); }
		public dynamic IE(params object[] args) { throw NotInPart.Member("DataReader.IE"); }
		public dynamic IR(params object[] args) { throw NotInPart.Member("DataReader.IR"); }
		public dynamic IM(params object[] args) { throw NotInPart.Member("DataReader.IM"); }
	}
	public partial class DataSourceColumns {
		public DataSourceColumns() { }
		public DataSourceColumns(params object[] args) { }
		public static dynamic Y { get; set; }
		public static dynamic A { get; set; }
		public static dynamic t { get; set; }
		public static dynamic f { get; set; }
		public static dynamic W { get; set; }
		public static dynamic d { get; set; }
		public static dynamic S { get; set; }
		public static dynamic K { get; set; }
		public static dynamic R { get; set; }
		public static dynamic x { get; set; }
		public static dynamic P { get; set; }
		public static dynamic V { get; set; }
		public static dynamic L { get; set; }
		public static dynamic U { get; set; }
		public static dynamic M { get; set; }
		public static dynamic C { get; set; }
		public static dynamic I { get; set; }
		public static dynamic O { get; set; }
		public static dynamic N { get; set; }
		public static dynamic H { get; set; }
		public static dynamic e { get; set; }
		public static dynamic q { get; set; }
		public static dynamic b { get; set; }
		public static dynamic J { get; set; }
		public static dynamic G { get; set; }
		public static dynamic z { get; set; }
		public static dynamic AY { get; set; }
		public static dynamic AA { get; set; }
		public static dynamic Ad { get; set; }
		public static dynamic AS { get; set; }
		public static dynamic AK { get; set; }
		public static dynamic AR { get; set; }
		public static dynamic Ax { get; set; }
		public static dynamic AP { get; set; }
		public static dynamic AV { get; set; }
		public static dynamic AL { get; set; }
	}
	public partial class DataStream {
		public DataStream() { }
		public DataStream(params object[] args) { }
		public dynamic WU(params object[] args) { throw NotInPart.Member("DataStream.WU"); }
	}
	public partial class DateValue {
		public DateValue() { }
		public DateValue(params object[] args) { }
		public static dynamic L(params object[] args) { throw NotInPart.Member("DateValue.L"); }
		public static dynamic p(params object[] args) { throw NotInPart.Member("DateValue.p"); }
		public dynamic w(params object[] args) { throw NotInPart.Member("DateValue.w"); }
		public dynamic vU(params object[] args) { throw NotInPart.Member("DateValue.vU"); }
		public dynamic Ey(params object[] args) { throw NotInPart.Member("DateValue.Ey"); }
		public static dynamic q(params object[] args) { throw NotInPart.Member("DateValue.q"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("DateValue.m"); }
		public static dynamic Y(params object[] args) { throw NotInPart.Member("DateValue.Y"); }
	}
	public partial class DefaultResponse : ActionContext {
		public DefaultResponse() { }
		public DefaultResponse(params object[] args) { }
	}
	public partial class DefaultResultPolicy : ResultPolicy {
		public DefaultResultPolicy() { }
		public DefaultResultPolicy(params object[] args) { }
	}
	public partial class DefaultSettings {
		public DefaultSettings() { }
		public DefaultSettings(params object[] args) { }
		public static dynamic t(params object[] args) { throw NotInPart.Member("DefaultSettings.t"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("DefaultSettings.q"); }
	}
	public partial class DictionaryHelper {
		public DictionaryHelper() { }
		public DictionaryHelper(params object[] args) { }
		public static dynamic u(params object[] args) { throw NotInPart.Member("DictionaryHelper.u"); }
	}
	public partial class Ds {
		public Ds() { }
		public Ds(params object[] args) { }
		public static dynamic X(params object[] args) { throw NotInPart.Member("Ds.X"); }
	}
	public partial class DsaSignatureVerifier {
		public DsaSignatureVerifier() { }
		public DsaSignatureVerifier(params object[] args) { }
		public dynamic SetHashAlgorithm(params object[] args) { throw NotInPart.Library("DsaSignatureVerifier.SetHashAlgorithm", "signature engine"); }
		public dynamic SetCertificate(params object[] args) { throw NotInPart.Library("DsaSignatureVerifier.SetCertificate", "signature engine"); }
		public dynamic SetSignature(params object[] args) { throw NotInPart.Library("DsaSignatureVerifier.SetSignature", "signature engine"); }
		public dynamic SetData(params object[] args) { throw NotInPart.Library("DsaSignatureVerifier.SetData", "signature engine"); }
		public dynamic Verify(params object[] args) { throw NotInPart.Library("DsaSignatureVerifier.Verify", "signature engine"); }
	}
	public partial class E {
		public E() { }
		public E(params object[] args) { }
	}
	public partial class EcdsaSignatureVerifier {
		public EcdsaSignatureVerifier() { }
		public EcdsaSignatureVerifier(params object[] args) { }
		public dynamic SetHashAlgorithm(params object[] args) { throw NotInPart.Library("EcdsaSignatureVerifier.SetHashAlgorithm", "signature engine"); }
		public dynamic SetCertificate(params object[] args) { throw NotInPart.Library("EcdsaSignatureVerifier.SetCertificate", "signature engine"); }
		public dynamic SetSignature(params object[] args) { throw NotInPart.Library("EcdsaSignatureVerifier.SetSignature", "signature engine"); }
		public dynamic SetData(params object[] args) { throw NotInPart.Library("EcdsaSignatureVerifier.SetData", "signature engine"); }
		public dynamic Verify(params object[] args) { throw NotInPart.Library("EcdsaSignatureVerifier.Verify", "signature engine"); }
	}
	public partial class EmptyBytes {
		public EmptyBytes() { }
		public EmptyBytes(params object[] args) { }
		public static dynamic dss { get; set; }
		public static dynamic Value { get; set; }
		public static dynamic IsWindowsPlatform(params object[] args) { throw NotInPart.Library("EmptyBytes.IsWindowsPlatform", "XML signature and NTLM engine"); }
		protected internal virtual string Config(ConfigRequest request) { throw NotInPart.Library("EmptyBytes.Config", "cipher engine"); }
		public virtual void OnError( int code, string message ) { }
	}
	partial class HubSpotEndpoints {
	public enum EndpointKind {
		BlogTopics,
		Comments,
		Contacts,
		ContactFormSubmissions,
		ContactIdentityProfiles,
		Companies,
		CompanyProperties,
		None,
		CompanyPropertyGroups,
		ContactProperties,
		ContactPropertyGroups,
		Deals,
		DealPipelines,
		DealProperties,
		DealPropertyGroups,
		Domains,
		EmailCampaigns,
		EmailCampaignsEvents,
		EmailSubscriptions,
		EmailSubscriptionTypes,
		Engagements,
		EngagementScheduledTasks,
		EventLog,
		Files,
		Folders,
		Forms,
		FormFields,
		FormSubmissions,
		Pages,
		Settings,
		SocialChannels,
		SocialBroadcastResult,
		Templates,
		UrlMappings,
		Workflows,
		Products,
		ContactPropertiesHistory,
		DealPropertiesHistory,
		CompanyPropertiesHistory,
		LineItems,
		CrmAssociations,
		MarketingEmails,
		Tickets,
		TicketProperties,
		TicketPropertyGroups,
		Analytics,
		LineItemProperties,
		ProductProperties,
		Blog,
		Blogs,
		BlogAuthor,
		BlogAuthors,
		BlogPost,
		BlogPosts,
		BlogTopic,
		Comment,
		Domain,
		EmailCampaign,
		AllEmailCampaigns,
		EmailCampaignEvent,
		Company,
		CompanyRecentlyModified,
		CompanyRecentlyCreated,
		ContactsRecentlyUpdated,
		ContactSearch,
		ContactInList,
		ContactVid,
		ContactEmail,
		ContactAssociatedCompanyID,
		CompanyPropertiesByName,
		CompanyPropertyGroupsByName,
		ContactPropertyGroup,
		ContactProperty,
		TicketPropertiesByName,
		ContactPropertyGroupsByName,
		TicketPropertyGroupsByName,
		DealAssociations,
		Pipelines,
		DealRecentlyModified,
		DealRecentlyCreated,
		DealPropertyGroup,
		DealProperty,
		DealPropertyGroupsByName,
		Engagement,
		EngagementRecentlyModified,
		Tasks,
		File,
		Folder,
		Form,
		Page,
		SocialChannel,
		SocialMessage,
		Template,
		UrlMapping,
		Workflow,
		FormSubmissionsByContact,
		ProfileByVid,
		Product,
		ContactPropertyHistoryByVid,
		BatchContactPropertyHistoryByVids,
		DealPropertyHistoryByVid,
		BatchDealPropertyHistoryByVids,
		LineItem,
		MarketingEmailStatistics,
		WorkflowEnrollmentStatistics,
		AnalyticsViews,
		Ticket,
		BatchTickets,
		LIST,
		SocialMediaMessages,
		CRMAssociations,
		ContactHistory,
		AllContacts,
		ListContacts,
		RecentlyModifiedContacts,
		ContactsBySearch,
		RecentContacts,
		TicketById,
		ContactListById,
		CompanyById,
		DealById,
		TestConnectionContacts,
		TestConnectionEvents,
		TestConnectionSettings,
		UpdateProducts,
		UpdateLineItems,
		UpdateEmailSubscriptions,
		UpdateMarketingEmails,
		UpdateSettings,
		ContactEmailAddresses,
		UpdateContacts,
		UpdateCompanies,
		UpdateDeals,
		UpdateTickets,
		UpdateEngagements,
		UpdateForms,
		DeleteCompany,
		DeleteContact,
		DeleteTicket,
		DeleteDealAssociation,
		DeleteDeal,
		DeleteCompanyProperty,
		DeleteCompanyPropertyGroup,
		DeleteContactProperty,
		DeleteContactPropertyGroup,
		DeleteTicketProperty,
		DeleteTicketPropertyGroup,
		DeleteDealProperty,
		DeleteDealPropertyGroup,
		DeleteEngagement,
		DeleteForm,
		DeleteSetting,
		DeleteSocialMediaMessage,
		DeleteWorkflow,
		UnsubscribeEmail,
		DeleteProduct,
		BatchDeleteProducts,
		DeleteLineItem,
		BatchDeleteLineItems,
		DeleteCrmAssociations,
		DeleteMarketingEmail,
		DeleteLineItemProperty,
		DeleteProductProperty,
	}
	}
	public partial class EnhancedQueryDataAccess : ProxyIDataAccess {
		public EnhancedQueryDataAccess() : base(null, null) { }
		public EnhancedQueryDataAccess(params object[] args) : base(null, null) { }
		public EnhancedQueryDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	public partial class EnumeratorFactory {
		public EnumeratorFactory() { }
		public EnumeratorFactory(params object[] args) { }
		public static MapEntryEnumerator yt<K, V>(KeyValueMap<K, V> map) { return new MapEntryEnumerator(map.Keys); }
		public static dynamic yU(params object[] args) { throw NotInPart.Member("EnumeratorFactory.yU"); }
		public static dynamic o(params object[] args) { throw NotInPart.Member("EnumeratorFactory.o"); }
		public static dynamic ii(params object[] args) { throw NotInPart.Member("EnumeratorFactory.ii"); }
		public static dynamic yS(params object[] args) { throw NotInPart.Member("EnumeratorFactory.yS"); }
		public static dynamic H(params object[] args) { throw NotInPart.Member("EnumeratorFactory.H"); }
		public static dynamic u(params object[] args) { throw NotInPart.Member("EnumeratorFactory.u"); }
		public static dynamic yK(params object[] args) { throw NotInPart.Member("EnumeratorFactory.yK"); }
	}
	public partial class ErrorFactoryBase {
		public ErrorFactoryBase() { }
		public ErrorFactoryBase(params object[] args) { }
		public static dynamic F(params object[] args) { throw NotInPart.Member("ErrorFactoryBase.F"); }
	}
	public partial class ExecutionMode {
		public ExecutionMode() { }
		public ExecutionMode(params object[] args) { }
		public static dynamic GM { get; set; }
	}
	public partial class F {
		public F() { }
		public F(params object[] args) { }
		public static dynamic L(params object[] args) { throw NotInPart.Member("F.L"); }
		public static dynamic V(params object[] args) { throw NotInPart.Member("F.V"); }
		public static dynamic B(params object[] args) { throw NotInPart.Member("F.B"); }
	}
	public partial class FileEntry {
		public FileEntry() { }
		public FileEntry(params object[] args) { }
		public dynamic Exists(params object[] args) { throw NotInPart.Member("FileEntry.Exists"); }
		public static dynamic DirectorySeparator(params object[] args) { throw NotInPart.Member("FileEntry.DirectorySeparator"); }
		public dynamic GetFullPath(params object[] args) { throw NotInPart.Member("FileEntry.GetFullPath"); }
		public dynamic IsDirectory(params object[] args) { throw NotInPart.Member("FileEntry.IsDirectory"); }
		public dynamic IsAbsolute(params object[] args) { throw NotInPart.Member("FileEntry.IsAbsolute"); }
		public static dynamic Separator(params object[] args) { throw NotInPart.Member("FileEntry.Separator"); }
	}
	public partial class FileLocator {
		public FileLocator() { }
		public FileLocator(params object[] args) { }
		public dynamic X(params object[] args) { throw NotInPart.Member("FileLocator.X"); }
		public dynamic k(params object[] args) { throw NotInPart.Member("FileLocator.k"); }
		public dynamic w(params object[] args) { throw NotInPart.Member("FileLocator.w"); }
	}
	public partial class FileLock {
		public FileLock() { }
		public FileLock(params object[] args) { }
		public dynamic s(params object[] args) { throw NotInPart.Member("FileLock.s"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("FileLock.C"); }
	}
	public partial class FileSelector {
		public FileSelector() { }
		public FileSelector(params object[] args) { }
	}
	partial class FilterEntry {
		public dynamic r(params object[] args) { throw NotInPart.Member("FilterEntry.r"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("FilterEntry.C"); }
	}
	public partial class FilterKind {
		public FilterKind() { }
		public FilterKind(params object[] args) { }
		public static dynamic Criteria { get; set; }
		public static dynamic ConnectionProperty { get; set; }
		public static dynamic InValues { get; set; }
		public static dynamic Subquery { get; set; }
		public static dynamic ColumnMatch { get; set; }
		public static dynamic None { get; set; }
	}
	public partial class FolderSelector {
		public FolderSelector() { }
		public FolderSelector(params object[] args) { }
	}
	public partial class ForwardTarget {
		public ForwardTarget() { }
		public ForwardTarget(params object[] args) { }
		public dynamic NS(params object[] args) { throw NotInPart.Member("ForwardTarget.NS"); }
		public dynamic Nb(params object[] args) { throw NotInPart.Member("ForwardTarget.Nb"); }
		public dynamic RS(params object[] args) { throw NotInPart.Member("ForwardTarget.RS"); }
		public dynamic NN(params object[] args) { throw NotInPart.Member("ForwardTarget.NN"); }
	}
	public partial class GEE {
		public GEE() { }
		public GEE(params object[] args) { }
		public dynamic H(params object[] args) { throw NotInPart.Member("GEE.H"); }
	}
	public partial class GFH {
		public GFH() { }
		public GFH(params object[] args) { }
		public dynamic u(params object[] args) { throw NotInPart.Member("GFH.u"); }
		public dynamic V(params object[] args) { throw NotInPart.Member("GFH.V"); }
	}
	public partial class GFk {
		public GFk() { }
		public GFk(params object[] args) { }
		public dynamic jaa { get; set; }
		public dynamic izy { get; set; }
		public dynamic Y { get; set; }
		public dynamic izx { get; set; }
		public dynamic C { get; set; }
		public dynamic t { get; set; }
		public dynamic j(params object[] args) { throw NotInPart.Member("GFk.j"); }
	}
	public partial class GFm {
		public GFm() { }
		public GFm(params object[] args) { }
		public dynamic X(params object[] args) { throw NotInPart.Member("GFm.X"); }
		public dynamic k(params object[] args) { throw NotInPart.Member("GFm.k"); }
		public dynamic n(params object[] args) { throw NotInPart.Member("GFm.n"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("GFm.s"); }
		public dynamic o(params object[] args) { throw NotInPart.Member("GFm.o"); }
		public dynamic B(params object[] args) { throw NotInPart.Member("GFm.B"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("GFm.m"); }
	}
	public partial class GUP {
		public GUP() { }
		public GUP(params object[] args) { }
		public dynamic o(params object[] args) { throw NotInPart.Member("GUP.o"); }
		public dynamic kE(params object[] args) { throw NotInPart.Member("GUP.kE"); }
	}
	public partial class GrG {
		public GrG() { }
		public GrG(params object[] args) { }
		public dynamic n(params object[] args) { throw NotInPart.Library("GrG.n", "XML signature engine"); }
		public dynamic mn(params object[] args) { throw NotInPart.Library("GrG.mn", "XML signature engine"); }
		public dynamic Y(params object[] args) { throw NotInPart.Library("GrG.Y", "XML signature engine"); }
		public dynamic mI(params object[] args) { throw NotInPart.Library("GrG.mI", "XML signature engine"); }
		public dynamic X(params object[] args) { throw NotInPart.Library("GrG.X", "XML signature engine"); }
		public dynamic mp(params object[] args) { throw NotInPart.Library("GrG.mp", "XML signature engine"); }
		public dynamic V(params object[] args) { throw NotInPart.Library("GrG.V", "XML signature engine"); }
		public dynamic B(params object[] args) { throw NotInPart.Library("GrG.B", "XML signature engine"); }
		public dynamic mu(params object[] args) { throw NotInPart.Library("GrG.mu", "XML signature engine"); }
		public dynamic p(params object[] args) { throw NotInPart.Library("GrG.p", "XML signature engine"); }
		public dynamic PQ(params object[] args) { throw NotInPart.Library("GrG.PQ", "XML signature engine"); }
		public dynamic t(params object[] args) { throw NotInPart.Library("GrG.t", "XML signature engine"); }
		public dynamic C(params object[] args) { throw NotInPart.Library("GrG.C", "XML signature engine"); }
		public dynamic m(params object[] args) { throw NotInPart.Library("GrG.m", "XML signature engine"); }
		public dynamic SetLogger(params object[] args) { throw NotInPart.Library("GrG.SetLogger", "XML signature engine"); }
		public dynamic SetOwner(params object[] args) { throw NotInPart.Library("GrG.SetOwner", "XML signature engine"); }
		protected internal virtual void OnStartElement(int mode , string localName, string namespaceURI, string qName, string raw) { }
		protected internal virtual void OnEndElement() { }
		protected internal virtual void WriteRaw(int chNum, string srcString) { }
	}
	public partial class GrW {
		public GrW() { }
		public GrW(params object[] args) { }
		public dynamic lx(params object[] args) { throw NotInPart.Library("GrW.lx", "XML signature engine"); }
		public dynamic PT(params object[] args) { throw NotInPart.Library("GrW.PT", "XML signature engine"); }
	}
	public partial class Gra {
		public Gra() { }
		public Gra(params object[] args) { }
		public dynamic Zf(params object[] args) { throw NotInPart.Member("Gra.Zf"); }
		public dynamic ahf(params object[] args) { throw NotInPart.Member("Gra.ahf"); }
	}
	public partial class HmacCalculator {
		public HmacCalculator() { }
		public HmacCalculator(params object[] args) { }
		public dynamic SetEncodeOutput(params object[] args) { throw NotInPart.Member("HmacCalculator.SetEncodeOutput"); }
		public dynamic SetAlgorithm(params object[] args) { throw NotInPart.Member("HmacCalculator.SetAlgorithm"); }
		public dynamic SetData(params object[] args) { throw NotInPart.Member("HmacCalculator.SetData"); }
		public dynamic SetKey(params object[] args) { throw NotInPart.Member("HmacCalculator.SetKey"); }
		public dynamic Compute(params object[] args) { throw NotInPart.Member("HmacCalculator.Compute"); }
		public dynamic GetHash(params object[] args) { throw NotInPart.Member("HmacCalculator.GetHash"); }
	}
	public partial class HttpRequestBuilder2 {
		public HttpRequestBuilder2() { }
		public HttpRequestBuilder2(params object[] args) { }
		public dynamic t(params object[] args) { throw NotInPart.Member("HttpRequestBuilder2.t"); }
		public dynamic IJ(params object[] args) { throw NotInPart.Member("HttpRequestBuilder2.IJ"); }
		public dynamic OF(params object[] args) { throw NotInPart.Member("HttpRequestBuilder2.OF"); }
		public dynamic V(params object[] args) { throw NotInPart.Member("HttpRequestBuilder2.V"); }
	}
	public partial class HubSpotConnectionStringBuilderConverter {
		public HubSpotConnectionStringBuilderConverter() { }
		public HubSpotConnectionStringBuilderConverter(params object[] args) { }
	}
	public partial class HubSpotConnectionStringBuilderPropertySorter {
		public HubSpotConnectionStringBuilderPropertySorter() { }
		public HubSpotConnectionStringBuilderPropertySorter(params object[] args) { }
	}
	public partial class HubSpotLegacyTable : ProxyIDataAccess {
		public HubSpotLegacyTable() : base(null, null) { }
		public HubSpotLegacyTable(params object[] args) : base(null, null) { }
		public HubSpotLegacyTable(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	public partial class I {
		public I() { }
		public I(params object[] args) { }
	}
	public partial interface IConnectionMessageSink {
		void F(string message, int code);
	}
	public partial interface IDefinitionReader {
	}
	public partial interface IHttpEventSink {
	}
	public partial interface IJsonEventSink {
	}
	public partial interface IMetadataProvider {
	}
	public partial interface IRealDbDataAccess {
	}
	public partial interface IRequestHandler {
	}
	public partial interface IResponseEvents {
	}
	public partial interface IResultCallback {
	}
	public partial interface IRowSource {
	}
	public partial interface IStatementVisitor {
	}
	public partial interface IXmlEventHandler {
	}
	public partial class IdentifierEscaper {
		public IdentifierEscaper() { }
		public IdentifierEscaper(params object[] args) { }
		public static dynamic C(params object[] args) { throw NotInPart.Member("IdentifierEscaper.C"); }
		public static dynamic w(params object[] args) { throw NotInPart.Member("IdentifierEscaper.w"); }
		public static dynamic i(params object[] args) { throw NotInPart.Member("IdentifierEscaper.i"); }
	}
	public partial class IndexQueryOptions {
		public IndexQueryOptions() { }
		public IndexQueryOptions(params object[] args) { }
		public dynamic E { get; set; }
		public dynamic W { get; set; }
		public dynamic T { get; set; }
		public dynamic h { get; set; }
	}
	public partial class IndexedList<T0> {
		public IndexedList() { }
		public IndexedList(params object[] args) { }
		public T0 ItemAt(int index) { return items[index]; }
		protected List<T0> items = new List<T0>();
	}
	public partial class InfoMessageEventArgs {
		public InfoMessageEventArgs() { }
		public InfoMessageEventArgs(params object[] args) { }
	}
	public partial class InternalConnection {
		public InternalConnection() { }
		public InternalConnection(params object[] args) { }
		public dynamic WU(params object[] args) { throw NotInPart.Member("InternalConnection.WU"); }
		public dynamic TY(params object[] args) { throw NotInPart.Member("InternalConnection.TY"); }
		public dynamic GetSchemaAccessor(params object[] args) { throw NotInPart.Member("InternalConnection.GetSchemaAccessor"); }
		public dynamic fa(params object[] args) { throw NotInPart.Member("InternalConnection.fa"); }
		public dynamic w(params object[] args) { throw NotInPart.Member("InternalConnection.w"); }
		public dynamic GetLogger(params object[] args) { throw NotInPart.Member("InternalConnection.GetLogger"); }
		public dynamic ConnectionProperties { get; set; }
		public dynamic tC(params object[] args) { throw NotInPart.Member("InternalConnection.tC"); }
		public dynamic GetOptionalProvider(params object[] args) { throw NotInPart.Member("InternalConnection.GetOptionalProvider"); }
		public dynamic WE(params object[] args) { throw NotInPart.Member("InternalConnection.WE"); }
		public dynamic WW(params object[] args) { throw NotInPart.Member("InternalConnection.WW"); }
		public dynamic IsOpen(params object[] args) { throw NotInPart.Member("InternalConnection.IsOpen"); }
		public dynamic VerifyConnection(params object[] args) { throw NotInPart.Member("InternalConnection.VerifyConnection"); }
		public dynamic Wo(params object[] args) { throw NotInPart.Member("InternalConnection.Wo"); }
	}
	public partial class ItemContext {
		public ItemContext() { }
		public ItemContext(params object[] args) { }
		public dynamic i(params object[] args) { throw NotInPart.Member("ItemContext.i"); }
		public dynamic cyf { get; set; }
		public dynamic r(params object[] args) { throw NotInPart.Member("ItemContext.r"); }
		public dynamic wR(params object[] args) { throw NotInPart.Member("ItemContext.wR"); }
		public dynamic w(params object[] args) { throw NotInPart.Member("ItemContext.w"); }
		public dynamic Uq(params object[] args) { throw NotInPart.Member("ItemContext.Uq"); }
	}
	public partial class J {
		public J() { }
		public J(params object[] args) { }
	}
	public partial class JoinBuilder {
		public JoinBuilder() { }
		public JoinBuilder(params object[] args) { }
		public dynamic Tf(params object[] args) { throw NotInPart.Member("JoinBuilder.Tf"); }
		public dynamic r(params object[] args) { throw NotInPart.Member("JoinBuilder.r"); }
		public dynamic n(params object[] args) { throw NotInPart.Member("JoinBuilder.n"); }
		public dynamic SetLength(params object[] args) { throw NotInPart.Member("JoinBuilder.SetLength"); }
		public dynamic Length(params object[] args) { throw NotInPart.Member("JoinBuilder.Length"); }
		public dynamic Append(params object[] args) { throw NotInPart.Member("JoinBuilder.Append"); }
		public dynamic u(params object[] args) { throw NotInPart.Member("JoinBuilder.u"); }
		public dynamic A(params object[] args) { throw NotInPart.Member("JoinBuilder.A"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("JoinBuilder.F"); }
	}
	public enum JoinSupport {
	}
	public partial class K {
		public K() { }
		public K(params object[] args) { }
		public static dynamic tF(params object[] args) { throw NotInPart.Member("K.tF"); }
		public static dynamic GQ(params object[] args) { throw NotInPart.Member("K.GQ"); }
		public static dynamic tk(params object[] args) { throw NotInPart.Member("K.tk"); }
		public static dynamic tE(params object[] args) { throw NotInPart.Member("K.tE"); }
	}
	public partial class KK {
		public KK() { }
		public KK(params object[] args) { }
	}
	public partial class KeyBuffer : aGE {
		public KeyBuffer() { }
		public KeyBuffer(params object[] args) { }
		public dynamic SetBytes(params object[] args) { throw NotInPart.Member("KeyBuffer.SetBytes"); }
		public dynamic Clear(params object[] args) { throw NotInPart.Member("KeyBuffer.Clear"); }
		public dynamic Length(params object[] args) { throw NotInPart.Member("KeyBuffer.Length"); }
		public dynamic GetBytes(params object[] args) { throw NotInPart.Member("KeyBuffer.GetBytes"); }
	}
	public partial class Kh {
		public Kh() { }
		public Kh(params object[] args) { }
	}
	public partial class Kl {
		public Kl() { }
		public Kl(params object[] args) { }
	}
	public partial class Ko {
		public Ko() { }
		public Ko(params object[] args) { }
	}
	public partial class Kr {
		public Kr() { }
		public Kr(params object[] args) { }
	}
	public partial class Ku {
		public Ku() { }
		public Ku(params object[] args) { }
	}
	public partial class LL {
		public LL() { }
		public LL(params object[] args) { }
	}
	public partial class LanguageCodes {
		public LanguageCodes() { }
		public LanguageCodes(params object[] args) { }
		public static dynamic u { get; set; }
	}
	public partial class LegacyDriverError {
		public LegacyDriverError() { }
		public LegacyDriverError(params object[] args) { }
	}
	public partial class LimitKind {
		public LimitKind() { }
		public LimitKind(params object[] args) { }
		public static dynamic Required { get; set; }
		public static dynamic Unsupported { get; set; }
		public static dynamic MaxColumns { get; set; }
		public static dynamic MaxValues { get; set; }
	}
	public enum LimitPeriod {
		Month,
		Day,
		WeekFromSunday,
		WeekFromMonday,
	}
	public partial class LimitResult {
		public LimitResult() { }
		public LimitResult(params object[] args) { }
		public static dynamic LimitKind { get; set; }
	}
	public partial class LimitSetting {
		public LimitSetting() { }
		public LimitSetting(params object[] args) { }
		public dynamic J(params object[] args) { throw NotInPart.Member("LimitSetting.J"); }
		public dynamic L(params object[] args) { throw NotInPart.Member("LimitSetting.L"); }
		public dynamic I(params object[] args) { throw NotInPart.Member("LimitSetting.I"); }
	}
	public partial class LocationSource {
		public LocationSource() { }
		public LocationSource(params object[] args) { }
		public static dynamic L(params object[] args) { throw NotInPart.Member("LocationSource.L"); }
	}
	public partial class LogModule {
		public LogModule() { }
		public LogModule(params object[] args) { }
		public static dynamic JH { get; set; }
		public static dynamic J { get; set; }
		public static dynamic I { get; set; }
		public static dynamic JJ { get; set; }
		public static dynamic t { get; set; }
	}
	public partial class LogWriter {
		public LogWriter() { }
		public LogWriter(params object[] args) { }
	}
	public partial class LogWriter2 {
		public LogWriter2() { }
		public LogWriter2(params object[] args) { }
	}
	public partial class LoggerFactory {
		public LoggerFactory() { }
		public LoggerFactory(params object[] args) { }
	}
	public partial class M {
		public M() { }
		public M(params object[] args) { }
	}
	partial class MapEntryEnumerator {
	}
	public partial class MessageFormatter {
		public MessageFormatter() { }
		public MessageFormatter(params object[] args) { }
		public static dynamic C(params object[] args) { throw NotInPart.Member("MessageFormatter.C"); }
	}
	public partial class MessageSinkBase {
		public MessageSinkBase() { }
		public MessageSinkBase(params object[] args) { }
		public virtual void RelayCode(int code, String message) { }
		public virtual void RelayNotice(String name, String message) { }
		public virtual void RelayRecord(String name, String value, int index) { }
	}
	public partial class MetaColumn {
		public MetaColumn() { }
		public MetaColumn(params object[] args) { }
		public dynamic SetExtraInfo(params object[] args) { throw NotInPart.Member("MetaColumn.SetExtraInfo"); }
	}
	public partial class MetadataBuilder {
		public MetadataBuilder() { }
		public MetadataBuilder(params object[] args) { }
	}
	public partial class MetadataCache {
		public MetadataCache() { }
		public MetadataCache(params object[] args) { }
		public dynamic Gh(params object[] args) { throw NotInPart.Member("MetadataCache.Gh"); }
	}
	public partial class MetadataFilter {
		public MetadataFilter() { }
		public MetadataFilter(params object[] args) { }
		public static dynamic C(params object[] args) { throw NotInPart.Member("MetadataFilter.C"); }
	}
	public partial class MetadataItem {
		public MetadataItem() { }
		public MetadataItem(params object[] args) { }
		public dynamic GetParameters(params object[] args) { throw NotInPart.Member("MetadataItem.GetParameters"); }
		public dynamic vp(params object[] args) { throw NotInPart.Member("MetadataItem.vp"); }
	}
	public partial class MetadataQuery {
		public MetadataQuery() { }
		public MetadataQuery(params object[] args) { }
		public dynamic t(params object[] args) { throw NotInPart.Member("MetadataQuery.t"); }
		public dynamic X(params object[] args) { throw NotInPart.Member("MetadataQuery.X"); }
		public dynamic o(params object[] args) { throw NotInPart.Member("MetadataQuery.o"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("MetadataQuery.m"); }
	}
	public partial class MetadataResultSet : RowResultSet {
		public MetadataResultSet() { }
		public MetadataResultSet(params object[] args) { }
		public dynamic H(params object[] args) { throw NotInPart.Member("MetadataResultSet.H"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("MetadataResultSet.F"); }
		public dynamic Y(params object[] args) { throw NotInPart.Member("MetadataResultSet.Y"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("MetadataResultSet.m"); }
	}
	public partial class ModelFormat {
		public ModelFormat() { }
		public ModelFormat(params object[] args) { }
		public static dynamic alj { get; set; }
	}
	public partial class MyBrowsable {
		public MyBrowsable() { }
		public MyBrowsable(params object[] args) { }
	}
	public partial class MyBrowsableAttribute : Attribute {
		public MyBrowsableAttribute() { }
		public MyBrowsableAttribute(params object[] args) { }
	}
	public partial class NameComparer2 {
		public NameComparer2() { }
		public NameComparer2(params object[] args) { }
		public static dynamic r(params object[] args) { throw NotInPart.Member("NameComparer2.r"); }
	}
	public partial class Nm {
		public Nm() { }
		public Nm(params object[] args) { }
		public dynamic L(params object[] args) { throw NotInPart.Member("Nm.L"); }
	}
	public partial class NoOpCriteria {
		public NoOpCriteria() { }
		public NoOpCriteria(params object[] args) { }
		public static dynamic K { get; set; }
		public static dynamic S { get; set; }
		public dynamic brd { get; set; }
		public dynamic bre { get; set; }
		public dynamic b { get; set; }
		public dynamic X(params object[] args) { throw NotInPart.Member("NoOpCriteria.X"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("NoOpCriteria.m"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("NoOpCriteria.s"); }
		public dynamic brh { get; set; }
		public dynamic g(params object[] args) { throw NotInPart.Member("NoOpCriteria.g"); }
		public dynamic brf { get; set; }
		protected internal virtual bool fT(EvdeFen.Sql.SqlJoin dD, EvdeFen.Sql.IFunctionResolver cx) { return default(bool); }
		public virtual EvdeFen.Sql.IQueryEvaluationResult CanExecuteCUD(EvdeFen.Sql.SQLQuery c) { throw NotInPart.Member("NoOpCriteria.CanExecuteCUD"); }
		protected internal virtual bool IG(EvdeFen.Sql.SqlExpression hg) { return default(bool); }
		protected internal virtual bool If(EvdeFen.Sql.SqlExpression hg) { return default(bool); }
		protected internal virtual void Ih(EvdeFen.Sql.SqlQueryStatement hj) { }
		protected internal virtual object GG(EvdeFen.Sql.SqlCriteria iB, EvdeFen.Sql.SqlTable sqlTable, string columnName) { throw NotInPart.Member("NoOpCriteria.GG"); }
		protected internal virtual object ResolveCriteria(SqlCriteria d,SqlTable f,string i) { throw NotInPart.Member("NoOpCriteria.ResolveCriteria"); }
		protected internal virtual void ApplyUrlLimit(SqlQueryStatement d) { }
		protected internal virtual bool EvaluateOrder(EvdeFen.Sql.SqlOrderSpec orderSpec, EvdeFen.Sql.IFunctionResolver resolver) { return default(bool); }
		protected internal virtual bool EvaluateColumn(EvdeFen.Sql.SqlColumn column, EvdeFen.Sql.IFunctionResolver resolver) { return default(bool); }
		public virtual IQueryEvaluationResult CanExecute(IDataStatement statement) { throw NotInPart.Member("NoOpCriteria.CanExecute"); }
		protected internal virtual EvdeFen.Sql.IQueryEvaluationResult EvaluateQuery(EvdeFen.Sql.SqlQueryStatement query) { throw NotInPart.Member("NoOpCriteria.EvaluateQuery"); }
		protected internal virtual bool EvaluateWhere(EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.IFunctionResolver resolver) { return default(bool); }
	}
	public partial class Node {
		public Node() { }
		public Node(params object[] args) { }
	}
	public partial class NodeFormatter {
		public NodeFormatter() { }
		public NodeFormatter(params object[] args) { }
	}
	public partial class NtlmEventSink {
		public NtlmEventSink() { }
		public NtlmEventSink(params object[] args) { }
	}
	public partial class NtlmTokenProvider {
		public NtlmTokenProvider() { }
		public NtlmTokenProvider(params object[] args) { }
		public dynamic SetUsePlatformApi(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.SetUsePlatformApi", "NTLM engine"); }
		public dynamic GetCertificate(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.GetCertificate", "NTLM engine"); }
		public dynamic SetCertificate(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.SetCertificate", "NTLM engine"); }
		public dynamic SetUseCertificate(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.SetUseCertificate", "NTLM engine"); }
		public dynamic BuildMessage(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.BuildMessage", "NTLM engine"); }
		public dynamic GetWorkstation(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.GetWorkstation", "NTLM engine"); }
		public dynamic SetWorkstation(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.SetWorkstation", "NTLM engine"); }
		public dynamic IsOptionEnabled(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.IsOptionEnabled", "NTLM engine"); }
		public dynamic SetOptionEnabled(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.SetOptionEnabled", "NTLM engine"); }
		public dynamic GetCurrentUser(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.GetCurrentUser", "NTLM engine"); }
		public dynamic SetVersion2(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.SetVersion2", "NTLM engine"); }
		public dynamic IsVersion2(params object[] args) { throw NotInPart.Library("NtlmTokenProvider.IsVersion2", "NTLM engine"); }
	}
	public partial class O {
		public O() { }
		public O(params object[] args) { }
	}
	public partial class OAuthAuthorizationRequestBase {
		public OAuthAuthorizationRequestBase() { }
		public OAuthAuthorizationRequestBase(params object[] args) { }
		public virtual void AddAuthorizationParams(ActionContext b, MetadataItem k) { }
	}
	public partial class OAuthTokenRequestBase {
		public OAuthTokenRequestBase() { }
		public OAuthTokenRequestBase(params object[] args) { }
		public virtual void AddAuthParams(ActionContext c, MetadataItem e) { }
	}
	public partial class OperationNames {
		public OperationNames() { }
		public OperationNames(params object[] args) { }
		public static dynamic S { get; set; }
	}
	public partial class OptionalProvider {
		public OptionalProvider() { }
		public OptionalProvider(params object[] args) { }
	}
	public partial class PageProvider {
		public PageProvider() { }
		public PageProvider(params object[] args) { }
		public dynamic EZ(params object[] args) { throw NotInPart.Member("PageProvider.EZ"); }
	}
	public partial class PageProvider2 {
		public PageProvider2() { }
		public PageProvider2(params object[] args) { }
		public dynamic EZ(params object[] args) { throw NotInPart.Member("PageProvider2.EZ"); }
	}
	public partial class ParameterSearchOptions {
		public ParameterSearchOptions() { }
		public ParameterSearchOptions(params object[] args) { }
		public dynamic E { get; set; }
		public dynamic W { get; set; }
		public dynamic T { get; set; }
	}
	public partial class PartnerEventSink {
		public PartnerEventSink() { }
		public PartnerEventSink(params object[] args) { }
		public dynamic FireResolveDirectory(params object[] args) { throw NotInPart.Member("PartnerEventSink.FireResolveDirectory"); }
		public dynamic FireError(params object[] args) { throw NotInPart.Member("PartnerEventSink.FireError"); }
	}
	public partial class PatternMatch {
		public PatternMatch() { }
		public PatternMatch(params object[] args) { }
		public dynamic r(params object[] args) { throw NotInPart.Member("PatternMatch.r"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("PatternMatch.C"); }
		public dynamic d(params object[] args) { throw NotInPart.Member("PatternMatch.d"); }
	}
	public partial class PatternMatcher {
		public PatternMatcher() { }
		public PatternMatcher(params object[] args) { }
		public dynamic d(params object[] args) { throw NotInPart.Member("PatternMatcher.d"); }
	}
	public partial class PoolManager : PoolProvider {
		public PoolManager() { }
		public PoolManager(params object[] args) { }
		public dynamic GetDisplaySize(params object[] args) { throw NotInPart.Member("PoolManager.GetDisplaySize"); }
	}
	public partial class PoolProvider {
		public PoolProvider() { }
		public PoolProvider(params object[] args) { }
	}
	public partial class PrimaryKeyQueryOptions {
		public PrimaryKeyQueryOptions() { }
		public PrimaryKeyQueryOptions(params object[] args) { }
		public dynamic ExpandCatalogSchemas { get; set; }
		public dynamic NativeHints { get; set; }
		public dynamic IncludeForeignSchemas { get; set; }
		public dynamic ExpandWhiteSpace { get; set; }
	}
	public partial class ProcedureParameterOptions {
		public ProcedureParameterOptions() { }
		public ProcedureParameterOptions(params object[] args) { }
		public dynamic S { get; set; }
		public dynamic t { get; set; }
		public dynamic V { get; set; }
		public dynamic G { get; set; }
	}
	public partial class ProcedureQueryOptions {
		public ProcedureQueryOptions() { }
		public ProcedureQueryOptions(params object[] args) { }
		public dynamic c { get; set; }
		public dynamic O { get; set; }
		public dynamic H { get; set; }
		public dynamic m { get; set; }
		public dynamic ExpandCatalogSchemas { get; set; }
		public dynamic NativeHints { get; set; }
		public dynamic ExpandWhiteSpace { get; set; }
		public dynamic SortProcedures { get; set; }
	}
	public partial class ProcedureResult {
		public ProcedureResult() { }
		public ProcedureResult(params object[] args) { }
		public dynamic r(params object[] args) { throw NotInPart.Member("ProcedureResult.r"); }
		public dynamic u(params object[] args) { throw NotInPart.Member("ProcedureResult.u"); }
	}
	public partial class ProcedureSearchOptions {
		public ProcedureSearchOptions() { }
		public ProcedureSearchOptions(params object[] args) { }
		public dynamic E { get; set; }
		public dynamic W { get; set; }
		public dynamic h { get; set; }
		public dynamic ExpandCatalogSchemas { get; set; }
		public dynamic NativeHints { get; set; }
		public dynamic ExpandWhiteSpace { get; set; }
		public dynamic SortProcedures { get; set; }
	}
	public partial class ProductInfo {
		public ProductInfo() { }
		public ProductInfo(params object[] args) { }
	}
	public partial class PropertyGroup : IndexedList<ColumnInfo> {
		public PropertyGroup() { }
		public PropertyGroup(params object[] args) { }
		public dynamic r(params object[] args) { throw NotInPart.Member("PropertyGroup.r"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("PropertyGroup.C"); }
		public dynamic X(params object[] args) { throw NotInPart.Member("PropertyGroup.X"); }
		public dynamic j(params object[] args) { throw NotInPart.Member("PropertyGroup.j"); }
		public dynamic Uy(params object[] args) { throw NotInPart.Member("PropertyGroup.Uy"); }
		public dynamic H(params object[] args) { throw NotInPart.Member("PropertyGroup.H"); }
		public dynamic Y(params object[] args) { throw NotInPart.Member("PropertyGroup.Y"); }
	}
	public partial class ProviderCore {
		public ProviderCore() { }
		public ProviderCore(params object[] args) { }
	}
	public partial class ProviderDescriptor {
		public ProviderDescriptor() { }
		public ProviderDescriptor(params object[] args) { }
		public static dynamic V { get; set; }
	}
	public partial class ProviderFactory : OptionalProvider {
		public ProviderFactory() { }
		public ProviderFactory(params object[] args) { }
	}
	public partial class ProviderOptionsBase {
		public ProviderOptionsBase() { }
		public ProviderOptionsBase(params object[] args) { }
		protected internal virtual string GetDefaultSchema() { throw NotInPart.Member("ProviderOptionsBase.GetDefaultSchema"); }
		public virtual void Initialize() { }
	}
	public partial class ProviderRecord {
		public ProviderRecord() { }
		public ProviderRecord(params object[] args) { }
		public dynamic d(params object[] args) { throw NotInPart.Member("ProviderRecord.d"); }
		public dynamic X(params object[] args) { throw NotInPart.Member("ProviderRecord.X"); }
	}
	public partial class QueryCommand : CommandRunner {
		public QueryCommand() { }
		public QueryCommand(params object[] args) { }
	}
	public partial class QueryEngineOptions {
		public QueryEngineOptions() { }
		public QueryEngineOptions(params object[] args) { }
		public static dynamic clp { get; set; }
		public dynamic s(params object[] args) { throw NotInPart.Member("QueryEngineOptions.s"); }
	}
	public partial class QueryExecutor {
		public QueryExecutor() { }
		public QueryExecutor(params object[] args) { }
		public static dynamic t<TA0>(params object[] args) { throw NotInPart.Member("QueryExecutor.this[]"); }
		public static dynamic ExecuteQuery(params object[] args) { throw NotInPart.Member("QueryExecutor.ExecuteQuery"); }
		public static dynamic q(params object[] args) { throw NotInPart.Member("QueryExecutor.q"); }
	}
	public partial class QueryLimiter {
		public QueryLimiter() { }
		public QueryLimiter(params object[] args) { }
	}
	public partial class RandomNumbers {
		public RandomNumbers() { }
		public RandomNumbers(params object[] args) { }
		public static dynamic s(params object[] args) { throw NotInPart.Member("RandomNumbers.s"); }
	}
	public partial class RecordBase {
		public RecordBase() { }
		public RecordBase(params object[] args) { }
	}
	public partial class RecordFactory {
		public RecordFactory() { }
		public RecordFactory(params object[] args) { }
		public static dynamic V(params object[] args) { throw NotInPart.Member("RecordFactory.V"); }
	}
	public partial class RecordParser {
		public RecordParser() { }
		public RecordParser(params object[] args) { }
		public dynamic p(params object[] args) { throw NotInPart.Member("RecordParser.p"); }
		public dynamic X(params object[] args) { throw NotInPart.Member("RecordParser.X"); }
		public dynamic Y(params object[] args) { throw NotInPart.Member("RecordParser.Y"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("RecordParser.F"); }
	}
	public partial class RecordStream : MemoryStream {
		public RecordStream() { }
		public RecordStream(params object[] args) { }
		public virtual void WriteByte(int value) { }
		public virtual void Write(byte[] buffer, int offset, int count) { }
		public virtual void Close() { }
	}
	public partial class RecordWrapException : Exception {
		public RecordWrapException() { }
		public RecordWrapException(params object[] args) { }
	}
	public partial class RequestContext {
		public RequestContext() { }
		public RequestContext(params object[] args) { }
		public dynamic C(params object[] args) { throw NotInPart.Member("RequestContext.C"); }
	}
	public partial class RequestHandler : RequestHandlerBase {
		public RequestHandler() { }
		public RequestHandler(params object[] args) { }
	}
	public partial class RequestHandlerBase {
		public RequestHandlerBase() { }
		public RequestHandlerBase(params object[] args) { }
	}
	public partial class RequestLocator {
		public RequestLocator() { }
		public RequestLocator(params object[] args) { }
		public static dynamic t(params object[] args) { throw NotInPart.Member("RequestLocator.t"); }
	}
	public partial class RequestOptions {
		public RequestOptions() { }
		public RequestOptions(params object[] args) { }
	}
	public partial class RequestTarget {
		public RequestTarget() { }
		public RequestTarget(params object[] args) { }
	}
	public partial class ResolutionMode {
		public ResolutionMode() { }
		public ResolutionMode(params object[] args) { }
		public static dynamic Default { get; set; }
	}
	public partial class RestRequestBase : IRequestHandler {
		public RestRequestBase() { }
		public RestRequestBase(params object[] args) { }
		public dynamic dir { get; set; }
		public dynamic dio { get; set; }
		public dynamic V { get; set; }
		public dynamic w(params object[] args) { throw NotInPart.Member("RestRequestBase.w"); }
		public virtual ryB CreateRequest() { throw NotInPart.Member("RestRequestBase.CreateRequest"); }
		public virtual void SetRequestMethod(string met) { }
		public virtual void HandleResponseError(System.Exception e) { }
	}
	public partial class RestrictionDefinition {
		public RestrictionDefinition() { }
		public RestrictionDefinition(params object[] args) { }
		public dynamic E { get; set; }
		public dynamic W { get; set; }
		public dynamic C { get; set; }
	}
	public partial class ResultCache {
		public ResultCache() { }
		public ResultCache(params object[] args) { }
	}
	public partial class ResultFilters {
		public ResultFilters() { }
		public ResultFilters(params object[] args) { }
	}
	public partial class ResultPolicy {
		public ResultPolicy() { }
		public ResultPolicy(params object[] args) { }
	}
	public partial class ResultSetBuilder {
		public ResultSetBuilder() { }
		public ResultSetBuilder(params object[] args) { }
		public dynamic s(params object[] args) { throw NotInPart.Member("ResultSetBuilder.s"); }
		public dynamic p(params object[] args) { throw NotInPart.Member("ResultSetBuilder.p"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("ResultSetBuilder.C"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("ResultSetBuilder.q"); }
	}
	partial class ResultWriter {
		public dynamic t(params object[] args) { throw NotInPart.Member("ResultWriter.t"); }
	}
	public partial class ResultsByTraceId {
		public ResultsByTraceId() { }
		public ResultsByTraceId(params object[] args) { }
	}
	public partial class RowSource : ResultRow {
		public RowSource() { }
		public RowSource(params object[] args) { }
		public dynamic p(params object[] args) { throw NotInPart.Member("RowSource.p"); }
	}
	public partial class RsaSignatureVerifier {
		public RsaSignatureVerifier() { }
		public RsaSignatureVerifier(params object[] args) { }
		public dynamic SetHashAlgorithm(params object[] args) { throw NotInPart.Library("RsaSignatureVerifier.SetHashAlgorithm", "signature engine"); }
		public dynamic SetCertificate(params object[] args) { throw NotInPart.Library("RsaSignatureVerifier.SetCertificate", "signature engine"); }
		public dynamic SetSignature(params object[] args) { throw NotInPart.Library("RsaSignatureVerifier.SetSignature", "signature engine"); }
		public dynamic SetData(params object[] args) { throw NotInPart.Library("RsaSignatureVerifier.SetData", "signature engine"); }
		public dynamic Verify(params object[] args) { throw NotInPart.Library("RsaSignatureVerifier.Verify", "signature engine"); }
	}
	public partial class SamlAssertionSigner {
		public SamlAssertionSigner() { }
		public SamlAssertionSigner(params object[] args) { }
		public dynamic GetCertificate(params object[] args) { throw NotInPart.Library("SamlAssertionSigner.GetCertificate", "XML signature engine"); }
	}
	public partial class SchemaDataAccess {
		public SchemaDataAccess() { }
		public SchemaDataAccess(params object[] args) { }
		public dynamic Fetch(params object[] args) { throw NotInPart.Member("SchemaDataAccess.Fetch"); }
		public dynamic ApplyExtraInfo(params object[] args) { throw NotInPart.Member("SchemaDataAccess.ApplyExtraInfo"); }
		public dynamic COLUMN { get; set; }
		public dynamic BuildString(params object[] args) { throw NotInPart.Member("SchemaDataAccess.BuildString"); }
		public dynamic BuildBool(params object[] args) { throw NotInPart.Member("SchemaDataAccess.BuildBool"); }
		public dynamic GetStringFilterValue(params object[] args) { throw NotInPart.Member("SchemaDataAccess.GetStringFilterValue"); }
		public dynamic RaiseErrors(params object[] args) { throw NotInPart.Member("SchemaDataAccess.RaiseErrors"); }
		public dynamic GetMetaData(params object[] args) { throw NotInPart.Member("SchemaDataAccess.GetMetaData"); }
		public dynamic ExtractColumns(params object[] args) { throw NotInPart.Member("SchemaDataAccess.ExtractColumns"); }
		public dynamic GetValidBits(params object[] args) { throw NotInPart.Member("SchemaDataAccess.GetValidBits"); }
		public dynamic BuildInt(params object[] args) { throw NotInPart.Member("SchemaDataAccess.BuildInt"); }
		public dynamic GetNameFilter(params object[] args) { throw NotInPart.Member("SchemaDataAccess.GetNameFilter"); }
		public dynamic ParseNameList(params object[] args) { throw NotInPart.Member("SchemaDataAccess.ParseNameList"); }
		public dynamic GetStringsFilter(params object[] args) { throw NotInPart.Member("SchemaDataAccess.GetStringsFilter"); }
		public dynamic GetOdbcType(params object[] args) { throw NotInPart.Member("SchemaDataAccess.GetOdbcType"); }
		public dynamic Redundant { get; set; }
		public dynamic GetColumnFilter(params object[] args) { throw NotInPart.Member("SchemaDataAccess.GetColumnFilter"); }
		public virtual void DefineColumns() { }
		internal protected virtual DbOptions? GetDbOption() { return default(DbOptions?); }
		public virtual ItemList<ResultRow> QueryRows(IDataAccess access, SqlQueryStatement filter, QueryParameterCollection pms) { throw NotInPart.Member("SchemaDataAccess.QueryRows"); }
		public virtual ColumnInfo[] GetColumnInfos(IDataAccess access) { throw NotInPart.Member("SchemaDataAccess.GetColumnInfos"); }
	}
	public partial class SchemaList {
		public SchemaList() { }
		public SchemaList(params object[] args) { }
		public dynamic X(params object[] args) { throw NotInPart.Member("SchemaList.X"); }
		public dynamic H(params object[] args) { throw NotInPart.Member("SchemaList.H"); }
		public dynamic t(params object[] args) { throw NotInPart.Member("SchemaList.t"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("SchemaList.m"); }
	}
	public partial class SchemaRegistry {
		public SchemaRegistry() { }
		public SchemaRegistry(params object[] args) { }
		public static dynamic bkd { get; set; }
		public static dynamic bka { get; set; }
		public static dynamic R { get; set; }
		public static dynamic bkb { get; set; }
		public static dynamic X(params object[] args) { throw NotInPart.Member("SchemaRegistry.X"); }
		public static dynamic bkf { get; set; }
		public static dynamic bke { get; set; }
		public static dynamic n(params object[] args) { throw NotInPart.Member("SchemaRegistry.n"); }
		public static dynamic C(params object[] args) { throw NotInPart.Member("SchemaRegistry.C"); }
		public static dynamic d(params object[] args) { throw NotInPart.Member("SchemaRegistry.d"); }
		public static dynamic bjy { get; set; }
		public static dynamic J { get; set; }
		public static dynamic I { get; set; }
		public static dynamic F { get; set; }
		public static dynamic bjz { get; set; }
		public static dynamic bkg { get; set; }
		public static dynamic bkc { get; set; }
		public static dynamic Compose(params object[] args) { throw NotInPart.Member("SchemaRegistry.Compose"); }
	}
	public partial class ScriptedDataAccess : ProxyIDataAccess {
		public ScriptedDataAccess() : base(null, null) { }
		public ScriptedDataAccess(params object[] args) : base(null, null) { }
		public ScriptedDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	public partial class SecurityComponent {
		public SecurityComponent() { }
		public SecurityComponent(params object[] args) { }
		public static dynamic MatchesAlgorithm(params object[] args) { throw NotInPart.Member("SecurityComponent.MatchesAlgorithm"); }
	}
	public partial class SessionHandle {
		public SessionHandle() { }
		public SessionHandle(params object[] args) { }
	}
	public partial class SessionState {
		public SessionState() { }
		public SessionState(params object[] args) { }
	}
	public partial class Settings {
		public Settings() { }
		public Settings(params object[] args) { }
	}
	public partial class SettingsReader {
		public SettingsReader() { }
		public SettingsReader(params object[] args) { }
		public dynamic H(params object[] args) { throw NotInPart.Member("SettingsReader.H"); }
	}
	public partial class SignatureContext : GFk {
		public SignatureContext() { }
		public SignatureContext(params object[] args) { }
		public dynamic KeyInfo { get; set; }
		public dynamic WsTrustXmlSig { get; set; }
		public dynamic CanonicalizationMethod { get; set; }
		public dynamic SignatureAlgorithm { get; set; }
		public dynamic SignatureId { get; set; }
		public dynamic SignatureXml { get; set; }
		public dynamic Reset(params object[] args) { throw NotInPart.Library("SignatureContext.Reset", "XML signature engine"); }
		public dynamic SetLogger(params object[] args) { throw NotInPart.Library("SignatureContext.SetLogger", "XML signature engine"); }
		public dynamic References { get; set; }
		public dynamic ResetSignature(params object[] args) { throw NotInPart.Library("SignatureContext.ResetSignature", "XML signature engine"); }
		public dynamic SignatureParentPath { get; set; }
		public dynamic ParseSignature(params object[] args) { throw NotInPart.Library("SignatureContext.ParseSignature", "XML signature engine"); }
		public dynamic LogReferences(params object[] args) { throw NotInPart.Library("SignatureContext.LogReferences", "XML signature engine"); }
		public dynamic InclusiveNamespaces { get; set; }
		public dynamic SignatureValue { get; set; }
		public dynamic BuildKeyInfo(params object[] args) { throw NotInPart.Library("SignatureContext.BuildKeyInfo", "XML signature engine"); }
	}
	public partial class SignatureLocator {
		public SignatureLocator() { }
		public SignatureLocator(params object[] args) { }
		public dynamic SetLogger(params object[] args) { throw NotInPart.Library("SignatureLocator.SetLogger", "XML signature engine"); }
		public dynamic SetOwner(params object[] args) { throw NotInPart.Library("SignatureLocator.SetOwner", "XML signature engine"); }
		public dynamic FindSignatures(params object[] args) { throw NotInPart.Library("SignatureLocator.FindSignatures", "XML signature engine"); }
	}
	public partial class SignatureReference {
		public SignatureReference() { }
		public SignatureReference(params object[] args) { }
		public dynamic SetUri(params object[] args) { throw NotInPart.Library("SignatureReference.SetUri", "XML signature engine"); }
		public dynamic GetUri(params object[] args) { throw NotInPart.Library("SignatureReference.GetUri", "XML signature engine"); }
	}
	public partial class SourceDataTimeFormats {
		public SourceDataTimeFormats() { }
		public SourceDataTimeFormats(params object[] args) { }
	}
	public partial class SqlOperationHelper {
		public SqlOperationHelper() { }
		public SqlOperationHelper(params object[] args) { }
		public static dynamic L(params object[] args) { throw NotInPart.Member("SqlOperationHelper.L"); }
		public static dynamic C(params object[] args) { throw NotInPart.Member("SqlOperationHelper.C"); }
		public static dynamic s(params object[] args) { throw NotInPart.Member("SqlOperationHelper.s"); }
		public static dynamic o(params object[] args) { throw NotInPart.Member("SqlOperationHelper.o"); }
		public static dynamic X(params object[] args) { throw NotInPart.Member("SqlOperationHelper.X"); }
		public static dynamic k(params object[] args) { throw NotInPart.Member("SqlOperationHelper.k"); }
		public static dynamic A(params object[] args) { throw NotInPart.Member("SqlOperationHelper.A"); }
		public static dynamic g(params object[] args) { throw NotInPart.Member("SqlOperationHelper.g"); }
		public static dynamic Y(params object[] args) { throw NotInPart.Member("SqlOperationHelper.Y"); }
		public static dynamic m(params object[] args) { throw NotInPart.Member("SqlOperationHelper.m"); }
	}
	public partial class StatementCache {
		public StatementCache() { }
		public StatementCache(params object[] args) { }
	}
	public partial class StatementInfo {
		public StatementInfo() { }
		public StatementInfo(params object[] args) { }
		public dynamic o(params object[] args) { throw NotInPart.Member("StatementInfo.o"); }
	}
	public partial class StatementMetadata {
		public StatementMetadata() { }
		public StatementMetadata(params object[] args) { }
		public dynamic o(params object[] args) { throw NotInPart.Member("StatementMetadata.o"); }
	}
	partial class StringHelper {
		public static dynamic qC(params object[] args) { throw NotInPart.Member("StringHelper.qC"); }
		public static dynamic QY(params object[] args) { throw NotInPart.Member("StringHelper.QY"); }
		public static dynamic o(params object[] args) { throw NotInPart.Member("StringHelper.o"); }
		public static dynamic mx(params object[] args) { throw NotInPart.Member("StringHelper.mx"); }
		public static dynamic L(params object[] args) { throw NotInPart.Member("StringHelper.L"); }
		public static dynamic Qw(params object[] args) { throw NotInPart.Member("StringHelper.Qw"); }
		public static dynamic ku(params object[] args) { throw NotInPart.Member("StringHelper.ku"); }
		public static dynamic ki(params object[] args) { throw NotInPart.Member("StringHelper.ki"); }
		public static dynamic ST(params object[] args) { throw NotInPart.Member("StringHelper.ST"); }
		public static dynamic Qf(params object[] args) { throw NotInPart.Member("StringHelper.Qf"); }
		public static dynamic Contains(params object[] args) { throw NotInPart.Member("StringHelper.Contains"); }
		public static dynamic H(params object[] args) { throw NotInPart.Member("StringHelper.H"); }
		public static dynamic Simplify(params object[] args) { throw NotInPart.Member("StringHelper.Simplify"); }
		public static dynamic RemoveTerms(params object[] args) { throw NotInPart.Member("StringHelper.RemoveTerms"); }
		public static dynamic Qd(params object[] args) { throw NotInPart.Member("StringHelper.Qd"); }
		public static dynamic kz(params object[] args) { throw NotInPart.Member("StringHelper.kz"); }
		public static dynamic kt(params object[] args) { throw NotInPart.Member("StringHelper.kt"); }
		public static dynamic IsKeyWord(params object[] args) { throw NotInPart.Member("StringHelper.IsKeyWord"); }
		public static dynamic Split(params object[] args) { throw NotInPart.Member("StringHelper.Split"); }
		public static dynamic ToString(params object[] args) { throw NotInPart.Member("StringHelper.ToString"); }
		public static dynamic es(params object[] args) { throw NotInPart.Member("StringHelper.es"); }
		public static K[] B<K, V>(LookupDictionary<K, V> map) { K[] keys = new K[map.Count]; map.Keys.CopyTo(keys, 0); return keys; }
		public static dynamic B(params object[] args) { throw NotInPart.Member("StringHelper.B"); }
	}
	public partial class StringList {
		public StringList() { }
		public StringList(params object[] args) { }
		public dynamic Clear(params object[] args) { throw NotInPart.Member("StringList.Clear"); }
		public dynamic Count(params object[] args) { throw NotInPart.Member("StringList.Count"); }
		public dynamic Get(params object[] args) { throw NotInPart.Member("StringList.Get"); }
	}
	public partial class SymmetricAlgorithmBase {
		public SymmetricAlgorithmBase() { }
		public SymmetricAlgorithmBase(params object[] args) { }
		public dynamic LegalKeySizesValue { get; set; }
		public dynamic LegalBlockSizesValue { get; set; }
		public dynamic BlockSizeValue { get; set; }
		public dynamic FeedbackSizeValue { get; set; }
		public dynamic KeySizeValue { get; set; }
		public dynamic ModeValue { get; set; }
		public dynamic PaddingValue { get; set; }
		public dynamic FeedbackSize { get; set; }
		public dynamic ZO(params object[] args) { throw NotInPart.Library("SymmetricAlgorithmBase.ZO", "cipher engine"); }
		public dynamic SetKey(params object[] args) { throw NotInPart.Library("SymmetricAlgorithmBase.SetKey", "cipher engine"); }
		public virtual ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) { throw NotInPart.Library("SymmetricAlgorithmBase.CreateDecryptor", "cipher engine"); }
		public virtual ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) { throw NotInPart.Library("SymmetricAlgorithmBase.CreateEncryptor", "cipher engine"); }
		public virtual void GenerateIV() { }
		public virtual void GenerateKey() { }
	}
	public partial class SymmetricCore {
		public SymmetricCore() { }
		public SymmetricCore(params object[] args) { }
		public byte[] Key { get; set; }
		public byte[] IV { get; set; }
		public dynamic LegalBlockSizesValue { get; set; }
		public dynamic LegalKeySizesValue { get; set; }
		public int BlockSize { get; set; }
		public dynamic eve { get; set; }
		public int BlockSizeValue { get; set; }
		public int KeySizeValue { get; set; }
		public int FeedbackSizeValue { get; set; }
		public dynamic q(params object[] args) { throw NotInPart.Library("SymmetricCore.q", "Windows CNG cipher"); }
		public int FeedbackSize { get; set; }
		public dynamic ZO(params object[] args) { throw NotInPart.Library("SymmetricCore.ZO", "Windows CNG cipher"); }
		public dynamic L(params object[] args) { throw NotInPart.Library("SymmetricCore.L", "Windows CNG cipher"); }
		public dynamic B(params object[] args) { throw NotInPart.Library("SymmetricCore.B", "Windows CNG cipher"); }
		public dynamic F(params object[] args) { throw NotInPart.Library("SymmetricCore.F", "Windows CNG cipher"); }
		public dynamic m(params object[] args) { throw NotInPart.Library("SymmetricCore.m", "Windows CNG cipher"); }
		public dynamic Y(params object[] args) { throw NotInPart.Library("SymmetricCore.Y", "Windows CNG cipher"); }
		public virtual BaseTransform CreateEncryptorCore(byte[] Key, byte[] rgbIV, byte[] rgbCounter) { throw NotInPart.Library("SymmetricCore.CreateEncryptorCore", "cipher engine"); }
		public virtual BaseTransform CreateDecryptorCore(byte[] Key, byte[] rgbIV, byte[] rgbCounter, byte[] rgbTag) { throw NotInPart.Library("SymmetricCore.CreateDecryptorCore", "cipher engine"); }
		public virtual void GenerateKey() { }
		public virtual void GenerateIV() { }
		protected virtual void Dispose(bool b) { }
		public virtual void SetKey(byte[] Key) { }
	}
	public partial class SystemTableChecker {
		public SystemTableChecker() { }
		public SystemTableChecker(params object[] args) { }
		public static dynamic C(params object[] args) { throw NotInPart.Member("SystemTableChecker.C"); }
	}
	public partial class T {
		public T() { }
		public T(params object[] args) { }
	}
	public partial class TableCollection {
		public TableCollection() { }
		public TableCollection(params object[] args) { }
		public dynamic Add(params object[] args) { throw NotInPart.Member("TableCollection.Add"); }
		public dynamic IsEmpty(params object[] args) { throw NotInPart.Member("TableCollection.IsEmpty"); }
		public dynamic Sort(params object[] args) { throw NotInPart.Member("TableCollection.Sort"); }
		public dynamic ToArray(params object[] args) { throw NotInPart.Member("TableCollection.ToArray"); }
	}
	public partial class TableNameFormatter {
		public TableNameFormatter() { }
		public TableNameFormatter(params object[] args) { }
		public static dynamic Compose(params object[] args) { throw NotInPart.Member("TableNameFormatter.Compose"); }
	}
	public partial class TableNameSet {
		public TableNameSet() { }
		public TableNameSet(params object[] args) { }
		public dynamic Contains(params object[] args) { throw NotInPart.Member("TableNameSet.Contains"); }
		public static dynamic n(params object[] args) { throw NotInPart.Member("TableNameSet.n"); }
	}
	public partial class TableQueryOptions {
		public TableQueryOptions() { }
		public TableQueryOptions(params object[] args) { }
		public dynamic y { get; set; }
		public dynamic I { get; set; }
		public dynamic D { get; set; }
		public dynamic h { get; set; }
		public dynamic ExpandCatalogSchemas { get; set; }
		public dynamic NativeHints { get; set; }
		public dynamic IncludeForeignCatalogs { get; set; }
		public dynamic IncludeForeignSchemas { get; set; }
		public dynamic ExpandWhiteSpace { get; set; }
		public dynamic SortTables { get; set; }
	}
	public partial class TableReaderBase {
		public TableReaderBase() { }
		public TableReaderBase(params object[] args) { }
		public virtual bool SupportsPaging() { return default(bool); }
		public virtual void Initialize(ActionContext b) { }
		public virtual bool IsAssociationOperation() { return default(bool); }
		public virtual void ReadRows(ResultRow b) { }
	}
	public partial class TableWriterBase {
		public TableWriterBase() { }
		public TableWriterBase(params object[] args) { }
		public dynamic J { get; set; }
		public dynamic w { get; set; }
		public dynamic ber { get; set; }
		public dynamic L(params object[] args) { throw NotInPart.Member("TableWriterBase.L"); }
		public virtual WriteResult TransferRows(IResultSet source, SqlTable destination, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg) { throw NotInPart.Member("TableWriterBase.TransferRows"); }
		protected internal virtual string BuildInsertSql(SqlTable table, ColumnInfo[] columns, int[] columnMap, WriteOptions cfg ) { throw NotInPart.Member("TableWriterBase.BuildInsertSql"); }
		protected internal virtual WriteResult WriteBatch(DbDataAdapter adapter, DbTransaction transaction, DataTable table) { throw NotInPart.Member("TableWriterBase.WriteBatch"); }
		protected internal virtual void AddRow(DataTable table, object[] values) { }
		protected internal virtual DbCommand CreateUpsertCommand(SqlTable t, ColumnInfo[] columns, int[] columnMap, out DataTable dta, WriteOptions cfg) { dta = default; return default(DbCommand); }
	}
	public partial class TextBuilder {
		public TextBuilder() { }
		public TextBuilder(params object[] args) { }
		public dynamic Append(params object[] args) { throw NotInPart.Member("TextBuilder.Append"); }
		public dynamic GetText(params object[] args) { throw NotInPart.Member("TextBuilder.GetText"); }
	}
	public partial class TextCipher {
		public TextCipher() { }
		public TextCipher(params object[] args) { }
		public static dynamic ToBytes(params object[] args) { throw NotInPart.Library("TextCipher.ToBytes", "cipher engine"); }
	}
	partial class TextHelper {
		public static dynamic Substring(params object[] args) { throw NotInPart.Member("TextHelper.Substring"); }
	}
	public partial class TokenStoreEntry {
		public TokenStoreEntry() { }
		public TokenStoreEntry(params object[] args) { }
	}
	public partial class TokenStoreProvider : CredentialProvider {
		public TokenStoreProvider() { }
		public TokenStoreProvider(params object[] args) { }
	}
	public partial class TraceLog {
		public TraceLog() { }
		public TraceLog(params object[] args) { }
		public dynamic dN(params object[] args) { throw NotInPart.Member("TraceLog.dN"); }
	}
	public partial class TraceManager {
		public TraceManager() { }
		public TraceManager(params object[] args) { }
		public static dynamic J { get; set; }
	}
	public partial class TransactionState {
		public TransactionState() { }
		public TransactionState(params object[] args) { }
	}
	public partial class UB {
		public UB() { }
		public UB(params object[] args) { }
		public dynamic r(params object[] args) { throw NotInPart.Member("UB.r"); }
	}
	public partial class UN {
		public UN() { }
		public UN(params object[] args) { }
		public static dynamic L(params object[] args) { throw NotInPart.Member("UN.L"); }
		public static dynamic F(params object[] args) { throw NotInPart.Member("UN.F"); }
	}
	public partial class UnsupportedCondition {
		public UnsupportedCondition() { }
		public UnsupportedCondition(params object[] args) { }
		public dynamic F { get; set; }
		public dynamic E { get; set; }
	}
	public partial class UrlBuilder {
		public dynamic L(params object[] args) { throw NotInPart.Member("UrlBuilder.L"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("UrlBuilder.q"); }
	}
	public partial class UrlEncoder {
		public UrlEncoder() { }
		public UrlEncoder(params object[] args) { }
		public dynamic SetInput(params object[] args) { throw NotInPart.Member("UrlEncoder.SetInput"); }
		public dynamic SetFormat(params object[] args) { throw NotInPart.Member("UrlEncoder.SetFormat"); }
		public dynamic SetMode(params object[] args) { throw NotInPart.Member("UrlEncoder.SetMode"); }
		public dynamic Encode(params object[] args) { throw NotInPart.Member("UrlEncoder.Encode"); }
	}
	public partial class Us {
		public Us() { }
		public Us(params object[] args) { }
		public dynamic Ga(params object[] args) { throw NotInPart.Member("Us.Ga"); }
	}
	public partial class UserViewsStore {
		public UserViewsStore() { }
		public UserViewsStore(params object[] args) { }
	}
	public partial class V {
		public V() { }
		public V(params object[] args) { }
	}
	public partial class ValidationHelper {
		public ValidationHelper() { }
		public ValidationHelper(params object[] args) { }
		public static dynamic X(params object[] args) { throw NotInPart.Member("ValidationHelper.X"); }
	}
	partial class ValueList {
		public dynamic C(params object[] args) { throw NotInPart.Member("ValueList.C"); }
	}
	public partial class W {
		public W() { }
		public W(params object[] args) { }
	}
	public partial class WJm {
		public WJm() { }
		public WJm(params object[] args) { }
		public dynamic dr(params object[] args) { throw NotInPart.Member("WJm.dr"); }
		public dynamic H(params object[] args) { throw NotInPart.Member("WJm.H"); }
		public dynamic n(params object[] args) { throw NotInPart.Member("WJm.n"); }
		public dynamic d(params object[] args) { throw NotInPart.Member("WJm.d"); }
		public dynamic r(params object[] args) { throw NotInPart.Member("WJm.r"); }
		public dynamic Y(params object[] args) { throw NotInPart.Member("WJm.Y"); }
	}
	public partial class WN {
		public WN() { }
		public WN(params object[] args) { }
		public dynamic A(params object[] args) { throw NotInPart.Member("WN.A"); }
		public dynamic s(params object[] args) { throw NotInPart.Member("WN.s"); }
		public dynamic JH(params object[] args) { throw NotInPart.Member("WN.JH"); }
		public dynamic Jt(params object[] args) { throw NotInPart.Member("WN.Jt"); }
		public dynamic n(params object[] args) { throw NotInPart.Member("WN.n"); }
	}
	public partial class WXN {
		public WXN() { }
		public WXN(params object[] args) { }
	}
	public partial class WriteContext {
		public WriteContext() { }
		public WriteContext(params object[] args) { }
		public static dynamic G { get; set; }
		public static dynamic bcn { get; set; }
	}
	public partial class WriteOptions {
		public WriteOptions() { }
		public WriteOptions(params object[] args) { }
		public dynamic U { get; set; }
		public dynamic bgf { get; set; }
		public dynamic n { get; set; }
		public dynamic B(params object[] args) { throw NotInPart.Member("WriteOptions.B"); }
		public dynamic t { get; set; }
		public dynamic J { get; set; }
		public dynamic bfw { get; set; }
		public dynamic b { get; set; }
		public dynamic T { get; set; }
		public dynamic D { get; set; }
		public dynamic E { get; set; }
	}
	public partial class WriteResult {
		public WriteResult() { }
		public WriteResult(params object[] args) { }
		public dynamic V { get; set; }
	}
	public partial class Wv {
		public Wv() { }
		public Wv(params object[] args) { }
		public static dynamic alu { get; set; }
	}
	public partial class Wz {
		public Wz() { }
		public Wz(params object[] args) { }
		public dynamic C(params object[] args) { throw NotInPart.Member("Wz.C"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("Wz.F"); }
	}
	public partial class X {
		public X() { }
		public X(params object[] args) { }
	}
	public partial class XB {
		public XB() { }
		public XB(params object[] args) { }
	}
	public partial class XmlCanonicalizer {
		public XmlCanonicalizer() { }
		public XmlCanonicalizer(params object[] args) { }
		public dynamic SetLogger(params object[] args) { throw NotInPart.Library("XmlCanonicalizer.SetLogger", "XML signature engine"); }
		public dynamic Configure(params object[] args) { throw NotInPart.Library("XmlCanonicalizer.Configure", "XML signature engine"); }
		public dynamic Canonicalize(params object[] args) { throw NotInPart.Library("XmlCanonicalizer.Canonicalize", "XML signature engine"); }
		public dynamic GetOutput(params object[] args) { throw NotInPart.Library("XmlCanonicalizer.GetOutput", "XML signature engine"); }
	}
	public partial class XmlElementNode {
		public XmlElementNode() { }
		public XmlElementNode(params object[] args) { }
		public dynamic GetName(params object[] args) { throw NotInPart.Library("XmlElementNode.GetName", "XML/XPath engine"); }
		public dynamic GetText(params object[] args) { throw NotInPart.Library("XmlElementNode.GetText", "XML/XPath engine"); }
	}
	public partial class XmlReaderEngine {
		public XmlReaderEngine() { }
		public XmlReaderEngine(params object[] args) { }
		public dynamic Reset(params object[] args) { throw NotInPart.Library("XmlReaderEngine.Reset", "XML/XPath engine"); }
		public dynamic SetBuildDom(params object[] args) { throw NotInPart.Library("XmlReaderEngine.SetBuildDom", "XML/XPath engine"); }
		public dynamic ParseFile(params object[] args) { throw NotInPart.Library("XmlReaderEngine.ParseFile", "XML/XPath engine"); }
		public dynamic ParseText(params object[] args) { throw NotInPart.Library("XmlReaderEngine.ParseText", "XML/XPath engine"); }
		public dynamic SetXPath(params object[] args) { throw NotInPart.Library("XmlReaderEngine.SetXPath", "XML/XPath engine"); }
		public dynamic GetElementName(params object[] args) { throw NotInPart.Library("XmlReaderEngine.GetElementName", "XML/XPath engine"); }
		public dynamic GetText(params object[] args) { throw NotInPart.Library("XmlReaderEngine.GetText", "XML/XPath engine"); }
		public dynamic GetChildren(params object[] args) { throw NotInPart.Library("XmlReaderEngine.GetChildren", "XML/XPath engine"); }
	}
	public partial class XmlSignatureComponent : GrW {
		public XmlSignatureComponent() { }
		public XmlSignatureComponent(params object[] args) { }
		public int ParseCanonicalizationMethod(string name) { throw NotInPart.Library("XmlSignatureComponent.ParseCanonicalizationMethod", "XML signature engine"); }
		public dynamic WriteCanonicalizationMethod(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.WriteCanonicalizationMethod", "XML signature engine"); }
		public dynamic canonicalizationText { get; set; }
		public dynamic SetDigestAlgorithm(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetDigestAlgorithm", "XML signature engine"); }
		public dynamic GetLogger(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.GetLogger", "XML signature engine"); }
		public dynamic LogInfo(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.LogInfo", "XML signature engine"); }
		public dynamic inputSource { get; set; }
		public dynamic HasInputFile { get; set; }
		public dynamic ReadInput(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.ReadInput", "XML signature engine"); }
		public dynamic SetInputXml(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetInputXml", "XML signature engine"); }
		public dynamic SetProgress(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetProgress", "XML signature engine"); }
		public dynamic SaveOutput(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SaveOutput", "XML signature engine"); }
		public dynamic GetOutputXml(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.GetOutputXml", "XML signature engine"); }
		public dynamic PrepareVerification(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.PrepareVerification", "XML signature engine"); }
		public dynamic FormatInt(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.FormatInt", "XML signature engine"); }
		public dynamic SetStepStart(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetStepStart", "XML signature engine"); }
		public dynamic SetStepEnd(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetStepEnd", "XML signature engine"); }
		public dynamic SetProgressStart(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetProgressStart", "XML signature engine"); }
		public dynamic SetProgressEnd(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetProgressEnd", "XML signature engine"); }
		public dynamic GetProgressStart(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.GetProgressStart", "XML signature engine"); }
		public dynamic GetProgressEnd(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.GetProgressEnd", "XML signature engine"); }
		public dynamic SetStatus(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.SetStatus", "XML signature engine"); }
		public dynamic ReportProgress(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.ReportProgress", "XML signature engine"); }
		public dynamic LogDebug(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.LogDebug", "XML signature engine"); }
		public dynamic PreserveWhitespace(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.PreserveWhitespace", "XML signature engine"); }
		public dynamic IncludeComments(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.IncludeComments", "XML signature engine"); }
		public dynamic FormatText(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.FormatText", "XML signature engine"); }
		public dynamic LoadSignerKey(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.LoadSignerKey", "XML signature engine"); }
		public dynamic EnableOutput(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.EnableOutput", "XML signature engine"); }
		public dynamic CompareStrings(params object[] args) { throw NotInPart.Library("XmlSignatureComponent.CompareStrings", "XML signature engine"); }
		public virtual void OnError( int code, string message ) { }
		public virtual void OnStatus( string message ) { }
		public virtual void OnProgress( long bytes, int percent, int step, bool[] cancel ) { }
		public virtual void Reset() { }
		protected internal virtual string Config( ConfigRequest request ) { throw NotInPart.Library("XmlSignatureComponent.Config", "cipher engine"); }
	}
	public partial class XmlSignatureEventSink {
		public XmlSignatureEventSink() { }
		public XmlSignatureEventSink(params object[] args) { }
		public dynamic FireError(params object[] args) { throw NotInPart.Library("XmlSignatureEventSink.FireError", "XML signature engine"); }
		public dynamic FireSignatureInfo(params object[] args) { throw NotInPart.Library("XmlSignatureEventSink.FireSignatureInfo", "XML signature engine"); }
		public dynamic FireStatus(params object[] args) { throw NotInPart.Library("XmlSignatureEventSink.FireStatus", "XML signature engine"); }
		public dynamic FireProgress(params object[] args) { throw NotInPart.Library("XmlSignatureEventSink.FireProgress", "XML signature engine"); }
	}
	public partial class Y {
		public Y() { }
		public Y(params object[] args) { }
	}
	public partial class aGE {
		public aGE() { }
		public aGE(params object[] args) { }
		public dynamic p(params object[] args) { throw NotInPart.Member("aGE.p"); }
		public dynamic t(params object[] args) { throw NotInPart.Member("aGE.t"); }
		public dynamic A(params object[] args) { throw NotInPart.Member("aGE.A"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("aGE.m"); }
	}
	public partial class aGP {
		public aGP() { }
		public aGP(params object[] args) { }
		public dynamic s(params object[] args) { throw NotInPart.Member("aGP.s"); }
		public dynamic V(params object[] args) { throw NotInPart.Member("aGP.V"); }
		public dynamic k(params object[] args) { throw NotInPart.Member("aGP.k"); }
		public dynamic t(params object[] args) { throw NotInPart.Member("aGP.t"); }
	}
	public partial class aiu {
		public aiu() { }
		public aiu(params object[] args) { }
		public static dynamic k(params object[] args) { throw NotInPart.Member("aiu.k"); }
		public static dynamic e(params object[] args) { throw NotInPart.Member("aiu.e"); }
		public static dynamic o(params object[] args) { throw NotInPart.Member("aiu.o"); }
	}
	public partial class b {
		public b() { }
		public b(params object[] args) { }
		public static dynamic Y(params object[] args) { throw NotInPart.Member("b.Y"); }
	}
	public partial class ber {
		public ber() { }
		public ber(params object[] args) { }
	}
	public partial class brd {
		public brd() { }
		public brd(params object[] args) { }
	}
	public partial class brf {
		public brf() { }
		public brf(params object[] args) { }
	}
	public partial class brg {
		public brg() { }
		public brg(params object[] args) { }
		public static dynamic C(params object[] args) { throw NotInPart.Member("brg.C"); }
	}
	public partial class canonicalizationText {
		public canonicalizationText() { }
		public canonicalizationText(params object[] args) { }
	}
	public partial class dgu {
		public dgu() { }
		public dgu(params object[] args) { }
		public static dynamic WM(params object[] args) { throw NotInPart.Member("dgu.WM"); }
		public static dynamic RJ(params object[] args) { throw NotInPart.Member("dgu.RJ"); }
		public static dynamic WI(params object[] args) { throw NotInPart.Member("dgu.WI"); }
	}
	public partial class dgw {
		public dgw() { }
		public dgw(params object[] args) { }
	}
	public partial class dgz {
		public dgz() { }
		public dgz(params object[] args) { }
	}
	public partial class dha {
		public dha() { }
		public dha(params object[] args) { }
		public static dynamic Add(params object[] args) { throw NotInPart.Member("dha.Add"); }
	}
	public partial class dio {
		public dio() { }
		public dio(params object[] args) { }
	}
	public partial class dir {
		public dir() { }
		public dir(params object[] args) { }
	}
	public partial class dit {
		public dit() { }
		public dit(params object[] args) { }
		public static dynamic r(params object[] args) { throw NotInPart.Member("dit.r"); }
		public static dynamic q(params object[] args) { throw NotInPart.Member("dit.q"); }
	}
	public partial class e {
		public e() { }
		public e(params object[] args) { }
		public static dynamic KK(params object[] args) { throw NotInPart.Member("e.KK"); }
		public static dynamic Oc(params object[] args) { throw NotInPart.Member("e.Oc"); }
	}
	public partial class f {
		public f() { }
		public f(params object[] args) { }
	}
	public partial class g {
		public g() { }
		public g(params object[] args) { }
	}
	public partial class j {
		public j() { }
		public j(params object[] args) { }
	}
	public partial class kU {
		public kU() { }
		public kU(params object[] args) { }
	}
	public partial class l {
		public l() { }
		public l(params object[] args) { }
	}
	public partial class lfu {
		public lfu() { }
		public lfu(params object[] args) { }
	}
	public partial class lfv {
		public lfv() { }
		public lfv(params object[] args) { }
	}
	public partial class lfw {
		public lfw() { }
		public lfw(params object[] args) { }
	}
	public partial class lfx {
		public lfx() { }
		public lfx(params object[] args) { }
	}
	public partial class lfy {
		public lfy() { }
		public lfy(params object[] args) { }
	}
	public partial class lfz {
		public lfz() { }
		public lfz(params object[] args) { }
	}
	public partial class lge {
		public lge() { }
		public lge(params object[] args) { }
	}
	public partial class lgg {
		public lgg() { }
		public lgg(params object[] args) { }
	}
	public partial class n {
		public n() { }
		public n(params object[] args) { }
		public static dynamic GetSchemaName(params object[] args) { throw NotInPart.Member("n.GetSchemaName"); }
		public static dynamic GetCatalogName(params object[] args) { throw NotInPart.Member("n.GetCatalogName"); }
		public static dynamic GO(params object[] args) { throw NotInPart.Member("n.GO"); }
		public static dynamic GetConnectionProperty(params object[] args) { throw NotInPart.Member("n.GetConnectionProperty"); }
	}
	public partial class o {
		public o() { }
		public o(params object[] args) { }
	}
	partial class CngNative {
	public partial class od {
		public od() { }
		public od(params object[] args) { }
		public od(byte[] iv, byte[] authData, byte[] tag, int tagLength) { }
		public dynamic Dispose(params object[] args) { throw NotInPart.Member("od.Dispose"); }
		public dynamic v { get; set; }
		public dynamic H { get; set; }
		public dynamic fcj { get; set; }
		public dynamic F(params object[] args) { throw NotInPart.Member("od.F"); }
	}
	}
	public partial class q {
		public q() { }
		public q(params object[] args) { }
	}
	public partial class rNI : ConnectorBase {
		public rNI() { }
		public rNI(params object[] args) { }
		public dynamic dgx { get; set; }
		public virtual void BuildEndpointUrl() { }
	}
	public partial class rNz : ConnectorBase {
		public rNz() { }
		public rNz(params object[] args) { }
		public dynamic t { get; set; }
		public dynamic BatchValuesByIndex { get; set; }
		public dynamic WriteRows(params object[] args) { throw NotInPart.Member("rNz.WriteRows"); }
		public dynamic w { get; set; }
		public dynamic L { get; set; }
		public dynamic T { get; set; }
		public dynamic LoadTableAndMetadata(params object[] args) { throw NotInPart.Member("rNz.LoadTableAndMetadata"); }
		public dynamic dgx { get; set; }
		public dynamic dgv { get; set; }
		public dynamic J { get; set; }
		public dynamic RepeatPath { get; set; }
		public dynamic e { get; set; }
		public dynamic B { get; set; }
		public dynamic WriteBatchRows(params object[] args) { throw NotInPart.Member("rNz.WriteBatchRows"); }
		public dynamic dgz { get; set; }
		public dynamic BuildErrorResults(params object[] args) { throw NotInPart.Member("rNz.BuildErrorResults"); }
		public dynamic dha { get; set; }
		public dynamic ProcessResponseRecord(params object[] args) { throw NotInPart.Member("rNz.ProcessResponseRecord"); }
		public virtual void CreateListBuilder() { }
		protected internal virtual void CopyIdToRecord(ResultRow response, ResultRow record) { }
		public virtual void FlushRecords() { }
		protected internal virtual EvdeFen.Sql.ColumnInfo[] GetRequestColumns(PropertyGroup table) { throw NotInPart.Member("rNz.GetRequestColumns"); }
		public virtual void PrepareRequest() { }
		public virtual void ExecutePush(DataReader reader) { }
		protected internal virtual void HandleError(ApiException error) { }
		public virtual void AddSuccessRecord(ResultRow row) { }
		public virtual void CollectRecord(ResultRow row) { }
		protected internal virtual void CopyIdFromTrace(ResultRow response, ResultRow record) { }
	}
	public partial class ryB {
		public ryB() { }
		public ryB(params object[] args) { }
	}
	public partial class ryE : ryB {
		public ryE() { }
		public ryE(params object[] args) { }
		public dynamic v { get; set; }
		public dynamic NO(params object[] args) { throw NotInPart.Member("ryE.NO"); }
	}
	public partial class rys {
		public rys() { }
		public rys(params object[] args) { }
		public static dynamic p(params object[] args) { throw NotInPart.Member("rys.p"); }
		public static dynamic n(params object[] args) { throw NotInPart.Member("rys.n"); }
	}
	public partial class t {
		public t() { }
		public t(params object[] args) { }
	}
	public partial class tC {
		public tC() { }
		public tC(params object[] args) { }
		public dynamic A(params object[] args) { throw NotInPart.Member("tC.A"); }
		public dynamic hO(params object[] args) { throw NotInPart.Member("tC.hO"); }
		public dynamic o(params object[] args) { throw NotInPart.Member("tC.o"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("tC.q"); }
	}
	public partial class tCB {
		public tCB() { }
		public tCB(params object[] args) { }
	}
	public partial class tCz {
		public tCz() { }
		public tCz(params object[] args) { }
		public dynamic X(params object[] args) { throw NotInPart.Member("tCz.X"); }
	}
	public partial class tDB {
		public tDB() { }
		public tDB(params object[] args) { }
		public static dynamic k(params object[] args) { throw NotInPart.Member("tDB.k"); }
	}
	public partial class tFD : RowResultSet {
		public tFD() { }
		public tFD(params object[] args) { }
		public dynamic cl(params object[] args) { throw NotInPart.Member("tFD.cl"); }
	}
	public partial class tFJ : RowResultSet {
		public tFJ() { }
		public tFJ(params object[] args) { }
	}
	public partial class tHI {
		public tHI() { }
		public tHI(params object[] args) { }
		public dynamic Modify(params object[] args) { throw NotInPart.Member("tHI.Modify"); }
	}
	public partial class tLL {
		public tLL() { }
		public tLL(params object[] args) { }
		public dynamic Modify(params object[] args) { throw NotInPart.Member("tLL.Modify"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("tLL.q"); }
	}
	public partial class tLP {
		public tLP() { }
		public tLP(params object[] args) { }
		public dynamic L(params object[] args) { throw NotInPart.Member("tLP.L"); }
		public dynamic C(params object[] args) { throw NotInPart.Member("tLP.C"); }
		public dynamic Modify(params object[] args) { throw NotInPart.Member("tLP.Modify"); }
	}
	public partial class tPF {
		public tPF() { }
		public tPF(params object[] args) { }
		public static dynamic X(params object[] args) { throw NotInPart.Member("tPF.X"); }
	}
	public partial class tPP : tPo {
		public tPP() { }
		public tPP(params object[] args) { }
		public dynamic a { get; set; }
		public dynamic cau { get; set; }
		public dynamic n(params object[] args) { throw NotInPart.Member("tPP.n"); }
		public dynamic caw { get; set; }
		public dynamic cby { get; set; }
		public dynamic z(params object[] args) { throw NotInPart.Member("tPP.z"); }
		public virtual void ValidateDeleteStatement() { }
		protected internal virtual int GetAffectedRowLimit(IDataMetadata metadata, SqlStatement statement) { return default(int); }
		protected internal virtual bool HasDeleteSelect() { return default(bool); }
		protected internal virtual SqlTable GetDeleteSourceTable() { throw NotInPart.Member("tPP.GetDeleteSourceTable"); }
		protected internal virtual string BuildTempTableDeleteSql(SqlCollection<SqlColumn> columns, ColumnInfo[] keyColumns) { throw NotInPart.Member("tPP.BuildTempTableDeleteSql"); }
		protected internal virtual string BuildDeleteSql(SqlCollection<SqlColumn> columns) { throw NotInPart.Member("tPP.BuildDeleteSql"); }
		protected internal virtual bool UsesBulkDelete() { return default(bool); }
		protected internal virtual int GetBatchSize() { return default(int); }
		protected internal virtual SqlCollection<SqlColumn> GetCachedColumns() { throw NotInPart.Member("tPP.GetCachedColumns"); }
	}
	public partial class tPo : CommandRunner {
		public tPo() { }
		public tPo(params object[] args) { }
		public dynamic B { get; set; }
	}
	public partial class tom {
		public tom() { }
		public tom(params object[] args) { }
		public dynamic L(params object[] args) { throw NotInPart.Member("tom.L"); }
		public dynamic Jf(params object[] args) { throw NotInPart.Member("tom.Jf"); }
		public dynamic MI(params object[] args) { throw NotInPart.Member("tom.MI"); }
		public dynamic JG(params object[] args) { throw NotInPart.Member("tom.JG"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("tom.q"); }
		public dynamic F(params object[] args) { throw NotInPart.Member("tom.F"); }
	}
	public partial class tt {
		public tt() { }
		public tt(params object[] args) { }
		public dynamic hj(params object[] args) { throw NotInPart.Member("tt.hj"); }
		public dynamic A(params object[] args) { throw NotInPart.Member("tt.A"); }
		public dynamic hO(params object[] args) { throw NotInPart.Member("tt.hO"); }
		public dynamic o(params object[] args) { throw NotInPart.Member("tt.o"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("tt.q"); }
	}
	public partial class tty : ProxyIDataAccess {
		public tty() : base(null, null) { }
		public tty(params object[] args) : base(null, null) { }
		public tty(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	public partial class tva {
		public tva() { }
		public tva(params object[] args) { }
		public dynamic C(params object[] args) { throw NotInPart.Member("tva.C"); }
		public dynamic H(params object[] args) { throw NotInPart.Member("tva.H"); }
		public dynamic j(params object[] args) { throw NotInPart.Member("tva.j"); }
		public dynamic m(params object[] args) { throw NotInPart.Member("tva.m"); }
	}
	public partial class tvs {
		public tvs() { }
		public tvs(params object[] args) { }
		public dynamic L(params object[] args) { throw NotInPart.Member("tvs.L"); }
		public dynamic Jf(params object[] args) { throw NotInPart.Member("tvs.Jf"); }
		public dynamic MI(params object[] args) { throw NotInPart.Member("tvs.MI"); }
		public dynamic ccw { get; set; }
		public dynamic ccx { get; set; }
		public dynamic JG(params object[] args) { throw NotInPart.Member("tvs.JG"); }
		public dynamic q(params object[] args) { throw NotInPart.Member("tvs.q"); }
	}
	public partial class tzH {
		public tzH() { }
		public tzH(params object[] args) { }
		public dynamic GetValueAsInt(params object[] args) { throw NotInPart.Member("tzH.GetValueAsInt"); }
		public dynamic GetValueAsLong(params object[] args) { throw NotInPart.Member("tzH.GetValueAsLong"); }
		public dynamic GetValueAsByte(params object[] args) { throw NotInPart.Member("tzH.GetValueAsByte"); }
		public dynamic GetValueAsShort(params object[] args) { throw NotInPart.Member("tzH.GetValueAsShort"); }
		public dynamic GetValueAsFloat(params object[] args) { throw NotInPart.Member("tzH.GetValueAsFloat"); }
		public dynamic GetValueAsDouble(params object[] args) { throw NotInPart.Member("tzH.GetValueAsDouble"); }
		public dynamic GetValueAsDecimal(params object[] args) { throw NotInPart.Member("tzH.GetValueAsDecimal"); }
	}
	public partial class u {
		public u() { }
		public u(params object[] args) { }
	}
	public partial class uA {
		public uA() { }
		public uA(params object[] args) { }
	}
	public partial class uD {
		public uD() { }
		public uD(params object[] args) { }
	}
	public partial class uE {
		public uE() { }
		public uE(params object[] args) { }
	}
	public partial class uI {
		public uI() { }
		public uI(params object[] args) { }
	}
	public partial class uK {
		public uK() { }
		public uK(params object[] args) { }
	}
	public partial class uM {
		public uM() { }
		public uM(params object[] args) { }
	}
	public partial class uN {
		public uN() { }
		public uN(params object[] args) { }
	}
	public partial class uT {
		public uT() { }
		public uT(params object[] args) { }
	}
	public partial class uW {
		public uW() { }
		public uW(params object[] args) { }
	}
	public partial class uX {
		public uX() { }
		public uX(params object[] args) { }
	}
	public partial class uY {
		public uY() { }
		public uY(params object[] args) { }
	}
	public partial class uZ {
		public uZ() { }
		public uZ(params object[] args) { }
	}
	public partial class ub {
		public ub() { }
		public ub(params object[] args) { }
	}
	public partial class uc {
		public uc() { }
		public uc(params object[] args) { }
	}
	public partial class uh {
		public uh() { }
		public uh(params object[] args) { }
	}
	public partial class uj {
		public uj() { }
		public uj(params object[] args) { }
	}
	public partial class ul {
		public ul() { }
		public ul(params object[] args) { }
	}
	public partial class up {
		public up() { }
		public up(params object[] args) { }
	}
	public partial class ur {
		public ur() { }
		public ur(params object[] args) { }
	}
	public partial class uu {
		public uu() { }
		public uu(params object[] args) { }
	}
	public partial class vq {
		public vq() { }
		public vq(params object[] args) { }
		public static dynamic V(params object[] args) { throw NotInPart.Member("vq.V"); }
	}
	public partial class w {
		public w() { }
		public w(params object[] args) { }
	}
	public partial class yI {
		public yI() { }
		public yI(params object[] args) { }
		public dynamic J { get; set; }
		public dynamic t { get; set; }
		public dynamic B { get; set; }
		public dynamic j(params object[] args) { throw NotInPart.Member("yI.j"); }
		public dynamic s { get; set; }
		public static int r { get; set; }
		public dynamic H(params object[] args) { throw NotInPart.Member("yI.H"); }
		public static dynamic C(params object[] args) { throw NotInPart.Member("yI.C"); }
		public static int d { get; set; }
		public virtual void Backup(SqlTable sqlTable, WriteOptions mappingTable) { }
		public virtual void Restore(SqlTable sqlTable) { }
	}
}
