/*
 * Holds the setup and lookup tables that the operation classes deriving from it share. initialize
 * reads the connection, parsed query and table name from the operation context. It fills myProps
 * with result paths, authentication and paging settings, builds the schema URL, and through
 * getStatementType creates the RequestBuilder that derived operations read. The other methods turn
 * REST endpoint names into table names: getTableName strips suffixes and consults
 * getManagementSTablenames, and returns the marker "shouldSkipTable" for endpoints that
 * shouldSkipTable then filters out. getManagementIdColumns and getNoPaginationTables are fixed
 * lookups keyed by table name.
 */
using System;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Transactions;
using System.Security;
using System.Windows.Forms;
using EvdeFen.Sql;   

namespace bz220n
{
	internal class XBase
	{
		/// <summary>
		/// Passed with errorresultattrs to pq.yc in initialize, so every derived operation
		/// registers the same two path lists.
		/// </summary>
		private static string[] successresultattrs = {"/json/message"};

		private static string[] errorresultattrs = {"/json/messages/error"};

		protected internal SwaggerReader tokenwstore = new SwaggerReader();

		/// <summary>
		/// The default of 100 is overwritten in initialize by the PageSize property, which again
		/// falls back to 100.
		/// </summary>
		protected internal int pagesize = 100;

		/// <summary>
		/// Static, so it holds the url read by the most recent initialize call on any instance;
		/// schemaurl is built from it straight after it is set.
		/// </summary>
		protected internal static string url = "";

		protected internal Xqp<string[]> urls = new Xqp<string[]>();

		/// <summary>
		/// Created from dataView.MF() only when still null, so an instance assigned beforehand is
		/// kept and extended rather than replaced.
		/// </summary>
		protected internal NamedValues myProps = null;

		protected internal string schemaurl;

		protected internal OperationContext view = null;

		protected internal SqlParser stmt = null;

		protected internal string tableName = "";

		protected internal StatementType statementType;

		protected internal IDataConnection dataConn = null;

		/// <summary>
		/// Set only for DELETE, SELECT, INSERT and UPDATE statements; it stays null when stmt is
		/// null or a stored procedure, so derived lz methods that call it need a parsed DML
		/// statement.
		/// </summary>
		protected internal RequestBuilder nativeCachedTable = null;

		protected internal TableInfo sqlTableInfo;

		protected internal string build = "";

		protected internal string conn_key = "";

		protected internal TableColumns tableInfo;

		/// <summary>
		/// The order matters: myProps must exist before pq.yc and pq.ys write into it, and
		/// determineAuthentication must run before "_session" is read, because it is what stores
		/// the token on the connection.
		/// </summary>
		protected internal void initialize(OperationContext dataView)
		{
			view = dataView;
			dataConn = (IDataConnection) dataView.MM("connection");
			stmt = (SqlParser)view.MM("query");
			// This value is overwritten by getStatementType with the statement's own table name
			// whenever the query is a supported DML statement.
			tableName = view.MC("tablename");

			if (myProps == null)
				myProps = dataView.MF();

			pq.yc(myProps, successresultattrs, errorresultattrs);
			pq.ys(dataView.MH(), myProps, false);
			myProps.Ag("authscheme", "BASIC");

			XUtils.determineAuthentication(dataView, myProps);
			getStatementType();

			build = pq.Nu(myProps.Mk("storecode"), "default");
			pagesize = pq.Ng(myProps.Mk("PageSize"), 100);
			// Copies the session token that determineAuthentication saved on the connection,
			// either the configured access token or one fetched from the token endpoint.
			myProps.Ag("token", dataConn.GetConnectionProperty("_session"));
			url = myProps.Mk("url");
			schemaurl = "/rest/{0}/schema?services={1}";
			schemaurl = url + pq.dJ(schemaurl, new string[] { build, "all" });
		}

		/// <summary>
		/// Does nothing when there is no parsed query or it is a stored procedure. Any other
		/// statement type outside the four DML kinds throws "Invalid Statement" with the type's
		/// name.
		/// </summary>
		private void getStatementType()
		{
			if (!(stmt == null || stmt.IsStoredProcedure()))
			{
				this.statementType = stmt.GetStatementType();
				if (statementType == StatementType.DELETE || statementType == StatementType.SELECT || statementType == StatementType.INSERT
					|| statementType == StatementType.UPDATE)
				{
					this.tableName = stmt.GetStatement().GetTableName();
					eN.q(view, this.tableName, true);
					tableInfo = eN.B(view, this.tableName);
					nativeCachedTable = new RequestBuilder(stmt.GetStatement(), tableInfo);
				}
				else
				{
                    throw ProviderErrors.i("Invalid Statement", "{0} statement is not supported.",
                                    new object[] { eN.qq(this.statementType) });
				}
			}
		}

		/// <summary>
		/// Splits tablename on "_", keeps the first piece as it is and passes every later piece
		/// through pq.Lx before joining them. For "a_b_c" the result is "a" followed by the pq.Lx
		/// forms of "b" and "c". When the split returns null, an empty string is returned.
		/// </summary>
		protected internal string getSingularTableName(string tablename)
        {
			XGB word = new XGB();
			var array_string = pq.dg(tablename, "_");

			if (array_string != null)
			{
				for (int tableindex = 0; tableindex < array_string.Length; tableindex++)
				{
					if (tableindex == 0)
					{
						word = word.Hg(array_string[tableindex]);
					}
					else
					{
						word = word.Hg(pq.Lx(array_string[tableindex]));
					}
				}
			}
			var singular_tablename = word.ToString();
			return singular_tablename;
		}

		/// <summary>
		/// Built anew on every call, and getTableName calls it twice for a single lookup. Keys are
		/// endpoint names after "V1" removal and pq.Lx; two keys map to ProductCategories.
		/// </summary>
		protected internal aZm<string, string> getManagementSTablenames()
		{
			aZm<string, string> rMap = new aZm<string, string>();
			rMap.q("CatalogCategoryRepository", "ProductCategories");
			rMap.q("CustomerCustomer","Customers");
			rMap.q("SalesOrderComments","OrderComments");
			rMap.q("SalesOrder","Orders");
			rMap.q("SalesOrderItem","OrderItems");
			rMap.q("SalesOrderStatuses","OrderStatuses");
			rMap.q("CatalogInventoryStockRegistry","Inventory");
			rMap.q("CatalogProductAttributeMediaGalleryManagement","ProductMedia");
			rMap.q("CatalogCategory","ProductCategories");
			rMap.q("CatalogProduct","Products");
			rMap.q("CheckoutPaymentInformationPayment-information","PaymentInformation");
			rMap.q("CheckoutGuestPaymentInformationPayment-information","GuestPaymentInformation");
			rMap.q("CatalogProductAttributeAttributes","ProductAttributes");
			rMap.q("CatalogProductAttributeGroup","ProductAttributeGroup");
			rMap.q("CatalogProductAttributeOptionOptions","ProductAttributeOptions");
			rMap.q("CatalogProductCustomOption","ProductCustomOption");
			rMap.q("QuoteBillingAddressBilling-address","BillingAddresses");
			rMap.q("QuoteGuestBillingAddressBilling-address","GuestBillingAddresses");
			rMap.q("QuoteGuestPaymentMethodPayment-methods","GuestPaymentMethods");
			rMap.q("QuotePaymentMethodPayment-methods","PaymentMethods");
			rMap.q("QuoteShippingMethodShipping-methods","ShippingMethods");
			rMap.q("QuotePaymentMethodSelected-payment-method","PaymentSelectedMethods");
			rMap.q("QuoteGuestPaymentMethodSelected-payment-method","GuestPaymentSelectedMethods");
			rMap.q("QuoteGuestShippingMethodShipping-methods","GuestShippingMethods");
			rMap.q("StoreStore","Stores");
			rMap.q("SalesRuleRule","SalesRule");
			rMap.q("TaxTaxClass","TaxClass");
			rMap.q("TaxTaxRate","TaxRate");
			rMap.q("TaxTaxRule","TaxRule");

			return rMap;
		}

		/// <summary>
		/// Maps table names, as getTableName produces them, to their key columns; a value can name
		/// several columns separated by a comma, as in Inventory's "ItemId, ProductSku".
		/// </summary>
		protected internal aZm<string,string> getManagementIdColumns()
        {
			aZm<string,string> IdMap = new aZm<string, string>();
			IdMap.q("Orders", "EntityId");
			IdMap.q("SalesInvoice", "EntityId");
			IdMap.q("Inventory", "ItemId, ProductSku");
			IdMap.q("BundleProductOption", "OptionId, Sku");
			IdMap.q("CatalogAttributeSet", "AttributeSetId");
			IdMap.q("CatalogCategoryAttribute", "AttributeId");
			IdMap.q("CatalogCategoryLinkProducts", "Sku");
			IdMap.q("CatalogProductAttribute", "AttributeCode");
			IdMap.q("CatalogProductLinkTypeList", "Code");
			IdMap.q("CatalogProductTierPriceTiers", "CustomerGroupId");
			IdMap.q("CheckoutAgreementsCheckoutAgreements", "AgreementId");
			IdMap.q("CustomerAddress", "Id");
			IdMap.q("EavAttributeSet", "AttributeSetId");
			IdMap.q("GiftMessageCart", "GiftMessageId");
			IdMap.q("GiftMessageGuestItem", "GiftMessageId");
			IdMap.q("GiftMessageGuestCart", "GiftMessageId");
			IdMap.q("GiftMessageItem", "GiftMessageId");
			IdMap.q("GuestPaymentMethods", "Code");
			IdMap.q("GuestPaymentSelectedMethods", "Method");
			IdMap.q("GuestShippingMethods", "MethodCode");
			IdMap.q("OrderComments", "EntityId");
			IdMap.q("OrderItems", "ItemId");
			IdMap.q("PaymentMethods", "Code");
			IdMap.q("Products", "Sku");
			IdMap.q("PaymentSelectedMethods", "Method");
			IdMap.q("ProductAttributeGroup", "AttributeGroupId");
			IdMap.q("ProductAttributeOptions", "Label");
			IdMap.q("ProductAttributes", "AttributeId");
			IdMap.q("ProductCustomOption", "OptionId");
			IdMap.q("QuoteCartItem", "QuoteId");
			IdMap.q("QuoteCartTotal", "CartId_p");
			IdMap.q("QuoteGuestCartItem", "QuoteId");
			IdMap.q("QuoteGuestCartTotal", "CartId_p");
			IdMap.q("SalesCreditmemo", "EntityId");
			IdMap.q("SalesCreditmemoComments", "EntityId");
			IdMap.q("SalesInvoiceComments", "EntityId");
			IdMap.q("SalesRule", "RuleId");
			IdMap.q("SalesRuleCoupon", "CouponId");
			IdMap.q("SalesShipment", "EntityId");
			IdMap.q("SalesShipmentComments", "EntityId");
			IdMap.q("SalesTransaction", "TransactionId");
			IdMap.q("ShippingMethods", "MethodCode");
			IdMap.q("TaxClass", "ClassId");
			IdMap.q("CatalogProductAttributeTypesList", "Label");
			IdMap.q("CatalogProductTypeList", "Label");
			IdMap.q("CatalogCategoryAttributeOptionOptions", "Label");
			IdMap.q("DirectoryCurrencyInformationAcquirer", "BaseCurrencyCode");
			IdMap.q("GuestPaymentInformation", "CartId_p");

			return IdMap;
		}

		/// <summary>
		/// Includes the literal "shouldSkipTable" so the marker that getTableName returns is
		/// filtered. OrderStatuses and PaymentInformation are also targets in
		/// getManagementSTablenames, so those mapped names are skipped as well.
		/// </summary>
		protected internal bool shouldSkipTable(string tablename)
        {
			var result = pq.Np(tablename, "BackendModuleService") || pq.Np(tablename, "Search")
						|| pq.Np(tablename, "CustomerAccountConfirm") || pq.Np(tablename, "CustomerAccountReadonly")
						|| pq.Np(tablename, "SalesShipmentLabel") || pq.Np(tablename, "QuoteCartMine")
						|| pq.Np(tablename, "CatalogProductCustomOptionTypeList") || pq.Np(tablename, "BundleProductOptionTypeList")
						|| pq.Np(tablename, "StoreStoreConfigManager") || pq.Np(tablename, "CustomerCustomerMetadata")
						|| pq.Np(tablename, "CustomerAddressMetadata") || pq.Np(tablename, "QuoteGuestCouponCoupons")
						|| pq.Np(tablename, "OrderStatuses") || pq.Np(tablename, "PaymentInformation")
						|| pq.Np(tablename, "QuoteCouponCoupons") || pq.Np(tablename, "CustomerGroupPermissions")
						|| pq.Np(tablename, "SalesCreditmemoManagement") || pq.Np(tablename, "shouldSkipTable");
			return result;
		}

		protected internal string getTableName(string apiendpoint, string endpoint, OperationMethod type)
        {
			var tablename = "";

			// Removing "RepositoryV1" means a repository name can no longer match the ManagementV1
			// branch below. Because of the else-if, such a name is never compared with
			// catalogCategoryManagementV1.
			if (apiendpoint.EndsWith("RepositoryV1"))
			{
				apiendpoint = apiendpoint.Replace("RepositoryV1", "");
			}
			else if (apiendpoint.Equals("catalogCategoryManagementV1"))
			{
				tablename = "ProductCategories";
				return tablename;
			}

			// For management endpoints other than the media gallery, only OperationMethod.V builds
			// a table name; any other method returns the skip marker.
			if (apiendpoint.EndsWith("ManagementV1") && !apiendpoint.Equals("catalogProductAttributeMediaGalleryManagementV1"))
			{
				if (type == OperationMethod.V)
				{
					// Trimming one trailing slash keeps the last segment from being empty; for
					// ".../carts/mine/items/" the segment taken is "items".
					if (endpoint.EndsWith("/"))
					{
						endpoint = endpoint.Substring(0, endpoint.Length - 1);
					}

					var childAPI = pq.Lx(endpoint.Substring(endpoint.LastIndexOf("/") + 1));
					// A last segment that begins with "{" is a path parameter, not a resource
					// name, so the endpoint is skipped.
					if (childAPI.StartsWith("{"))
					{
						tablename = "shouldSkipTable";
                        return tablename;
					}
					apiendpoint = apiendpoint.Replace("ManagementV1", getSingularTableName(childAPI));
				}
				else
				{
					tablename = "shouldSkipTable";
					return tablename;
				}
			}

			// Every "V1" in the name is removed. The pq.Lx result is then looked up, so a key such
			// as "CatalogProduct" returns "Products", and unmapped names are returned unchanged.
			var tablename_apiendpoint = pq.Lx(apiendpoint.Replace("V1", ""));
			if (getManagementSTablenames().ContainsKey(tablename_apiendpoint))
			{
				tablename_apiendpoint = getManagementSTablenames().u(tablename_apiendpoint);
			}
			
			tablename = tablename_apiendpoint;
			return tablename;
		}

		/// <summary>
		/// Only the lowercase keys matter; every value is an empty string.
		/// </summary>
		protected internal aZm<string,string> getNoPaginationTables()
        {
			aZm<string,string> table_endpoint = new aZm<string, string>();
			table_endpoint.q("stores", "");
			table_endpoint.q("inventory", "");
			table_endpoint.q("productcategories", "");
			return table_endpoint;
		}
	}
}
