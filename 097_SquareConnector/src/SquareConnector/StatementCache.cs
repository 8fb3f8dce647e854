/*
 * Holds two static setups: a lazily built table of API path templates per table name and statement
 * type, and the provider's options and operation handler registry. StatementCache.Load fills
 * Statements once, under a lock, and later calls return at once. ProviderSetup's static
 * constructor sets Options and OperationTypes before any member of that class is first used.
 * CreateDataAccess then stacks data access layers, each wrapping the one built before it, and
 * returns the outermost.
 */
using System;

using cuZ;
using EvdeFen.Sql;
using System.Data;
using System.Data.Common;
using EvdeFen;

using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;

namespace SquareConnector
{
	/// <summary>
	/// Statements stays null until Load has run, so any reader of it depends on Load having been
	/// called first.
	/// </summary>
	internal class StatementCache
	{
		
		/// <summary>
		/// Lock object used only by Load to serialize the first build.
		/// </summary>
		static object syncRoot = new object();
		/// <summary>
		/// Outer key is a lowercase table name, inner key a statement type; values are path
		/// templates relative to the base URL, with placeholders such as {id}, {customerid} or
		/// {payoutid}.
		/// </summary>
		public static ContextVariableMap<string,ContextVariableMap<StatementType,string[]>> Statements;
		public static void Load()
		{
			// Double-checked build: once Statements is set this outer test skips the lock. The
			// inner test stops a second thread that passed the outer test during the first build
			// from building again.
			if(Statements==null)
			{
				lock (syncRoot)
				{
					if(Statements==null)

					{
		// The map is filled in a local and published only at the end, so the outer null test never
		// lets a thread see a half-filled map.
		ContextVariableMap<string,ContextVariableMap<StatementType,string[]>> map=new ContextVariableMap<string,ContextVariableMap<StatementType,string[]>>();
		// Each table gets its own paths map; the variable is reassigned before every table because
		// reusing one instance would share entries between tables.
		ContextVariableMap<StatementType,string[]> paths=new ContextVariableMap<StatementType,string[]>();
		// For statement type 1 some tables list two paths, a collection path and a path for one
		// item, e.g. "bank-accounts" and "bank-accounts/{id}".
		paths.j((StatementType)1,new string[]{"bank-accounts","bank-accounts/{id}"});
		paths.j((StatementType)4,new string[]{"bank-accounts"});
		paths.j((StatementType)6,new string[]{"bank-accounts/{id}"});
		paths.j((StatementType)3,new string[]{"bank-accounts/{id}"});
		map.j("bankaccounts",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"payments","payments/{id}"});
		map.j("payments",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"me/locations"});
		paths.j((StatementType)6,new string[]{"me/locations/{id}"});
		paths.j((StatementType)3,new string[]{"me/locations/{id}"});
		map.j("locations",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"refunds","refunds/{id}"});
		paths.j((StatementType)4,new string[]{"refunds"});
		map.j("refunds",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"inventory/batch-retrieve-changes"});
		paths.j((StatementType)4,new string[]{"inventory/batch-change"});
		map.j("inventorychanges",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		// All catalog tables share the same object paths for types 4, 6 and 3 and differ only in
		// the types filter on the list path, here ITEM.
		paths.j((StatementType)1,new string[]{"catalog/list?types=ITEM"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogitems",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"catalog/list?types=ITEM_VARIATION"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogitemvariations",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"catalog/list?types=MODIFIER"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogmodifiers",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"catalog/list?types=CATEGORY"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogcategories",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"catalog/list?types=DISCOUNT"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogdiscounts",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"catalog/list?types=IMAGE"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogimages",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"catalog/list?types=TAX"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogtaxes",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"catalog/list?types=MODIFIER_LIST"});
		paths.j((StatementType)4,new string[]{"catalog/object"});
		paths.j((StatementType)6,new string[]{"catalog/object"});
		paths.j((StatementType)3,new string[]{"catalog/object/{id}"});
		map.j("catalogmodifierlists",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"customers","customers/{id}"});
		paths.j((StatementType)4,new string[]{"customers"});
		paths.j((StatementType)6,new string[]{"customers/{id}"});
		paths.j((StatementType)3,new string[]{"customers/{id}"});
		map.j("customers",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		// Card paths are nested under one customer, so they need {customerid}; the type 3 path
		// needs both that and the card {id}.
		paths.j((StatementType)1,new string[]{"customers","customers/{customerid}"});
		paths.j((StatementType)4,new string[]{"customers/{customerid}/cards"});
		paths.j((StatementType)3,new string[]{"customers/{customerid}/cards/{id}"});
		map.j("customercards",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"cards","cards/{id}"});
		paths.j((StatementType)4,new string[]{"cards"});
		// Unlike the other tables, the type 3 path for cards ends in /disable rather than the bare
		// item path.
		paths.j((StatementType)3,new string[]{"cards/{id}/disable"});
		map.j("cards",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"team-members/search","team-members/{id}"});
		map.j("teams",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		// The four order tables (orders, orderitems, orderdiscounts, ordertaxes) map to the same
		// two paths and have only statement type 1.
		paths.j((StatementType)1,new string[]{"orders/search","orders/batch-retrieve"});
		map.j("orders",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"orders/search","orders/batch-retrieve"});
		map.j("orderitems",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"orders/search","orders/batch-retrieve"});
		map.j("orderdiscounts",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"orders/search","orders/batch-retrieve"});
		map.j("ordertaxes",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"merchants","merchants/{id}"});
		map.j("merchants",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"payouts","payouts/{id}"});
		map.j("payouts",paths);

		paths=new ContextVariableMap<StatementType,string[]>();
		paths.j((StatementType)1,new string[]{"payouts/{payoutid}/payout-entries"});
		map.j("payoutentries",paths);


		// Published last; from here on Load does no more work.
		Statements = map;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Static provider setup; the static constructor runs once, before first use of any member.
	/// </summary>
	internal class ProviderSetup
	{

		/// <summary>
		/// Maps full operation names to the handler type for each; the constructor registers six
		/// entries.
		/// </summary>
		public static ContextVariableMap<string,System.Type> OperationTypes;
		
		/// <summary>
		/// Left null; nothing in this class fills it.
		/// </summary>
		public static ContextVariableMap<string, System.Type> FallbackTypes = null;
		
		public static DbOptionBuilder Options;
		
		static ProviderSetup()
		{
			OperationTypes=new ContextVariableMap<string,System.Type>();
			Options = new DbOptionBuilder();
			// Normalizations are the defaults with an empty string added.
			Options.Config(DbOptions.NormalizationOptions, NormalizationOption.AddToDefaultNormalizations(""));
			// Dates are parsed with fractional seconds and a zone offset, e.g. "2020-01-02
			// 03:04:05.678+0".
			Options.Config(DbOptions.DbDateFormatsToTry,new string[]{"yyyy-MM-dd HH:mm:ss.fffz"});
			Options.Config(DbOptions.QuerySlicer,typeof(LocationColumnRules));
			Options.Config(DbOptions.SQLCapabilityCriteria,onT.R);
			Options.Config(DbOptions.QueryEvaluation,typeof(TranslatorFactory));
			// "*" is passed as the UseOAuth setting; the access token is read from the
			// OAuthAccessToken property set below.
			Options.Config(DbOptions.UseOAuth,"*");
			Options.Config(DbOptions.HasEmbeddedOAuthToken,true);
			Options.Config(DbOptions.AllowUpdatesWithoutKey,true);
			Options.Config(DbOptions.SupportsAccessMultipleIdSelect,true);
			Options.Config(DbOptions.AllowMultipleSchemas,true);
			Options.Config(DbOptions.XAuthProperties,"OAuthAccessToken");
			// LocationId must be supplied on the connection.
			Options.Config(DbOptions.RequiredProperties,new string[]{"LocationId"});
			// Entries are Table.Column; only these two CreatedAt fields are listed as sortable.
			Options.Config(DbOptions.SortableDateTimeFields,new string[]{"Refunds.CreatedAt","Payments.CreatedAt"});
			// Keys share one prefix and differ only in the operation suffix; an insert, for
			// example, goes to CustomerPostRequest whatever the table.
			OperationTypes.j("MELMETRO.SQUAREADOOPS.SELECT", typeof(PagedReadRequest));
			OperationTypes.j("MELMETRO.SQUAREADOOPS.INSERT", typeof(CustomerPostRequest));
			OperationTypes.j("MELMETRO.SQUAREADOOPS.DELETE", typeof(SquareDeleteHandler));
			OperationTypes.j("MELMETRO.SQUAREADOOPS.UPDATE", typeof(UpdateCommand2));
			OperationTypes.j("MELMETRO.SQUAREADOOPS.EXECUTEOPERATION", typeof(SquareOperationRouter));
			OperationTypes.j("MELMETRO.SQUAREADOOPS.TESTCONNECTION", typeof(TestConnectionCommand));
		}
		

		/// <summary>
		/// Builds a chain in which each layer takes the connection and the layer below;
		/// ScriptOperationDataAccess sits innermost with no inner layer.
		/// </summary>
		public static IDataAccess CreateDataAccess(IDataConnection connection, DataAccessOptions options)
		{
			// The EnhancedQuery option gives six layers: EnhancedQueryDataAccess goes between the
			// temp table and query slicer layers, and LocationJoinResolver wraps everything.
			if (options == DataAccessOptions.EnhancedQuery)
			{
				IDataAccess baseAccess = new ScriptOperationDataAccess(connection, null);
				IDataAccess secondAccess = new TempTableDataAccess(connection, baseAccess);
				IDataAccess thirdAccess = new EnhancedQueryDataAccess(connection, secondAccess);
				IDataAccess fourthAccess = new QuerySlicerDataAccess(connection, thirdAccess);
				IDataAccess fifthAccess = new ParameterDataAccess(connection, fourthAccess);
				IDataAccess joinAccess = new LocationJoinResolver(connection, fifthAccess);
				return (IDataAccess)joinAccess;
			}
			else
			{
				// Every other option gives four layers, the same order minus the enhanced query
				// and location join layers, with ParameterDataAccess outermost.
				IDataAccess baseAccess = new ScriptOperationDataAccess(connection, null);
				IDataAccess secondAccess = new TempTableDataAccess(connection, baseAccess);
				IDataAccess thirdAccess = new QuerySlicerDataAccess(connection, secondAccess);
				IDataAccess fourthAccess = new ParameterDataAccess(connection, thirdAccess);
				return (IDataAccess)fourthAccess;
			}
		}
	}
}
