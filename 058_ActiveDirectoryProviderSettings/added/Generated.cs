// NOT FINISHED: types and members the part's files name that no part holds, declared from the compiler's list as "dynamic"
// fields and as methods that throw "... is not written" (none is on the query path; see Pending.cs).
using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {











	internal class StarAggregateColumn {
		internal StarAggregateColumn(params object[] args) { }
	}





	internal class Hs {
		internal dynamic tw(params object[] args) { throw new NotSupportedException("Hs.tw is not written."); }

		internal Hs(params object[] args) { }
	}

	internal class IProtocolListener {
		internal IProtocolListener(params object[] args) { }
	}



	internal class ConnectionProvider {
		internal dynamic GetValueConverter(params object[] args) { throw new NotSupportedException("ConnectionProvider.GetValueConverter is not written."); }

		internal ConnectionProvider(params object[] args) { }
	}


	internal class DateValue {
		internal DateValue(params object[] args) { }
	}

	internal class TimeValue {
		internal TimeValue(params object[] args) { }
	}

	internal class TypeNameReader {
		internal dynamic GetDataTypeName(params object[] args) { throw new NotSupportedException("TypeNameReader.GetDataTypeName is not written."); }

		internal TypeNameReader(params object[] args) { }
	}

	internal class ResultSetFactory {
		internal dynamic X(params object[] args) { throw new NotSupportedException("ResultSetFactory.X is not written."); }

		internal dynamic H(params object[] args) { throw new NotSupportedException("ResultSetFactory.H is not written."); }

		internal ResultSetFactory(params object[] args) { }
	}

	internal class QueryOptions {
		internal dynamic d(params object[] args) { throw new NotSupportedException("QueryOptions.d is not written."); }

		internal QueryOptions(params object[] args) { }
	}


	internal class MetadataAdapter {
		internal MetadataAdapter(params object[] args) { }
	}

	internal class ColumnListBuilder {
		internal dynamic X(params object[] args) { throw new NotSupportedException("ColumnListBuilder.X is not written."); }

		internal dynamic H(params object[] args) { throw new NotSupportedException("ColumnListBuilder.H is not written."); }

		internal ColumnListBuilder(params object[] args) { }
	}

	internal class ColumnResolver {
		internal dynamic b(params object[] args) { throw new NotSupportedException("ColumnResolver.b is not written."); }

		internal ColumnResolver(params object[] args) { }
	}


	internal class ParameterizedStatement {
		internal dynamic Bw(params object[] args) { throw new NotSupportedException("ParameterizedStatement.Bw is not written."); }

		internal ParameterizedStatement(params object[] args) { }
	}

	internal class ParameterMetadataSource {
		internal ParameterMetadataSource(params object[] args) { }
	}


	internal class CacheQueryBuilder {
		internal dynamic A(params object[] args) { throw new NotSupportedException("CacheQueryBuilder.A is not written."); }
		internal dynamic F(params object[] args) { throw new NotSupportedException("CacheQueryBuilder.F is not written."); }
		internal dynamic k(params object[] args) { throw new NotSupportedException("CacheQueryBuilder.k is not written."); }

		internal dynamic ML(params object[] args) { throw new NotSupportedException("CacheQueryBuilder.ML is not written."); }
		internal dynamic Mf(params object[] args) { throw new NotSupportedException("CacheQueryBuilder.Mf is not written."); }
		internal dynamic iK(params object[] args) { throw new NotSupportedException("CacheQueryBuilder.iK is not written."); }

		internal CacheQueryBuilder(params object[] args) { }
	}

	internal class CacheConnectionInfo {
		internal dynamic D;
		internal dynamic ehh;

		internal CacheConnectionInfo(params object[] args) { }
	}

	internal class ColumnCacheIndex {
		internal dynamic U(params object[] args) { throw new NotSupportedException("ColumnCacheIndex.U is not written."); }

		internal dynamic Modify(params object[] args) { throw new NotSupportedException("ColumnCacheIndex.Modify is not written."); }
		internal dynamic q(params object[] args) { throw new NotSupportedException("ColumnCacheIndex.q is not written."); }

		internal ColumnCacheIndex(params object[] args) { }
	}

	internal class CacheOptions {
		internal dynamic C(params object[] args) { throw new NotSupportedException("CacheOptions.C is not written."); }

		internal dynamic Modify(params object[] args) { throw new NotSupportedException("CacheOptions.Modify is not written."); }

		internal CacheOptions(params object[] args) { }
	}


	internal class CacheReplicator {
		internal dynamic k(params object[] args) { throw new NotSupportedException("CacheReplicator.k is not written."); }

		internal dynamic F;
		internal dynamic ML(params object[] args) { throw new NotSupportedException("CacheReplicator.ML is not written."); }
		internal dynamic Mf(params object[] args) { throw new NotSupportedException("CacheReplicator.Mf is not written."); }
		internal dynamic a;
		internal dynamic iK(params object[] args) { throw new NotSupportedException("CacheReplicator.iK is not written."); }

		internal CacheReplicator(params object[] args) { }
	}

	internal class SchemaModifier {
		internal dynamic Modify(params object[] args) { throw new NotSupportedException("SchemaModifier.Modify is not written."); }

		internal SchemaModifier(params object[] args) { }
	}


	internal class TableColumnsModifier {
		internal dynamic Modify(params object[] args) { throw new NotSupportedException("TableColumnsModifier.Modify is not written."); }

		internal TableColumnsModifier(params object[] args) { }
	}

	internal class SelectModifier {
		internal dynamic Modify(params object[] args) { throw new NotSupportedException("SelectModifier.Modify is not written."); }

		internal SelectModifier(params object[] args) { }
	}

	internal class eve {
		internal object j() {
			return this;
		}

		internal eve(params object[] args) { }
	}


	internal class LocalViewStore {
		internal dynamic Close(params object[] args) { throw new NotSupportedException("LocalViewStore.Close is not written."); }
		internal dynamic Open(params object[] args) { throw new NotSupportedException("LocalViewStore.Open is not written."); }
		internal dynamic Write(params object[] args) { throw new NotSupportedException("LocalViewStore.Write is not written."); }

		internal LocalViewStore(params object[] args) { }
	}


	internal class JsonViewReader {
		internal dynamic Close(params object[] args) { throw new NotSupportedException("JsonViewReader.Close is not written."); }
		internal dynamic GetViewName(params object[] args) { throw new NotSupportedException("JsonViewReader.GetViewName is not written."); }
		internal dynamic GetViewQuery(params object[] args) { throw new NotSupportedException("JsonViewReader.GetViewQuery is not written."); }
		internal dynamic Next(params object[] args) { throw new NotSupportedException("JsonViewReader.Next is not written."); }
		internal dynamic Open(params object[] args) { throw new NotSupportedException("JsonViewReader.Open is not written."); }

		internal JsonViewReader(params object[] args) { }
	}


	internal class SchemaCacheStore {
		internal SchemaCacheStore(params object[] args) { }
	}




	internal class FipsConfigurator {
		internal dynamic e(params object[] args) { throw new NotSupportedException("FipsConfigurator.e is not written."); }

		internal FipsConfigurator(params object[] args) { }
	}

	internal class SqlSelectIntoStatement {
		internal SqlSelectIntoStatement(params object[] args) { }
	}

	internal class PlaceholderFunction {
		internal PlaceholderFunction(params object[] args) { }
	}

	internal class ExecutionTip {
		internal static dynamic TipKind;

		internal ExecutionTip(params object[] args) { }
	}

	internal class DirectoryEntry {
		internal dynamic I(params object[] args) { throw new NotSupportedException("DirectoryEntry.I is not written."); }
		internal dynamic U(params object[] args) { throw new NotSupportedException("DirectoryEntry.U is not written."); }

		internal dynamic d(params object[] args) { throw new NotSupportedException("DirectoryEntry.d is not written."); }
		internal dynamic s(params object[] args) { throw new NotSupportedException("DirectoryEntry.s is not written."); }

		internal DirectoryEntry(params object[] args) { }
	}

	internal class ItemEntry {
		internal dynamic W(params object[] args) { throw new NotSupportedException("ItemEntry.W is not written."); }
		internal dynamic q(params object[] args) { throw new NotSupportedException("ItemEntry.q is not written."); }

		internal ItemEntry(params object[] args) { }
	}

	internal class LinkEntry {
		internal dynamic A(params object[] args) { throw new NotSupportedException("LinkEntry.A is not written."); }
		internal dynamic O(params object[] args) { throw new NotSupportedException("LinkEntry.O is not written."); }
		internal dynamic k(params object[] args) { throw new NotSupportedException("LinkEntry.k is not written."); }

		internal dynamic l(params object[] args) { throw new NotSupportedException("LinkEntry.l is not written."); }

		internal LinkEntry(params object[] args) { }
	}

	internal class ConnectionEventSink {
		internal ConnectionEventSink(params object[] args) { }
	}



	internal class CachedConnectionEntry {
		internal dynamic ConnectionStringBuilder;

		internal CachedConnectionEntry(params object[] args) { }
	}


	internal class ObjectSchemaDefinitionAdapter {
		internal ObjectSchemaDefinitionAdapter(params object[] args) { }
	}

	internal class TokenStoreFactoryAdapter {
		internal TokenStoreFactoryAdapter(params object[] args) { }
	}



	internal class oiL {
		internal dynamic xy(params object[] args) { throw new NotSupportedException("oiL.xy is not written."); }

		internal oiL(params object[] args) { }
	}






	internal class SqlTableHelper {
		internal static dynamic A(params object[] args) { throw new NotSupportedException("SqlTableHelper.A is not written."); }
		internal static dynamic I(params object[] args) { throw new NotSupportedException("SqlTableHelper.I is not written."); }
		internal static dynamic T(params object[] args) { throw new NotSupportedException("SqlTableHelper.T is not written."); }
		internal static dynamic U(params object[] args) { throw new NotSupportedException("SqlTableHelper.U is not written."); }
		internal static dynamic X(params object[] args) { throw new NotSupportedException("SqlTableHelper.X is not written."); }

		internal static dynamic K(params object[] args) { throw new NotSupportedException("SqlTableHelper.K is not written."); }
		internal static dynamic W(params object[] args) { throw new NotSupportedException("SqlTableHelper.W is not written."); }
		internal static dynamic Y(params object[] args) { throw new NotSupportedException("SqlTableHelper.Y is not written."); }
		internal static dynamic d(params object[] args) { throw new NotSupportedException("SqlTableHelper.d is not written."); }
		internal static dynamic e(params object[] args) { throw new NotSupportedException("SqlTableHelper.e is not written."); }
		internal static dynamic q(params object[] args) { throw new NotSupportedException("SqlTableHelper.q is not written."); }

		internal SqlTableHelper(params object[] args) { }
	}

	internal class MessageFormatter {
		internal static dynamic d(params object[] args) { throw new NotSupportedException("MessageFormatter.d is not written."); }

		internal MessageFormatter(params object[] args) { }
	}

	internal class BgP {
		internal static dynamic IC(params object[] args) { throw new NotSupportedException("BgP.IC is not written."); }
		internal static dynamic Iy(params object[] args) { throw new NotSupportedException("BgP.Iy is not written."); }
		internal static dynamic we(params object[] args) { throw new NotSupportedException("BgP.we is not written."); }

		internal BgP(params object[] args) { }
	}

	internal class ExceptionMessage {
		internal static dynamic GetMessage(params object[] args) { throw new NotSupportedException("ExceptionMessage.GetMessage is not written."); }

		internal ExceptionMessage(params object[] args) { }
	}


	internal class AsteriskExpander {
		internal static dynamic F(params object[] args) { throw new NotSupportedException("AsteriskExpander.F is not written."); }

		internal AsteriskExpander(params object[] args) { }
	}

	internal class CacheRules {
		internal static dynamic U(params object[] args) { throw new NotSupportedException("CacheRules.U is not written."); }

		internal static dynamic j(params object[] args) { throw new NotSupportedException("CacheRules.j is not written."); }

		internal CacheRules(params object[] args) { }
	}

	partial class BaseJsonHandler {
		internal dynamic AltPathBuffer;
		internal dynamic BaseLength;
		internal dynamic CountColumns;
		internal dynamic CountIndexes;
		internal dynamic CountMode;
		internal dynamic CountSuffix;
		internal dynamic CountingEnabled;
		internal dynamic Counts;
		internal dynamic CurrentPath;
		internal dynamic CurrentValue;
		internal dynamic ElementMap;
		internal dynamic EmitOuterValue;
		internal dynamic HasArrayKeys;
		internal dynamic HasElementMap;
		internal dynamic HasIndexedKeys;
		internal dynamic HasOuterValue;
		internal dynamic IncludeUnmapped;
		internal dynamic IsArray;
		internal dynamic IsObject;
		internal dynamic KeyColumn;
		internal dynamic MultipleRowPaths;
		internal dynamic NameBuilder;
		internal dynamic NameSeparator;
		internal dynamic OuterPrefix;
		internal dynamic PathBuffer;
		internal dynamic PathHelper;
		internal dynamic PathMode;
		internal dynamic PendingError;
		internal dynamic PrepareRow(params object[] args) { throw new NotSupportedException("BaseJsonHandler.PrepareRow is not written."); }
		internal dynamic RowConsumer;
		internal dynamic RowPaths;
		internal dynamic RowWriter;
		internal dynamic Table;
		internal dynamic TokenStack;
		internal dynamic TrackAltPath;
		internal dynamic Unquote(params object[] args) { throw new NotSupportedException("BaseJsonHandler.Unquote is not written."); }
	}

	partial class FlatJsonHandler {
		internal dynamic AltPathBuffer;
		internal dynamic Capturing;
		internal dynamic CapturingOuterValue;
		internal dynamic CurrentPath;
		internal dynamic ElementCapture;
		internal dynamic ElementMap;
		internal dynamic GetTokenName(params object[] args) { throw new NotSupportedException("FlatJsonHandler.GetTokenName is not written."); }
		internal dynamic HasArrayKeys;
		internal dynamic HasElementMap;
		internal dynamic InArray;
		internal dynamic IncludeAllValues;
		internal dynamic IsArray;
		internal dynamic IsObject;
		internal dynamic OuterValue;
		internal dynamic OuterValueCaptured;
		internal dynamic OuterValuePaths;
		internal dynamic PathBuffer;
		internal dynamic PathHelper;
		internal dynamic PendingError;
		internal dynamic PendingKey;
		internal dynamic RemainingElements;
		internal dynamic Table;
		internal dynamic TokenStack;
		internal dynamic TrackTypes;
		internal dynamic Unquote(params object[] args) { throw new NotSupportedException("FlatJsonHandler.Unquote is not written."); }
		internal dynamic ValueAdded;
	}

	partial class IndexedJsonHandler {
		internal dynamic Capture;
		internal dynamic CurrentPath;
		internal dynamic CurrentValue;
		internal dynamic GetTokenName(params object[] args) { throw new NotSupportedException("IndexedJsonHandler.GetTokenName is not written."); }
		internal dynamic InArray;
		internal dynamic IndexPath;
		internal dynamic IsArray;
		internal dynamic IsObject;
		internal dynamic KeyBuffer;
		internal dynamic MultipleRowPaths;
		internal dynamic PathHelper;
		internal dynamic PendingError;
		internal dynamic SkipNestedObjects;
		internal dynamic Table;
		internal dynamic TokenStack;
		internal dynamic TrackTypes;
		internal dynamic TypeMap;
		internal dynamic Unquote(params object[] args) { throw new NotSupportedException("IndexedJsonHandler.Unquote is not written."); }
	}

	partial class ProxyConnection {
		internal dynamic Q;
	}

}

namespace EvdeFen.Sql {
	internal class SqlUtilities {
		internal static dynamic CheckQuerySemantic(params object[] args) { throw new NotSupportedException("SqlUtilities.CheckQuerySemantic is not written."); }
		internal static dynamic CollectParameters(params object[] args) { throw new NotSupportedException("SqlUtilities.CollectParameters is not written."); }
		internal static dynamic GetSourceTables(params object[] args) { throw new NotSupportedException("SqlUtilities.GetSourceTables is not written."); }
		internal static dynamic IsConstantColumn(params object[] args) { throw new NotSupportedException("SqlUtilities.IsConstantColumn is not written."); }
		internal static dynamic IsNoTable(params object[] args) { throw new NotSupportedException("SqlUtilities.IsNoTable is not written."); }

		internal SqlUtilities(params object[] args) { }
	}


}

namespace ActiveDirectoryProvider.Settings {
	/// <summary>The separator of local paths.</summary>
	internal static class PathSeparator {
		internal static string P() {
			return System.IO.Path.DirectorySeparatorChar.ToString();
		}
	}
}
namespace ActiveDirectoryProvider.Settings {
	internal static class LdapUserSearchHelper {
		internal static dynamic H(params object[] args) { throw new NotSupportedException("LdapUserSearchHelper.H is not written."); }
	}
}
