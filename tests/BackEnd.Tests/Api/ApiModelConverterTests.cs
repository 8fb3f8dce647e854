/*
 * Checks the conversion between the API's DataEntityModel and the engine's definition in both
 * directions. The tests cover how the semicolon-separated primary key is split and rejoined, and
 * how allowed operations become lower-case disabled operations and a write-only flag. They also
 * check that the encryption list becomes per-field flags, and that a generated id moves the key
 * into the replication key.
 */
using System.Linq;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.System.Common;
using Xunit;

namespace BackEnd.Tests.Api
{
    public class ApiModelConverterTests
    {
        [Fact]
        public void DataEntityModelGoesToTheEngineAndBack()
        {
            // The key "Id;;Code;" has empty parts, and the expected ["Id", "Code"] shows that they
            // are dropped. Only Read and Insert are allowed, and only ConnectionString is listed
            // for encryption.
            var model = new DataEntityModel("Contacts", "Syrilix.Data.Xml", "File=contacts.xml", null, "Id;;Code;", null, false,
                new[] { "Read", "Insert" }, new[] { "ConnectionString" });

            var definition = model.Convert();

            Assert.Equal(new[] { "Id", "Code" }, definition.PrimaryKey);
            // Read never appears among the disabled operations. Across all the cases in this
            // class, WriteOnly is true exactly when Read is not allowed.
            Assert.Equal(new[] { "delete", "update" }, definition.DisabledOperations);
            Assert.False(definition.WriteOnly);
            Assert.True(definition.IsConnectionStringEncrypted);
            Assert.False(definition.IsSelectStatementEncrypted);

            var back = definition.Convert();

            // On the way back the parts are joined with single semicolons, so the empty parts of
            // the input are not restored.
            Assert.Equal("Id;Code", back.PrimaryKey);
            Assert.False(back.GenerateId);
            Assert.Equal(new[] { "Read", "Insert" }, back.Operations);
            Assert.Equal(new[] { "ConnectionString" }, back.Encryptions);
        }

        [Fact]
        public void GeneratedIdKeepsTheKeyAsReplicationKey()
        {
            // With generateId, the whole key string is kept as ReplicationKey and PrimaryKey is
            // left empty. The reverse conversion rebuilds the key from ReplicationKey and sets
            // GenerateId again.
            var definition = new DataEntityModel("Contacts", primaryKey: "Guid;Id", generateId: true).Convert();

            Assert.Equal("Guid;Id", definition.ReplicationKey);
            Assert.Empty(definition.PrimaryKey);

            var back = definition.Convert();
            Assert.Equal("Guid;Id", back.PrimaryKey);
            Assert.True(back.GenerateId);
        }

        [Theory]
        [InlineData("", "delete,insert,update", true)]
        [InlineData("Update", "delete,insert", true)]
        [InlineData("Read,Delete,Insert,Update", "", false)]
        public void AllowedOperationsBecomeDisabledOnes(string allowed, string disabled, bool writeOnly)
        {
            // RemoveEmptyEntries turns the empty string of the first case into an empty array
            // rather than one empty name.
            var operations = allowed.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

            var definition = new DataEntityModel("Contacts", primaryKey: "Id", operations: operations).Convert();

            Assert.Equal(disabled, string.Join(",", definition.DisabledOperations));
            Assert.Equal(writeOnly, definition.WriteOnly);
            // Both sides are sorted, so only the set of allowed operations has to survive the
            // round trip, not its order.
            Assert.Equal(operations.OrderBy(x => x), definition.Convert().Operations.OrderBy(x => x));
        }
    }
}
