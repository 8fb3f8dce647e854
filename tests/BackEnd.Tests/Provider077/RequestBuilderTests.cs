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
	}
}
