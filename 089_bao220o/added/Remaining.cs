// The rest of the types the part's files name and no part holds, each with the members its callers use, written from
// those calls (parameters and results are untyped where the callers do not show their types). None of them is on a
// path that runs here: the request components and their cores (TSS, TYC, ..., TlJ, TpG, TpJ, TFI), the Remote
// Connector server's base (TXI) and connector (THn), the list component core and the requests and delete commands of
// the Reckon actions (EvdeFen.Reckon, EvdeFen.Interop.Reckon) derive from TrH (added/Components.cs), which refuses to be
// built without a runtime licence; the operations over them (Operation_*, T*, the actions) stop there. A method here
// refuses (ComponentLibrary.Missing()) and sets nothing; an error type carries its message.
using System;
using EvdeFen.Sql;
namespace EvdeFen.Reckon {
	internal class AbstractConfig {
		public virtual dynamic EndRow() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetInput(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetOutput(string p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class AbstractConnectorException : System.Exception {
		public AbstractConnectorException(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public AbstractConnectorException() { }
	}
	internal class CommandConfigurator {
		public static dynamic Configure(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class CoreException : System.Exception {
		public CoreException() { }
	}
	internal interface IComponent {

	}
	internal class IConfigCore : global::bao220o.TrH {
		public virtual dynamic Config(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Config(object p0, string p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Config(object p0, string p1, string p2, string p3, string p4, string p5) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Config(object p0, string p1, string p2, string p3, string p4) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class IQBRequestCore : IConfigCore {
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetQBRequestMode(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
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
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public ItemReceiptDeleteCommand() { }
	}
	internal class ItemReceiptReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class JournalEntryDeleteCommand : global::bao220o.TrH {
		public JournalEntryDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public JournalEntryDeleteCommand() { }
	}
	internal class JournalEntryReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ListComponentCore : IQBRequestCore {
		public ListComponentCore(object p0, object p1) { }
		public virtual dynamic Add() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Delete() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Dispose() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Get(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetEditSequence() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetFullName() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetItems() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetListId() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetMemo() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetName() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetOther() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBConnectionString() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetRefId() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetStatus() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetTimeCreated() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetTimeModified() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetCustomField(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetEditSequence(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetFullName(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetMemo(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetName(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetOther(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetQBConnectionString(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetQBRequestAggregate(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetQBRequestId(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetQBResponseAggregate(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetQBXMLVersion(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetRefId(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Update() { throw global::bao220o.ComponentLibrary.Missing(); }
		public ListComponentCore() { }
	}
	internal class ListComponentItem {
		public virtual dynamic GetAccountName() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetAmount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetBillableStatus() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetClassName() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetCustomerName() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetDescription() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetLineId() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetName() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetOther() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQuantity() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetRate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetServiceDate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetTaxCode() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetUnitOfMeasure() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetAccountName(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetAmount(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetBillableStatus(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetClassName(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetCustomerName(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetDescription(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetLineId(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetName(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetOther(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetQuantity(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetRate(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetServiceDate(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetTaxCode(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetUnitOfMeasure(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class PriceLevelDeleteCommand : global::bao220o.TrH {
		public PriceLevelDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public PriceLevelDeleteCommand() { }
	}
	internal class PriceLevelReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class PurchaseOrderDeleteCommand : global::bao220o.TrH {
		public PurchaseOrderDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public PurchaseOrderDeleteCommand() { }
	}
	internal class PurchaseOrderReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ReceivePaymentDeleteCommand : global::bao220o.TrH {
		public ReceivePaymentDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public ReceivePaymentDeleteCommand() { }
	}
	internal class ReceivePaymentReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ReckonComponentBase {

	}
	internal class ReckonComponentException : System.Exception {
		public ReckonComponentException(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public ReckonComponentException() { }
	}
	internal class SalesOrderDeleteCommand : global::bao220o.TrH {
		public SalesOrderDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public SalesOrderDeleteCommand() { }
	}
	internal class SalesOrderReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class SalesReceiptDeleteCommand : global::bao220o.TrH {
		public SalesReceiptDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public SalesReceiptDeleteCommand() { }
	}
	internal class SalesReceiptReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class StatementChargeDeleteCommand : global::bao220o.TrH {
		public StatementChargeDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public StatementChargeDeleteCommand() { }
	}
	internal class StatementChargeReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TimeTrackingDeleteCommand : global::bao220o.TrH {
		public TimeTrackingDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TimeTrackingDeleteCommand() { }
	}
	internal class TimeTrackingReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class VendorCreditDeleteCommand : global::bao220o.TrH {
		public VendorCreditDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public VendorCreditDeleteCommand() { }
	}
	internal class VendorCreditReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class VendorDeleteCommand : global::bao220o.TrH {
		public VendorDeleteCommand(object p0) { }
		public virtual dynamic GetQBRequestAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetQBResponseAggregate() { throw global::bao220o.ComponentLibrary.Missing(); }
		public VendorDeleteCommand() { }
	}
	internal class VendorReflection {
		public virtual dynamic DeleteRecord(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogRequest(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogTrace(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QueryById(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
}
namespace EvdeFen.Interop.Reckon {
	internal class ChannelConnection : global::bao220o.TrH {
		public ChannelConnection(object p0) { }
		public virtual dynamic Dispose() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetOpenCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic GetServerProperty(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetEncryptedConnectionString(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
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
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FetchByName(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ItemReceiptCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ItemReceiptRequest : global::bao220o.TrH {
		public ItemReceiptRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetIncludeLineItems(bool p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public ItemReceiptRequest() { }
	}
	internal class ItemRequest : global::bao220o.TrH {
		public ItemRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public ItemRequest() { }
	}
	internal class JournalEntryCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class JournalEntryRequest : global::bao220o.TrH {
		public JournalEntryRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public JournalEntryRequest() { }
	}
	internal class PriceLevelCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FetchByName(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class PriceLevelRequest : global::bao220o.TrH {
		public PriceLevelRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public PriceLevelRequest() { }
	}
	internal class ProviderException : System.Exception {
		public ProviderException(object p0) : base(global::bao220o.ExceptionText.Of(p0)) { }
		public ProviderException() { }
	}
	internal class PurchaseOrderCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class PurchaseOrderRequest : global::bao220o.TrH {
		public PurchaseOrderRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetIncludeLineItems(bool p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public PurchaseOrderRequest() { }
	}
	internal class ReceivePaymentCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ReceivePaymentRequest : global::bao220o.TrH {
		public ReceivePaymentRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public ReceivePaymentRequest() { }
	}
	internal class Request {
		public virtual dynamic Get(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Save() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class SalesOrderCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class SalesOrderRequest : global::bao220o.TrH {
		public SalesOrderRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetIncludeLineItems(bool p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public SalesOrderRequest() { }
	}
	internal class SalesReceiptCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class SalesReceiptRequest : global::bao220o.TrH {
		public SalesReceiptRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public SalesReceiptRequest() { }
	}
	internal class StatementChargeCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class StatementChargeRequest : global::bao220o.TrH {
		public StatementChargeRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public StatementChargeRequest() { }
	}
	internal class TimeTrackingCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TimeTrackingRequest : global::bao220o.TrH {
		public TimeTrackingRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public TimeTrackingRequest() { }
	}
	internal class VendorCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FetchByName(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class VendorCreditCommand {
		public virtual dynamic Fetch(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic FinalizeOperation(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic LogResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResults(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WriteResultsEnd(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class VendorCreditRequest : global::bao220o.TrH {
		public VendorCreditRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic SetIncludeLineItems(bool p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public VendorCreditRequest() { }
	}
	internal class VendorRequest : global::bao220o.TrH {
		public VendorRequest(object p0) { }
		public virtual dynamic GetResultCount() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Set(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public VendorRequest() { }
	}
}
namespace bao220o {
	internal class EFF {
		public virtual dynamic A(object p0, int p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(int p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(int p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EFI {
		public virtual dynamic Ig(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ix(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic dH(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic dk(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic kw(object p0, object p1, object p2, object p3, object p4) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EFp {

	}
	internal class EFv {
		public virtual dynamic IF(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Is(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic dp(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic dr(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic kV(object p0, object p1, object p2, object p3, object p4) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EIZ {

	}
	internal class EIo {
		public EIo(object p0, object p1, int p2) { }
		public virtual dynamic E() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic M(int p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic OY(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic OZ(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ul() { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual String gN(EKH EnumObj) { return default(String); }
		public EIo() { }
	}
	internal class EJY {
		public static dynamic Y() { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EKZ {
		public static dynamic Y(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EKp {
		public static dynamic K(object p0, object p1, object p2, object p3, bool p4) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic K(object p0, object p1, object p2, object p3) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic Q(object p0, object p1, object p2, object p3) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic S(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic Yt(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic h(object p0, int p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic iG(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic iR(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic iU(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic ie(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic im(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic n(object p0, int p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic rA(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic t(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EMC {
		public virtual dynamic h() { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EMW {
		public virtual dynamic FQ(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l() { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ESn {
		public static dynamic f(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic v(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ETK {
		public virtual dynamic ln() { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ETl {
		public virtual void kB(long value, byte[] buffer, int offset , int count) { }
		public virtual long pr(byte[] buffer, int offset , int count) { return default(long); }
	}
	internal class EUG {
		public virtual dynamic wF(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic wx(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EYb {
		public EYb(object p0, object p1) { }
		public virtual dynamic Y(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public dynamic ejq;
		public virtual dynamic j(object p0, int p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t() { throw global::bao220o.ComponentLibrary.Missing(); }
		public EYb() { }
	}
	internal class EaK {
		public static dynamic v(object p0, string p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class Ear {
		public virtual dynamic Fx(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic sV() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic sd() { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EoD {
		public EoD(object p0) { }
		public virtual dynamic A() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D() { throw global::bao220o.ComponentLibrary.Missing(); }
		public EoD() { }
	}
	internal class EoT {
		public virtual dynamic A() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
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
		public virtual dynamic Hm(object p0, object p1, object p2, object p3, object p4) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic ug(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic ux(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic wI(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic wq(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class Erp {
		public virtual dynamic HF(object p0, object p1, object p2, object p3, object p4) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic VF(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Vx(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic ae(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic am(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal interface G {

	}
	internal class JGq {
		public static dynamic N(object p0, object p1, object p2, string p3, bool p4, bool p5) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TCD : TrH {
		public TCD(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ya(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic mf() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TCD() { }
	}
	internal class TCv : TrH {
		public TCv(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Iv() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic rf(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public TCv() { }
	}
	internal class TDJ {

	}
	internal class TDS : TrH {
		public TDS(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TDS() { }
	}
	internal class TFI : TrX {
		public TFI(object p0, object p1) { }
		public virtual dynamic A() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic A(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Dispose() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JA(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JE(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JJ(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JK(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JO(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JR(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JS(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JW(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic JX(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Jb(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Jc(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Jf(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ji(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Jm(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Jp(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Jt(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Jv(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UA() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UB() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UF() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UH() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UP() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UQ() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UT() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UU() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic UX() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uc() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ud() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ug() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ui() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uj() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uk() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ul() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ur() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uv() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uw() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uy() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uy(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XX() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Z() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gO(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gT(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gs(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gu(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xe() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xm() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TFI() { }
	}
	internal class InventoryAdjustmentOperationBase {
		public virtual dynamic A(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic M(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic W(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EmployeeOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class PurchaseOrderOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic OA(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic OJ(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, string p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class CustomerOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Z(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic uo(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ReceivePaymentOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0, object p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Xd(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ItemOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class JournalEntryOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic eI(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic eq(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic ez(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic mJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic mr(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class EstimateOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class SalesOrderOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic W(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class DepositOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Xd(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class InvoiceOperationBase {
		public virtual dynamic A(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class PriceLevelOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Xd(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ItemReceiptOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class THS {
		public virtual dynamic WO() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Wl() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic mA(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic mS(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic mo(bool p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class THn : TrX {
		public THn(object p0, object p1) { }
		public virtual dynamic A(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Ug(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uy(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public dynamic dcl;
		public virtual dynamic kD() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic kY() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic kZ() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic kf() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic kl() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic kt() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xw() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xx() { throw global::bao220o.ComponentLibrary.Missing(); }
		public THn() { }
	}
	internal class TID {
		public static dynamic Ug(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic Uq(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic YI(string p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic f() { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic i(object p0, object p1, int p2, object p3) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic o(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic t(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class VendorCreditOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TimeTrackingOperationBase {
		public virtual dynamic A(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic M(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class SalesReceiptOperationBase {
		public virtual dynamic A(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic M(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TJH : TrH {
		public TJH(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TJH() { }
	}
	internal class TJI : TrH {
		public TJI(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TJI() { }
	}
	internal class TJK : TrH {
		public TJK(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TJK() { }
	}
	internal class VendorOperationBase {
		public virtual dynamic A(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic M(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic OJ(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TJZ : TrH {
		public TJZ(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TJZ() { }
	}
	internal class ChargeOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic W(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TJl : TrH {
		public TJl(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic lM(int p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public TJl() { }
	}
	internal interface TSE {

	}
	internal class TSJ : TrH {
		public TSJ(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic WW(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Wp(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Wx(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xp(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public TSJ() { }
	}
	internal class TSS : TrH {
		public TSS(object p0) { }
		public virtual dynamic A() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D(object p0, string p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public TSS() { }
	}
	internal class TSn : TrH {
		public TSn(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TSn() { }
	}
	internal class TTF : TrH {
		public TTF(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TTF() { }
	}
	internal class TTo : TrH {
		public TTo(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TTo() { }
	}
	internal class TTp : TrH {
		public TTp(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TTp() { }
	}
	internal class TWC {
		public virtual dynamic GetBytes(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t() { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TWp {
		public virtual dynamic gJ(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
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
		public virtual dynamic CY(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual void Fw() { }
		protected internal virtual void Fx() { }
		public virtual dynamic K() { throw global::bao220o.ComponentLibrary.Missing(); }
		public dynamic dbm;
		public virtual dynamic f(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual string gN(EKH setting) { return default(string); }
		public virtual dynamic l(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual void rF(string connectionId, int statusCode, string description) { }
		protected internal virtual void rg(string connectionId, int statusCode, string description) { }
		protected internal virtual void rx(string connectionId, byte[] data, bool eol) { }
		public virtual dynamic tG(int p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xF(bool p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xL(int p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public TXI() { }
	}
	internal class TXM {
		public virtual dynamic D() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f() { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TXv {
		public virtual dynamic HH(object p0, object p1, object p2, object p3, object p4) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic mC(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic rI(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic rL(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic ra(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic rq(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic rs(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TYC : TrH {
		public TYC(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic nB(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic nf(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic rW() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TYC() { }
	}
	internal class TYD : TrH {
		public TYD(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public TYD() { }
	}
	internal class TYX : TrH {
		public TYX(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TYX() { }
	}
	internal class TYo : TrH {
		public TYo(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TYo() { }
	}
	internal class TYv : TrH {
		public TYv(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TYv() { }
	}
	internal class Ta {
		public virtual dynamic E(bool p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TaD {

	}
	internal class TaM : TrH {
		public TaM(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TaM() { }
	}
	internal class Tan : TrH {
		public Tan(object p0) { }
		public virtual dynamic A(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xG(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public Tan() { }
	}
	internal class TbJ {
		public static dynamic n(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class Tbp : System.Exception {
		public Tbp() { }
	}
	internal class TlJ : TrZ {
		public TlJ(object p0, object p1) { }
		public virtual dynamic A() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Dispose() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uy(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XX() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Z() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gO(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gT(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gs(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gu(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xe() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xm() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TlJ() { }
	}
	internal class TpG : TrZ {
		public TpG(object p0, object p1) { }
		public virtual dynamic Dispose() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uy(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic VG() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Vf() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Vo() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Vt() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XX() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Z() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gO(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gT(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gs(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xe() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xm() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TpG() { }
	}
	internal class TpJ : TrZ {
		public TpJ(object p0, object p1) { }
		public virtual dynamic A() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic A(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Dispose() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic M() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QA(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QF(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QQ(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QR(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic QU(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Qn(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Qv(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic TA() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic TC() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic TT() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic TY() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Tk() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic To() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Uy(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic W() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XX() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Z() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gO(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gT(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gs(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic gu(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic h(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xe() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xm() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic xw() { throw global::bao220o.ComponentLibrary.Missing(); }
		public TpJ() { }
	}
	internal class Tqb : TrH {
		public Tqb(object p0) { }
		public virtual dynamic CB(string p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string CN() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual string Ce() { throw global::bao220o.ComponentLibrary.Missing(); }
		public Tqb() { }
	}
	internal class Tqp {

	}
	internal class TrX : TrH {
		public virtual dynamic D() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U() { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic W(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class TrZ : TrH {
		public virtual dynamic K() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Z() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class Tvn {
		public virtual dynamic U(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public void n(ref byte[] bytes) { new global::System.Random().NextBytes(bytes); }
	}
	internal class WH {
		public virtual dynamic pB() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic pe() { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic rx(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class WZ {
		public virtual dynamic E(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(string p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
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
		public static dynamic E(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic XB(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic cpp;
		public static dynamic l(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class aZE {

	}
	internal class CreditCardChargeOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic j(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class CreditCardCreditOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public static dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public static dynamic K(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic S(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic l(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal interface aZS {

	}
	internal interface aZT {

	}
	internal class BillOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class BillPaymentOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0, object p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Xd(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic t(object p0, object p1, string p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class CreditMemoOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic E(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic G(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic K(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic R(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic i(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class ObjectOperationBase {
		public virtual dynamic A(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic M(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic o(object p0, object p1, bool p2, string p3) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class AccountOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic D(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic OO(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic P(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic U(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Xd(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
	}
	internal class CheckOperationBase {
		protected internal virtual int Cm() { return default(int); }
		public virtual dynamic D(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Q(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic X(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic XJ(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Xd(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic Y(object p0, string p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic b(object p0, object p1, object p2) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic c(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic f(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic n(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
		public virtual dynamic v(object p0, object p1) { throw global::bao220o.ComponentLibrary.Missing(); }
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
namespace bao220o {
	/// <summary>The refusal of the Reckon component library's members, which is not here.</summary>
	internal static class ComponentLibrary {
		public static System.Exception Missing() {
			return new System.NotSupportedException("The Reckon component library that this operation needs is not part of this build.");
		}
	}
}
