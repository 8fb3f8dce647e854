using System.Data.SqlClient;
using Syrilix.Data.Synchronization.Base;
using Xunit;

namespace BackEnd.Tests.Synchronization
{
    /// <summary>
    /// The update and delete commands the engine builds itself when a provider cannot (FallbackCommandBuilder).
    /// </summary>
    public class CommandConfiguratorTests
    {
        [Fact]
        public void TheKeyConditionsApplyToTheWholeSelectFilter()
        {
            var configurator = new CommandConfigurator(new ProviderAdapter(SqlClientFactory.Instance));
            configurator.Append("DELETE FROM [Items]");

            configurator.AddWhereClause(new[] { "Id" }, "Kind = 'a' OR Kind = 'b'");

            Assert.Equal("DELETE FROM [Items] WHERE (Kind = 'a' OR Kind = 'b') AND [Id] = @p0", configurator.Command.CommandText);
        }
    }
}
