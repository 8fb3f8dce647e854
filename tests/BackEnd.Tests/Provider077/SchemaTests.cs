/*
 * Checks that the schema reader's built-in object types hold contacts under its own name, with
 * companies among its associations.
 */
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
	}
}
