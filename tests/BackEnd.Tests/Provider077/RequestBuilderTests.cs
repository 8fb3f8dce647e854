using System;
using EvdeFen.Sql;
using HubSpotConnector;
using Xunit;

namespace BackEnd.Tests.Provider077 {
	public class RequestBuilderTests {
		private static TableInfo Table(string name, params string[] extraInfo) {
			ItemList<string> info = new ItemList<string>();
			foreach (string item in extraInfo) {
				info.Add(item);
			}
			return new TableInfo(null, "HubSpotV3", name, null, null, null, false, info);
		}

		[Fact]
		public void SearchQueryGoesToTheObjectsSearchEndpoint() {
			string url = HubSpotQueries.BuildSelectUrl(null, Table("Contacts", "other:objectType", "contacts"), new LookupDictionary<string, FilterEntry>(), true, false, 100, null, false, null, null, false);
			Assert.Equal("https://api.hubapi.com/crm/v3/objects/contacts/search", url);
		}

		[Fact]
		public void ListQueryPagesWithTheServiceCursorOnTheObjectsEndpoint() {
			string url = HubSpotQueries.BuildSelectUrl(new HubSpotQueryBuilder(), Table("Contacts", "other:objectType", "contacts"), new LookupDictionary<string, FilterEntry>(), false, false, 100, "abc", false, null, null, false);
			Assert.Equal("https://api.hubapi.com/crm/v3/objects/contacts?after=abc&archived=false", url);
		}

		[Fact]
		public void WebAnalyticsWithoutFilterIsRefusedBeforeAnyRequest() {
			Exception error = Assert.ThrowsAny<Exception>(() => HubSpotQueries.BuildSelectUrl(null, Table("WebAnalytics"), new LookupDictionary<string, FilterEntry>(), false, false, 100, null, false, null, null, false));
			Assert.Contains("EventType or ObjectType", error.Message);
		}

		[Fact]
		public void AssociationTypesNeedBothObjectTypes() {
			LookupDictionary<string, FilterEntry> filters = new LookupDictionary<string, FilterEntry>();
			filters.t("fromobjecttype", new FilterEntry());
			Exception error = Assert.ThrowsAny<Exception>(() => HubSpotQueries.BuildSelectUrl(null, Table("AssociationsTypes"), filters, false, false, 100, null, false, null, null, false));
			Assert.Contains("FromObjectType and ToObjectType", error.Message);
		}

		[Fact]
		public void ObjectFullyQualifiedNameAloneNamesTheObject() {
			ResultRow input = new ResultRow();
			input.KK("ObjectFullyQualifiedName", "p123_cars");
			Assert.Equal("p123_cars", HubSpotBatchConnector.GetFullyQualifiedName(new ActionContext(null, input, null)));
		}

		[Fact]
		public void ExpandedAssociationKeysReadTheIdColumnsTheBuilderNames() {
			LookupDictionary<string, string> values = new LookupDictionary<string, string>();
			values.t("Notes1Id", "5");
			values.t("Notes2Id", "6");
			values.t("CarsId", "7");
			string[] self = new AssociationSyncHandler().BuildAssociationKeys(Table("NotesToNotesAssociations", "other:associatedTable", "Notes|Notes"), values, true);
			Assert.Equal(new[] { "Notes1=5", "Notes2=6" }, new[] { self[2], self[3] });
			string[] custom = new HubSpotInsertWriter().BuildAssociationKeys(Table("CarsToNotesAssociations", "other:associatedTable", "Cars__c|Notes", "other:internalName", "p1_cars_to_notes"), values, true);
			Assert.Equal("p1_cars=7=Cars", custom[0]);
		}

		[Fact]
		public void WrittenValuesPassEmptyThroughAndWrapCsvLists() {
			QueryCommandBase command = new QueryCommandBase();
			Assert.Equal("[1,2]", command.FormatValue("1,2", 12, false, true));
			Assert.Equal("", command.FormatValue("", 6, false, false));
		}
	}
}
