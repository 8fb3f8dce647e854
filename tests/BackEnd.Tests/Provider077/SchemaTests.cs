using HubSpotConnector;
using Xunit;

namespace BackEnd.Tests.Provider077 {
	public class SchemaTests {
		[Fact]
		public void StandardObjectsAreListedWithTheirObjectTypeAndAssociations() {
			var tables = new HubSpotSchemaReader2().BuildObjectTypes();
			ObjectDescriptor contacts = (ObjectDescriptor)tables.Get("contacts");
			Assert.Equal("contacts", contacts.TableName);
			Assert.Contains("companies", contacts.Associations);
		}

		[Fact]
		public void AnAssociationEntryIsKeptOverAnEqualLabelledOne() {
			ItemList<AssociationDescriptor> links = new ItemList<AssociationDescriptor>();
			AssociationDescriptor unlabelled = new AssociationDescriptor("contacts", "companies", "HUBSPOT_DEFINED", "contact_to_company", "1", "", "");
			AssociationTable.AddAssociation(links, unlabelled);
			AssociationTable.AddAssociation(links, new AssociationDescriptor("contacts", "companies", "USER_DEFINED", "contact_to_company", "7", "Manager", "Manager"));
			Assert.Same(unlabelled, Assert.Single(links));
		}
	}
}
