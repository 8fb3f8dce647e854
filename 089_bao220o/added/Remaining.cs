// The rest of the types the part's files name and no part holds, each with the members its callers use, written from
// those calls (parameters and results are untyped where the callers do not show their types). None of them is on a
// path that runs here: the request components and their cores (TSS, TYC, ..., TlJ, TpG, TpJ, TFI), the Remote
// Connector server's base (TXI) and connector (THn), the list component core and the requests and delete commands of
// the Reckon actions (EvdeFen.Reckon, EvdeFen.Interop.Reckon) derive from TrH (added/Components.cs), which refuses to be
// built without a runtime licence; the operations over them (Operation_*, T*, the actions) stop there. A method here
// returns null and sets nothing; an error type carries its message.
using System;
using EvdeFen.Sql;
namespace EvdeFen.Reckon {
	internal class AbstractConfig {
		public virtual dynamic EndRow() { return null; }
		public virtual dynamic GetInput(string p0) { return null; }
		public virtual dynamic SetOutput(string p0, object p1) { return null; }
	}
	internal class AbstractConnectorException : System.Exception {
		public AbstractConnectorException(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public AbstractConnectorException() { }
	}
	internal class CommandConfigurator {
		public static dynamic Configure(object p0, object p1) { return null; }
	}
	internal class CoreException : System.Exception {
		public CoreException() { }
	}
	internal interface IComponent {

	}
	internal class IConfigCore : global::bao220o.TrH {
		public virtual dynamic Config(object p0) { return null; }
		public virtual dynamic Config(object p0, string p1, string p2) { return null; }
		public virtual dynamic Config(object p0, string p1, string p2, string p3, string p4, string p5) { return null; }
		public virtual dynamic Config(object p0, string p1, string p2, string p3, string p4) { return null; }
	}
	internal class IQBRequestCore : IConfigCore {
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic SetQBRequestMode(object p0) { return null; }
	}
	internal interface IReckonCommand {

	}
	internal interface IReckonComponent {

	}
	internal interface IReckonEventHandler {
		dynamic OnError(object p0, object p1);
		dynamic OnSSLServerAuthentication(object p0, object p1, object p2, object p3, object p4);
		dynamic OnSSLStatus(object p0);
		dynamic OnStatus(object p0);
		dynamic OnWarning(object p0, object p1);
	}
	internal interface InternalActionExecuter {

	}
	internal class ItemReceiptDeleteCommand : global::bao220o.TrH {
		public ItemReceiptDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public ItemReceiptDeleteCommand() { }
	}
	internal class ItemReceiptReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class JournalEntryDeleteCommand : global::bao220o.TrH {
		public JournalEntryDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public JournalEntryDeleteCommand() { }
	}
	internal class JournalEntryReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class ListComponentCore : IQBRequestCore {
		public ListComponentCore(object p0, object p1) { }
		public virtual dynamic Add() { return null; }
		public virtual dynamic Delete() { return null; }
		public virtual dynamic Dispose() { return null; }
		public virtual dynamic Get(object p0) { return null; }
		public virtual dynamic GetEditSequence() { return null; }
		public virtual dynamic GetFullName() { return null; }
		public virtual dynamic GetItems() { return null; }
		public virtual dynamic GetListId() { return null; }
		public virtual dynamic GetMemo() { return null; }
		public virtual dynamic GetName() { return null; }
		public virtual dynamic GetOther() { return null; }
		public virtual dynamic GetQBConnectionString() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public virtual dynamic GetRefId() { return null; }
		public virtual dynamic GetStatus() { return null; }
		public virtual dynamic GetTimeCreated() { return null; }
		public virtual dynamic GetTimeModified() { return null; }
		public virtual dynamic SetCustomField(object p0, object p1) { return null; }
		public virtual dynamic SetEditSequence(object p0) { return null; }
		public virtual dynamic SetFullName(object p0) { return null; }
		public virtual dynamic SetMemo(object p0) { return null; }
		public virtual dynamic SetName(object p0) { return null; }
		public virtual dynamic SetOther(object p0) { return null; }
		public virtual dynamic SetQBConnectionString(object p0) { return null; }
		public virtual dynamic SetQBRequestAggregate(object p0) { return null; }
		public virtual dynamic SetQBRequestId(object p0) { return null; }
		public virtual dynamic SetQBResponseAggregate(object p0) { return null; }
		public virtual dynamic SetQBXMLVersion(object p0) { return null; }
		public virtual dynamic SetRefId(object p0) { return null; }
		public virtual dynamic Update() { return null; }
		public ListComponentCore() { }
	}
	internal class ListComponentItem {
		public virtual dynamic GetAccountName() { return null; }
		public virtual dynamic GetAggregate() { return null; }
		public virtual dynamic GetAmount() { return null; }
		public virtual dynamic GetBillableStatus() { return null; }
		public virtual dynamic GetClassName() { return null; }
		public virtual dynamic GetCustomerName() { return null; }
		public virtual dynamic GetDescription() { return null; }
		public virtual dynamic GetLineId() { return null; }
		public virtual dynamic GetName() { return null; }
		public virtual dynamic GetOther() { return null; }
		public virtual dynamic GetQuantity() { return null; }
		public virtual dynamic GetRate() { return null; }
		public virtual dynamic GetServiceDate() { return null; }
		public virtual dynamic GetTaxCode() { return null; }
		public virtual dynamic GetUnitOfMeasure() { return null; }
		public virtual dynamic SetAccountName(object p0) { return null; }
		public virtual dynamic SetAmount(object p0) { return null; }
		public virtual dynamic SetBillableStatus(object p0) { return null; }
		public virtual dynamic SetClassName(object p0) { return null; }
		public virtual dynamic SetCustomerName(object p0) { return null; }
		public virtual dynamic SetDescription(object p0) { return null; }
		public virtual dynamic SetLineId(object p0) { return null; }
		public virtual dynamic SetName(object p0) { return null; }
		public virtual dynamic SetOther(object p0) { return null; }
		public virtual dynamic SetQuantity(object p0) { return null; }
		public virtual dynamic SetRate(object p0) { return null; }
		public virtual dynamic SetServiceDate(object p0) { return null; }
		public virtual dynamic SetTaxCode(object p0) { return null; }
		public virtual dynamic SetUnitOfMeasure(object p0) { return null; }
	}
	internal class PriceLevelDeleteCommand : global::bao220o.TrH {
		public PriceLevelDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public PriceLevelDeleteCommand() { }
	}
	internal class PriceLevelReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class PurchaseOrderDeleteCommand : global::bao220o.TrH {
		public PurchaseOrderDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public PurchaseOrderDeleteCommand() { }
	}
	internal class PurchaseOrderReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class ReceivePaymentDeleteCommand : global::bao220o.TrH {
		public ReceivePaymentDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public ReceivePaymentDeleteCommand() { }
	}
	internal class ReceivePaymentReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class ReckonComponentBase {

	}
	internal class ReckonComponentException : System.Exception {
		public ReckonComponentException(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public ReckonComponentException() { }
	}
	internal class SalesOrderDeleteCommand : global::bao220o.TrH {
		public SalesOrderDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public SalesOrderDeleteCommand() { }
	}
	internal class SalesOrderReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class SalesReceiptDeleteCommand : global::bao220o.TrH {
		public SalesReceiptDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public SalesReceiptDeleteCommand() { }
	}
	internal class SalesReceiptReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class StatementChargeDeleteCommand : global::bao220o.TrH {
		public StatementChargeDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public StatementChargeDeleteCommand() { }
	}
	internal class StatementChargeReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class TimeTrackingDeleteCommand : global::bao220o.TrH {
		public TimeTrackingDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public TimeTrackingDeleteCommand() { }
	}
	internal class TimeTrackingReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class VendorCreditDeleteCommand : global::bao220o.TrH {
		public VendorCreditDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public VendorCreditDeleteCommand() { }
	}
	internal class VendorCreditReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
	internal class VendorDeleteCommand : global::bao220o.TrH {
		public VendorDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { return null; }
		public virtual dynamic GetQBResponseAggregate() { return null; }
		public VendorDeleteCommand() { }
	}
	internal class VendorReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { return null; }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { return null; }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { return null; }
		public virtual dynamic QueryById(object p0, object p1, object p2) { return null; }
	}
}
namespace EvdeFen.Interop.Reckon {
	internal class ChannelConnection : global::bao220o.TrH {
		public ChannelConnection(object p0) { }
		public virtual dynamic Dispose() { return null; }
		public virtual dynamic GetOpenCount() { return null; }
		public virtual dynamic GetServerProperty(string p0) { return null; }
		public virtual dynamic SetEncryptedConnectionString(object p0) { return null; }
		public ChannelConnection() { }
	}
	internal class Command {

	}
	internal class FormatterException : System.Exception {
		public FormatterException(object p0, string p1) : base(global::bao220o.ExceptionText.Of(p0, p1)) { }
		public FormatterException() { }
	}
	internal interface IStoredProcedure {

	}
	internal class ItemCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FetchByName(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class ItemReceiptCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class ItemReceiptRequest : global::bao220o.TrH {
		public ItemReceiptRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public virtual dynamic SetIncludeLineItems(bool p0) { return null; }
		public ItemReceiptRequest() { }
	}
	internal class ItemRequest : global::bao220o.TrH {
		public ItemRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public ItemRequest() { }
	}
	internal class JournalEntryCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class JournalEntryRequest : global::bao220o.TrH {
		public JournalEntryRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public JournalEntryRequest() { }
	}
	internal class PriceLevelCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FetchByName(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1, string p2) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class PriceLevelRequest : global::bao220o.TrH {
		public PriceLevelRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public PriceLevelRequest() { }
	}
	internal class ProviderException : System.Exception {
		public ProviderException(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public ProviderException() { }
	}
	internal class PurchaseOrderCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class PurchaseOrderRequest : global::bao220o.TrH {
		public PurchaseOrderRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public virtual dynamic SetIncludeLineItems(bool p0) { return null; }
		public PurchaseOrderRequest() { }
	}
	internal class ReceivePaymentCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1, string p2) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class ReceivePaymentRequest : global::bao220o.TrH {
		public ReceivePaymentRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public ReceivePaymentRequest() { }
	}
	internal class Request {
		public virtual dynamic Get(string p0) { return null; }
		public virtual dynamic Save() { return null; }
		public virtual dynamic Set(string p0, object p1) { return null; }
	}
	internal class SalesOrderCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class SalesOrderRequest : global::bao220o.TrH {
		public SalesOrderRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public virtual dynamic SetIncludeLineItems(bool p0) { return null; }
		public SalesOrderRequest() { }
	}
	internal class SalesReceiptCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class SalesReceiptRequest : global::bao220o.TrH {
		public SalesReceiptRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public SalesReceiptRequest() { }
	}
	internal class StatementChargeCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class StatementChargeRequest : global::bao220o.TrH {
		public StatementChargeRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public StatementChargeRequest() { }
	}
	internal class TimeTrackingCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class TimeTrackingRequest : global::bao220o.TrH {
		public TimeTrackingRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public TimeTrackingRequest() { }
	}
	internal class VendorCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FetchByName(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class VendorCreditCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { return null; }
		public virtual dynamic FinalizeOperation(object p0, object p1) { return null; }
		public virtual dynamic LogResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { return null; }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { return null; }
	}
	internal class VendorCreditRequest : global::bao220o.TrH {
		public VendorCreditRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public virtual dynamic SetIncludeLineItems(bool p0) { return null; }
		public VendorCreditRequest() { }
	}
	internal class VendorRequest : global::bao220o.TrH {
		public VendorRequest(object p0) { }
		public virtual dynamic GetResultCount() { return null; }
		public virtual dynamic Set(string p0) { return null; }
		public VendorRequest() { }
	}
}
namespace bao220o {
	internal class EFF {
		public virtual dynamic A(object p0, int p1, object p2) { return null; }
		public virtual dynamic U() { return null; }
		public virtual dynamic c(int p0) { return null; }
		public virtual dynamic h(object p0) { return null; }
		public virtual dynamic l(int p0) { return null; }
		public virtual dynamic l() { return null; }
		public virtual dynamic o() { return null; }
		public virtual dynamic v(object p0) { return null; }
	}
	internal class EFI {
		public virtual dynamic Ig(object p0) { return null; }
		public virtual dynamic Ix(object p0) { return null; }
		public virtual dynamic dH(object p0, object p1) { return null; }
		public virtual dynamic dk(object p0, object p1) { return null; }
		public virtual dynamic kw(object p0, object p1, object p2, object p3, object p4) { return null; }
	}
	internal class EFp {

	}
	internal class EFv {
		public virtual dynamic IF(object p0) { return null; }
		public virtual dynamic Is(object p0) { return null; }
		public virtual dynamic dp(object p0, object p1) { return null; }
		public virtual dynamic dr(object p0, object p1) { return null; }
		public virtual dynamic kV(object p0, object p1, object p2, object p3, object p4) { return null; }
	}
	internal class EIZ {

	}
	internal class EIo {
		public EIo(object p0, object p1, int p2) { }
		public virtual dynamic E() { return null; }
		public virtual dynamic M(int p0) { return null; }
		public virtual dynamic OY(object p0) { return null; }
		public virtual dynamic OZ(object p0) { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic Ul() { return null; }
		protected internal virtual String gN(EKH EnumObj) { return default(String); }
		public EIo() { }
	}
	internal class EJY {
		public static dynamic Y() { return null; }
	}
	internal class EKZ {
		public static dynamic Y(object p0) { return null; }
	}
	internal class EKp {
		public static dynamic K(object p0, object p1, object p2, object p3, bool p4) { return null; }
		public static dynamic K(object p0, object p1, object p2, object p3) { return null; }
		public static dynamic Q(object p0, object p1, object p2, object p3) { return null; }
		public static dynamic S(object p0) { return null; }
		public static dynamic Yt(object p0, object p1) { return null; }
		public static dynamic h(object p0, int p1, object p2) { return null; }
		public static dynamic iG(object p0) { return null; }
		public static dynamic iR(object p0) { return null; }
		public static dynamic iU(object p0) { return null; }
		public static dynamic ie(object p0) { return null; }
		public static dynamic im(object p0) { return null; }
		public static dynamic n(object p0, int p1, object p2) { return null; }
		public static dynamic rA(object p0, object p1, object p2) { return null; }
		public static dynamic t(object p0, object p1) { return null; }
	}
	internal class EMC {
		public virtual dynamic h() { return null; }
	}
	internal class EMW {
		public virtual dynamic FQ(string p0) { return null; }
		public virtual dynamic G(object p0) { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic R(object p0, object p1) { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic Y() { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0) { return null; }
		public virtual dynamic f() { return null; }
		public virtual dynamic h() { return null; }
		public virtual dynamic l() { return null; }
	}
	internal class ESn {
		public static dynamic f(object p0) { return null; }
		public static dynamic v(object p0) { return null; }
	}
	internal class ETK {
		public virtual dynamic ln() { return null; }
	}
	internal class ETl {
		public virtual void kB(long value, byte[] buffer, int offset , int count) { }
		public virtual long pr(byte[] buffer, int offset , int count) { return default(long); }
	}
	internal class EUG {
		public virtual dynamic wF(object p0, object p1) { return null; }
		public virtual dynamic wx(object p0, object p1) { return null; }
	}
	internal class EYb {
		public EYb(object p0, object p1) { }
		public virtual dynamic Y(object p0) { return null; }
		public dynamic ejq;
		public virtual dynamic j(object p0, int p1, object p2) { return null; }
		public virtual dynamic n() { return null; }
		public virtual dynamic o(object p0) { return null; }
		public virtual dynamic t() { return null; }
		public EYb() { }
	}
	internal class EaK {
		public static dynamic v(object p0, string p1) { return null; }
	}
	internal class Ear {
		public virtual dynamic Fx(object p0) { return null; }
		public virtual dynamic sV() { return null; }
		public virtual dynamic sd() { return null; }
	}
	internal class EoD {
		public EoD(object p0) { }
		public virtual dynamic A() { return null; }
		public virtual dynamic D() { return null; }
		public EoD() { }
	}
	internal class EoT {
		public virtual dynamic A() { return null; }
		public virtual dynamic c() { return null; }
		public virtual dynamic f() { return null; }
		public virtual dynamic j(object p0) { return null; }
		public virtual dynamic t(object p0, object p1) { return null; }
		public virtual dynamic v(object p0) { return null; }
	}
	internal class EoX : Ear {
		public EoX(object p0) { }
		public EoX() { }
	}
	internal class EoZ : Ear {
		public EoZ(object p0) { }
		public EoZ() { }
	}
	internal class ErJ : System.Exception {
		public ErJ(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public ErJ() { }
	}
	internal class Era {
		public virtual dynamic Hm(object p0, object p1, object p2, object p3, object p4) { return null; }
		public virtual dynamic ug(object p0) { return null; }
		public virtual dynamic ux(object p0) { return null; }
		public virtual dynamic wI(object p0, object p1) { return null; }
		public virtual dynamic wq(object p0, object p1) { return null; }
	}
	internal class Erp {
		public virtual dynamic HF(object p0, object p1, object p2, object p3, object p4) { return null; }
		public virtual dynamic VF(object p0, object p1) { return null; }
		public virtual dynamic Vx(object p0, object p1) { return null; }
		public virtual dynamic ae(object p0) { return null; }
		public virtual dynamic am(object p0) { return null; }
	}
	internal interface G {

	}
	internal class JGq {
		public static dynamic N(object p0, object p1, object p2, string p3, bool p4, bool p5) { return null; }
	}
	internal class TCD : TrH {
		public TCD(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic U() { return null; }
		public virtual dynamic Y(object p0) { return null; }
		public virtual dynamic Ya(object p0) { return null; }
		public virtual dynamic c(object p0) { return null; }
		public virtual dynamic h(object p0) { return null; }
		public virtual dynamic mf() { return null; }
		public TCD() { }
	}
	internal class TCv : TrH {
		public TCv(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic Iv() { return null; }
		public virtual dynamic Y(object p0) { return null; }
		public virtual dynamic b(object p0) { return null; }
		public virtual dynamic c() { return null; }
		public virtual dynamic l(object p0) { return null; }
		public virtual dynamic rf(object p0) { return null; }
		public TCv() { }
	}
	internal class TDJ {

	}
	internal class TDS : TrH {
		public TDS(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TDS() { }
	}
	internal class TFI : TrX {
		public TFI(object p0, object p1) { }
		public virtual dynamic A() { return null; }
		public virtual dynamic A(object p0) { return null; }
		public virtual dynamic Dispose() { return null; }
		public virtual dynamic E(object p0) { return null; }
		public virtual dynamic G(object p0) { return null; }
		public virtual dynamic JA(object p0) { return null; }
		public virtual dynamic JE(object p0) { return null; }
		public virtual dynamic JJ(object p0) { return null; }
		public virtual dynamic JK(object p0) { return null; }
		public virtual dynamic JO(object p0) { return null; }
		public virtual dynamic JR(object p0) { return null; }
		public virtual dynamic JS(object p0) { return null; }
		public virtual dynamic JW(object p0) { return null; }
		public virtual dynamic JX(object p0) { return null; }
		public virtual dynamic Jb(object p0) { return null; }
		public virtual dynamic Jc(object p0) { return null; }
		public virtual dynamic Jf(object p0) { return null; }
		public virtual dynamic Ji(object p0) { return null; }
		public virtual dynamic Jm(object p0) { return null; }
		public virtual dynamic Jp(object p0) { return null; }
		public virtual dynamic Jt(object p0) { return null; }
		public virtual dynamic Jv(object p0) { return null; }
		public virtual dynamic K(object p0) { return null; }
		public virtual dynamic K() { return null; }
		public virtual dynamic P() { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic Q(object p0) { return null; }
		public virtual dynamic S() { return null; }
		public virtual dynamic U() { return null; }
		public virtual dynamic UA() { return null; }
		public virtual dynamic UB() { return null; }
		public virtual dynamic UF() { return null; }
		public virtual dynamic UH() { return null; }
		public virtual dynamic UN() { return null; }
		public virtual dynamic UP() { return null; }
		public virtual dynamic UQ() { return null; }
		public virtual dynamic UT() { return null; }
		public virtual dynamic UU() { return null; }
		public virtual dynamic UX() { return null; }
		public virtual dynamic Uc() { return null; }
		public virtual dynamic Ud() { return null; }
		public virtual dynamic Ug() { return null; }
		public virtual dynamic Ui() { return null; }
		public virtual dynamic Uj() { return null; }
		public virtual dynamic Uk() { return null; }
		public virtual dynamic Ul() { return null; }
		public virtual dynamic Ur() { return null; }
		public virtual dynamic Uv() { return null; }
		public virtual dynamic Uw() { return null; }
		public virtual dynamic Uy() { return null; }
		public virtual dynamic Uy(object p0) { return null; }
		public virtual dynamic X() { return null; }
		public virtual dynamic X(object p0) { return null; }
		public virtual dynamic XX() { return null; }
		public virtual dynamic Z() { return null; }
		public virtual dynamic b(object p0) { return null; }
		public virtual dynamic c(object p0) { return null; }
		public virtual dynamic c() { return null; }
		public virtual dynamic gO(object p0) { return null; }
		public virtual dynamic gT(object p0) { return null; }
		public virtual dynamic gs(object p0) { return null; }
		public virtual dynamic gu(object p0) { return null; }
		public virtual dynamic i(object p0) { return null; }
		public virtual dynamic i() { return null; }
		public virtual dynamic j() { return null; }
		public virtual dynamic l(object p0) { return null; }
		public virtual dynamic t(object p0) { return null; }
		public virtual dynamic xe() { return null; }
		public virtual dynamic xm() { return null; }
		public TFI() { }
	}
	internal class TGC {
		public virtual dynamic A(object p0, object p1, object p2) { return null; }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic D(object p0, object p1) { return null; }
		public virtual dynamic G(object p0, object p1) { return null; }
		public virtual dynamic M(object p0, object p1) { return null; }
		public virtual dynamic W(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
	}
	internal class TGE {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic E(object p0, object p1) { return null; }
		public virtual dynamic G(object p0, object p1) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic U(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic i(object p0, object p1) { return null; }
	}
	internal class TGF {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic G(object p0, object p1, object p2) { return null; }
		public virtual dynamic OA(object p0, object p1, object p2) { return null; }
		public virtual dynamic OJ(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, string p1, string p2) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1) { return null; }
		public virtual dynamic f(object p0, object p1) { return null; }
		public virtual dynamic i(object p0, object p1, string p2) { return null; }
		public virtual dynamic i(object p0, object p1) { return null; }
		public virtual dynamic j(object p0, object p1) { return null; }
		public virtual dynamic o(object p0, object p1) { return null; }
	}
	internal class TGG {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, string p1, object p2) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic R(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Z(object p0, object p1) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic f(object p0, object p1) { return null; }
		public virtual dynamic j(object p0, object p1) { return null; }
		public virtual dynamic o(object p0, object p1) { return null; }
		public virtual dynamic uo(object p0, object p1) { return null; }
	}
	internal class TGH {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic G(object p0, object p1, object p2) { return null; }
		public virtual dynamic K(object p0, object p1, string p2) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic Xd(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Y(object p0, object p1) { return null; }
		public virtual dynamic i(object p0, object p1) { return null; }
	}
	internal class TGI {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic D(object p0, object p1) { return null; }
		public virtual dynamic E(object p0, object p1) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic S(object p0, object p1) { return null; }
		public virtual dynamic U(object p0, object p1, object p2) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic n(object p0, object p1) { return null; }
	}
	internal class TGK {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic eI(object p0, object p1) { return null; }
		public virtual dynamic eq(object p0, object p1) { return null; }
		public virtual dynamic ez(object p0, object p1) { return null; }
		public virtual dynamic mJ(object p0, object p1) { return null; }
		public virtual dynamic mr(object p0, object p1) { return null; }
		public virtual dynamic t(object p0, object p1, object p2) { return null; }
	}
	internal class TGS {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, string p1, object p2) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic S(object p0, object p1) { return null; }
		public virtual dynamic S(object p0, object p1, object p2) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic f(object p0, object p1) { return null; }
		public virtual dynamic f(object p0, object p1, object p2) { return null; }
		public virtual dynamic t(object p0, object p1) { return null; }
	}
	internal class TGX {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, string p1, object p2) { return null; }
		public virtual dynamic S(object p0, object p1) { return null; }
		public virtual dynamic W(object p0, object p1) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic c(object p0, object p1) { return null; }
		public virtual dynamic c(object p0, object p1, object p2) { return null; }
		public virtual dynamic f(object p0, object p1, object p2) { return null; }
		public virtual dynamic i(object p0, object p1) { return null; }
		public virtual dynamic j(object p0, object p1) { return null; }
		public virtual dynamic o(object p0, object p1) { return null; }
	}
	internal class TGa {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic G(object p0, object p1) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic Xd(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Y(object p0, object p1) { return null; }
		public virtual dynamic b(object p0, object p1) { return null; }
		public virtual dynamic t(object p0, object p1, object p2) { return null; }
		public virtual dynamic t(object p0, object p1) { return null; }
	}
	internal class TGn {
		public virtual dynamic A(object p0, object p1) { return null; }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, string p1, object p2) { return null; }
		public virtual dynamic U(object p0, object p1) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic f(object p0, object p1, object p2) { return null; }
		public virtual dynamic h(object p0, object p1) { return null; }
		public virtual dynamic i(object p0, object p1) { return null; }
		public virtual dynamic l(object p0, object p1) { return null; }
		public virtual dynamic o(object p0, object p1) { return null; }
		public virtual dynamic o(object p0, object p1, object p2) { return null; }
		public virtual dynamic o(object p0) { return null; }
		public virtual dynamic t(object p0, object p1, object p2) { return null; }
	}
	internal class TGr {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic G(object p0, object p1) { return null; }
		public virtual dynamic Q(object p0, object p1, string p2) { return null; }
		public virtual dynamic R(object p0, object p1, object p2) { return null; }
		public virtual dynamic R(object p0, object p1) { return null; }
		public virtual dynamic Xd(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic j(object p0, object p1) { return null; }
	}
	internal class TGv {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic h(object p0, object p1) { return null; }
		public virtual dynamic l(object p0, object p1, object p2) { return null; }
		public virtual dynamic n(object p0, object p1) { return null; }
		public virtual dynamic v(object p0, object p1) { return null; }
	}
	internal class THS {
		public virtual dynamic WO() { return null; }
		public virtual dynamic Wl() { return null; }
		public virtual dynamic h(object p0) { return null; }
		public virtual dynamic mA(object p0) { return null; }
		public virtual dynamic mS(object p0) { return null; }
		public virtual dynamic mo(bool p0) { return null; }
	}
	internal class THn : TrX {
		public THn(object p0, object p1) { }
		public virtual dynamic A(object p0) { return null; }
		public virtual dynamic E(string p0) { return null; }
		public virtual dynamic Ug(object p0) { return null; }
		public virtual dynamic Uy(object p0) { return null; }
		public dynamic dcl;
		public virtual dynamic kD() { return null; }
		public virtual dynamic kY() { return null; }
		public virtual dynamic kZ() { return null; }
		public virtual dynamic kf() { return null; }
		public virtual dynamic kl() { return null; }
		public virtual dynamic kt() { return null; }
		public virtual dynamic n() { return null; }
		public virtual dynamic xw() { return null; }
		public virtual dynamic xx() { return null; }
		public THn() { }
	}
	internal class TID {
		public static dynamic Ug(string p0) { return null; }
		public static dynamic Uq(object p0) { return null; }
		public static dynamic YI(string p0, object p1) { return null; }
		public static dynamic f() { return null; }
		public static dynamic i(object p0, object p1, int p2, object p3) { return null; }
		public static dynamic i(object p0) { return null; }
		public static dynamic o(object p0, object p1) { return null; }
		public static dynamic t(object p0) { return null; }
	}
	internal class TJC {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic E(object p0, object p1) { return null; }
		public virtual dynamic G(object p0, object p1) { return null; }
		public virtual dynamic R(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic j(object p0, object p1, object p2) { return null; }
		public virtual dynamic n(object p0, object p1) { return null; }
	}
	internal class TJE {
		public virtual dynamic A(object p0, object p1) { return null; }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic G(object p0, object p1) { return null; }
		public virtual dynamic M(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic c(object p0, object p1) { return null; }
		public virtual dynamic j(object p0, object p1, object p2) { return null; }
	}
	internal class TJG {
		public virtual dynamic A(object p0, object p1) { return null; }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic G(object p0, object p1, object p2) { return null; }
		public virtual dynamic M(object p0, object p1) { return null; }
		public virtual dynamic P(object p0, string p1, object p2) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic R(object p0, object p1) { return null; }
		public virtual dynamic U(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic f(object p0, object p1, object p2) { return null; }
	}
	internal class TJH : TrH {
		public TJH(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TJH() { }
	}
	internal class TJI : TrH {
		public TJI(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TJI() { }
	}
	internal class TJK : TrH {
		public TJK(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TJK() { }
	}
	internal class TJS {
		public virtual dynamic A(object p0, object p1) { return null; }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic M(object p0, object p1) { return null; }
		public virtual dynamic OJ(object p0, object p1, object p2) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Y(object p0, object p1) { return null; }
		public virtual dynamic o(object p0, object p1) { return null; }
	}
	internal class TJZ : TrH {
		public TJZ(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TJZ() { }
	}
	internal class TJa {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic W(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Y(object p0, object p1) { return null; }
		public virtual dynamic c(object p0, object p1) { return null; }
		public virtual dynamic l(object p0, object p1, object p2) { return null; }
		public virtual dynamic t(object p0, object p1) { return null; }
	}
	internal class TJl : TrH {
		public TJl(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic lM(int p0) { return null; }
		public TJl() { }
	}
	internal interface TSE {

	}
	internal class TSJ : TrH {
		public TSJ(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic G(object p0) { return null; }
		public virtual dynamic U() { return null; }
		public virtual dynamic WW(object p0) { return null; }
		public virtual dynamic Wp(object p0) { return null; }
		public virtual dynamic Wx(object p0) { return null; }
		public virtual dynamic xp(object p0) { return null; }
		public TSJ() { }
	}
	internal class TSS : TrH {
		public TSS(object p0) { }
		public virtual dynamic A() { return null; }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic D(object p0, object p1) { return null; }
		public virtual dynamic D(object p0, string p1, string p2) { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic h(string p0) { return null; }
		public virtual dynamic i() { return null; }
		public virtual dynamic l(object p0) { return null; }
		public TSS() { }
	}
	internal class TSn : TrH {
		public TSn(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TSn() { }
	}
	internal class TTF : TrH {
		public TTF(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TTF() { }
	}
	internal class TTo : TrH {
		public TTo(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TTo() { }
	}
	internal class TTp : TrH {
		public TTp(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic Q(object p0) { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic i(object p0) { return null; }
		public virtual dynamic o() { return null; }
		public TTp() { }
	}
	internal class TWC {
		public virtual dynamic GetBytes(object p0) { return null; }
		public virtual dynamic P(object p0) { return null; }
		public virtual dynamic t() { return null; }
	}
	internal class TWp {
		public virtual dynamic gJ(object p0) { return null; }
	}
	internal class TXC {
		public TXC(object p0, int p1) { }
		public dynamic B;
		public dynamic F;
		public dynamic H;
		public dynamic N;
		public dynamic P;
		public dynamic Q;
		public dynamic S;
		public dynamic U;
		public dynamic X;
		public dynamic d;
		public dynamic dur;
		public dynamic dus;
		public dynamic f;
		public dynamic h;
		public dynamic j;
		public dynamic m;
		public dynamic o;
		public dynamic r;
		public dynamic x;
		public TXC() { }
	}
	internal class TXD : TrH {
		public dynamic h;
	}
	internal class TXI : TXD {
		public TXI(object p0, object p1) { }
		public virtual dynamic CY(object p0) { return null; }
		public virtual void Fw() { }
		protected internal virtual void Fx() { }
		public virtual dynamic K() { return null; }
		public dynamic dbm;
		public virtual dynamic f(object p0) { return null; }
		protected internal virtual string gN(EKH setting) { return default(string); }
		public virtual dynamic l(object p0) { return null; }
		public virtual dynamic n() { return null; }
		public virtual dynamic o(object p0, object p1) { return null; }
		protected internal virtual void rF(string connectionId, int statusCode, string description) { }
		protected internal virtual void rg(string connectionId, int statusCode, string description) { }
		protected internal virtual void rx(string connectionId, byte[] data, bool eol) { }
		public virtual dynamic tG(int p0) { return null; }
		public virtual dynamic xF(bool p0) { return null; }
		public virtual dynamic xL(int p0) { return null; }
		public TXI() { }
	}
	internal class TXM {
		public virtual dynamic D() { return null; }
		public virtual dynamic K() { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic R() { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic f() { return null; }
	}
	internal class TXv {
		public virtual dynamic HH(object p0, object p1, object p2, object p3, object p4) { return null; }
		public virtual dynamic mC(object p0, object p1) { return null; }
		public virtual dynamic rI(object p0, object p1, object p2) { return null; }
		public virtual dynamic rL(object p0, object p1, object p2) { return null; }
		public virtual dynamic ra(object p0, object p1, object p2) { return null; }
		public virtual dynamic rq(object p0, object p1, object p2) { return null; }
		public virtual dynamic rs(object p0, object p1, object p2) { return null; }
	}
	internal class TYC : TrH {
		public TYC(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic R(object p0) { return null; }
		public virtual dynamic c() { return null; }
		public virtual dynamic j(object p0) { return null; }
		public virtual dynamic nB(object p0) { return null; }
		public virtual dynamic nf(object p0) { return null; }
		public virtual dynamic o(object p0) { return null; }
		public virtual dynamic rW() { return null; }
		public TYC() { }
	}
	internal class TYD : TrH {
		public TYD(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic i(object p0) { return null; }
		public TYD() { }
	}
	internal class TYX : TrH {
		public TYX(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TYX() { }
	}
	internal class TYo : TrH {
		public TYo(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TYo() { }
	}
	internal class TYv : TrH {
		public TYv(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TYv() { }
	}
	internal class Ta {
		public virtual dynamic E(bool p0) { return null; }
		public virtual dynamic n(object p0, object p1) { return null; }
	}
	internal class TaD {

	}
	internal class TaM : TrH {
		public TaM(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public TaM() { }
	}
	internal class Tan : TrH {
		public Tan(object p0) { }
		public virtual dynamic A(object p0) { return null; }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public virtual dynamic K(object p0) { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic xG(object p0) { return null; }
		public Tan() { }
	}
	internal class TbJ {
		public static dynamic n(object p0, object p1) { return null; }
	}
	internal class Tbp : System.Exception {
		public Tbp() { }
	}
	internal class TlJ : TrZ {
		public TlJ(object p0, object p1) { }
		public virtual dynamic A() { return null; }
		public virtual dynamic Dispose() { return null; }
		public virtual dynamic E(object p0) { return null; }
		public virtual dynamic G(object p0) { return null; }
		public virtual dynamic K(object p0) { return null; }
		public virtual dynamic K() { return null; }
		public virtual dynamic P(object p0) { return null; }
		public virtual dynamic Q(object p0) { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic Uy(object p0) { return null; }
		public virtual dynamic X(object p0) { return null; }
		public virtual dynamic XX() { return null; }
		public virtual dynamic Y() { return null; }
		public virtual dynamic Z() { return null; }
		public virtual dynamic b() { return null; }
		public virtual dynamic f() { return null; }
		public virtual dynamic gO(object p0) { return null; }
		public virtual dynamic gT(object p0) { return null; }
		public virtual dynamic gs(object p0) { return null; }
		public virtual dynamic gu(object p0) { return null; }
		public virtual dynamic h() { return null; }
		public virtual dynamic i(object p0) { return null; }
		public virtual dynamic i() { return null; }
		public virtual dynamic j() { return null; }
		public virtual dynamic l() { return null; }
		public virtual dynamic n(object p0) { return null; }
		public virtual dynamic o(object p0) { return null; }
		public virtual dynamic xe() { return null; }
		public virtual dynamic xm() { return null; }
		public TlJ() { }
	}
	internal class TpG : TrZ {
		public TpG(object p0, object p1) { }
		public virtual dynamic Dispose() { return null; }
		public virtual dynamic E(object p0) { return null; }
		public virtual dynamic G() { return null; }
		public virtual dynamic G(object p0) { return null; }
		public virtual dynamic K() { return null; }
		public virtual dynamic P(object p0) { return null; }
		public virtual dynamic Q(object p0) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic R(object p0) { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic Uy(object p0) { return null; }
		public virtual dynamic VG() { return null; }
		public virtual dynamic Vf() { return null; }
		public virtual dynamic Vo() { return null; }
		public virtual dynamic Vt() { return null; }
		public virtual dynamic X(object p0) { return null; }
		public virtual dynamic XX() { return null; }
		public virtual dynamic Y(object p0) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Z() { return null; }
		public virtual dynamic b(object p0) { return null; }
		public virtual dynamic c() { return null; }
		public virtual dynamic f() { return null; }
		public virtual dynamic gO(object p0) { return null; }
		public virtual dynamic gT(object p0) { return null; }
		public virtual dynamic gs(object p0) { return null; }
		public virtual dynamic h() { return null; }
		public virtual dynamic h(object p0) { return null; }
		public virtual dynamic i(object p0) { return null; }
		public virtual dynamic i() { return null; }
		public virtual dynamic l() { return null; }
		public virtual dynamic n(object p0) { return null; }
		public virtual dynamic o() { return null; }
		public virtual dynamic t() { return null; }
		public virtual dynamic v(object p0) { return null; }
		public virtual dynamic xe() { return null; }
		public virtual dynamic xm() { return null; }
		public TpG() { }
	}
	internal class TpJ : TrZ {
		public TpJ(object p0, object p1) { }
		public virtual dynamic A() { return null; }
		public virtual dynamic A(object p0) { return null; }
		public virtual dynamic D() { return null; }
		public virtual dynamic D(object p0) { return null; }
		public virtual dynamic Dispose() { return null; }
		public virtual dynamic E() { return null; }
		public virtual dynamic E(object p0) { return null; }
		public virtual dynamic K(object p0) { return null; }
		public virtual dynamic K() { return null; }
		public virtual dynamic M() { return null; }
		public virtual dynamic P() { return null; }
		public virtual dynamic Q() { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic QA(object p0) { return null; }
		public virtual dynamic QF(object p0) { return null; }
		public virtual dynamic QQ(object p0) { return null; }
		public virtual dynamic QR(object p0) { return null; }
		public virtual dynamic QU(object p0) { return null; }
		public virtual dynamic Qn(object p0) { return null; }
		public virtual dynamic Qv(object p0) { return null; }
		public virtual dynamic R() { return null; }
		public virtual dynamic S() { return null; }
		public virtual dynamic S(object p0) { return null; }
		public virtual dynamic TA() { return null; }
		public virtual dynamic TC() { return null; }
		public virtual dynamic TT() { return null; }
		public virtual dynamic TY() { return null; }
		public virtual dynamic Tk() { return null; }
		public virtual dynamic To() { return null; }
		public virtual dynamic U(object p0) { return null; }
		public virtual dynamic U() { return null; }
		public virtual dynamic Uy(object p0) { return null; }
		public virtual dynamic W() { return null; }
		public virtual dynamic X(object p0) { return null; }
		public virtual dynamic XX() { return null; }
		public virtual dynamic Y() { return null; }
		public virtual dynamic Z() { return null; }
		public virtual dynamic c(object p0) { return null; }
		public virtual dynamic gO(object p0) { return null; }
		public virtual dynamic gT(object p0) { return null; }
		public virtual dynamic gs(object p0) { return null; }
		public virtual dynamic gu(object p0) { return null; }
		public virtual dynamic h(object p0) { return null; }
		public virtual dynamic i(object p0) { return null; }
		public virtual dynamic j() { return null; }
		public virtual dynamic l() { return null; }
		public virtual dynamic l(object p0) { return null; }
		public virtual dynamic o() { return null; }
		public virtual dynamic t(object p0) { return null; }
		public virtual dynamic v(object p0) { return null; }
		public virtual dynamic v() { return null; }
		public virtual dynamic xe() { return null; }
		public virtual dynamic xm() { return null; }
		public virtual dynamic xw() { return null; }
		public TpJ() { }
	}
	internal class Tqb : TrH {
		public Tqb(object p0) { }
		public virtual dynamic CB(string p0) { return null; }
		public virtual string CN() { return null; }
		public virtual string Ce() { return null; }
		public Tqb() { }
	}
	internal class Tqp {

	}
	internal class TrX : TrH {
		public virtual dynamic D() { return null; }
		public virtual dynamic U() { return null; }
		public static dynamic W(object p0) { return null; }
	}
	internal class TrZ : TrH {
		public virtual dynamic K() { return null; }
		public virtual dynamic Z() { return null; }
		public virtual dynamic i(object p0) { return null; }
	}
	internal class Tvn {
		public virtual dynamic U(object p0) { return null; }
		public void n(ref byte[] bytes) { new global::System.Random().NextBytes(bytes); }
	}
	internal class WH {
		public virtual dynamic pB() { return null; }
		public virtual dynamic pe() { return null; }
		public virtual dynamic rx(object p0) { return null; }
	}
	internal class WZ {
		public virtual dynamic E(object p0) { return null; }
		public virtual dynamic v(string p0, object p1) { return null; }
	}
	internal class Wb {
		public Wb(object p0, object p1, object p2, object p3, object p4) { }
		public dynamic U;
		public dynamic r;
		public Wb() { }
	}
	internal class YK : System.Exception {
		public YK(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public YK() { }
	}
	internal class aZC {
		public static dynamic E(object p0) { return null; }
		public static dynamic XB(object p0, object p1) { return null; }
		public static dynamic cpp;
		public static dynamic l(object p0, object p1, object p2) { return null; }
	}
	internal class aZE {

	}
	internal class aZF {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1) { return null; }
		public virtual dynamic j(object p0, object p1) { return null; }
		public virtual dynamic l(object p0, object p1, object p2) { return null; }
		public virtual dynamic n(object p0, object p1) { return null; }
		public virtual dynamic t(object p0, object p1) { return null; }
	}
	internal class aZH {
		protected internal virtual int Cm() { return default(int); }
		public static dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic E(object p0, object p1) { return null; }
		public static dynamic K(object p0, object p1) { return null; }
		public virtual dynamic S(object p0, object p1) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Y(object p0, object p1) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic l(object p0, object p1) { return null; }
		public virtual dynamic v(object p0, object p1) { return null; }
	}
	internal interface aZS {

	}
	internal interface aZT {

	}
	internal class aZU {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic K(object p0, object p1) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic U(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic i(object p0, object p1) { return null; }
	}
	internal class aZW {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic K(object p0, object p1, string p2) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic Xd(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic t(object p0, object p1, string p2) { return null; }
		public virtual dynamic v(object p0, object p1, object p2) { return null; }
	}
	internal class aZX {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic E(object p0, object p1) { return null; }
		public virtual dynamic G(object p0, object p1) { return null; }
		public virtual dynamic K(object p0, object p1) { return null; }
		public virtual dynamic P(object p0, string p1, object p2) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic R(object p0, object p1, object p2) { return null; }
		public virtual dynamic U(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic f(object p0, object p1, object p2) { return null; }
		public virtual dynamic i(object p0, object p1) { return null; }
	}
	internal class aZn {
		public virtual dynamic A(object p0, object p1) { return null; }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic M(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1, object p2) { return null; }
		public virtual dynamic Y(object p0) { return null; }
		public virtual dynamic Y(object p0, object p1, object p2) { return null; }
		public virtual dynamic c(object p0) { return null; }
		public virtual dynamic f(object p0) { return null; }
		public virtual dynamic o(object p0, object p1, bool p2, string p3) { return null; }
	}
	internal class aZq {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic D(object p0, object p1) { return null; }
		public virtual dynamic OO(object p0, object p1, object p2) { return null; }
		public virtual dynamic P(object p0, object p1) { return null; }
		public virtual dynamic U(object p0, object p1) { return null; }
		public virtual dynamic Xd(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic Y(object p0, object p1) { return null; }
	}
	internal class aZr {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { return null; }
		public virtual dynamic Q(object p0, object p1) { return null; }
		public virtual dynamic X(object p0, object p1) { return null; }
		public virtual dynamic XJ(object p0, object p1) { return null; }
		public virtual dynamic Xd(object p0, object p1) { return null; }
		public virtual dynamic Y(object p0, string p1, object p2) { return null; }
		public virtual dynamic b(object p0, object p1, object p2) { return null; }
		public virtual dynamic c(object p0, object p1) { return null; }
		public virtual dynamic f(object p0, object p1) { return null; }
		public virtual dynamic n(object p0, object p1) { return null; }
		public virtual dynamic v(object p0, object p1) { return null; }
	}
}
namespace EvdeFen.Data { }
namespace EvdeFen.SDK { }
namespace EvdeFen.Add.Support { }
namespace bao220o.rD { }
namespace EvdeFen.Drivers.Qb.QBFC8Lib { }
namespace ns0 { }
namespace ED { }
namespace bao220o {
	internal static class ExceptionText {
		// The message of an error made from its callers' arguments: the last text given, else the wrapped error's.
		public static string Of(params object[] args) {
			string text = null;
			foreach(object a in args) {
				if(a is string) text = (string)a;
				else if(a is Exception && text == null) text = ((Exception)a).Message;
			}
			return text;
		}
	}
}
