using Syrilix.Data;
using Xunit;

namespace BackEnd.Tests.Data
{
    public class SqlStatementTests
    {
        [Fact]
        public void SelectStatementIsParsedIntoItsClauses()
        {
            var statement = SqlSelectStatement.Parse("select top 5 Id, [First Name] as Name from Contacts where City = 'Bonn' and Size > 10");

            Assert.Equal(5, statement.Top);
            Assert.Equal(new[] { "Id", "First Name" }, System.Linq.Enumerable.Select(statement.Fields, x => x.Name));
            Assert.Equal("Contacts", System.Linq.Enumerable.Single(statement.Tables).Name);
            Assert.Equal("City = 'Bonn' and Size > 10", statement.Filter);
        }

        [Theory]
        [InlineData("SELECT a, b FROM t", "SELECT a, b FROM t")]
        [InlineData("select distinct skip 2 top 3 *\nfrom t where x = 'a, b' -- comment", "SELECT DISTINCT SKIP 2 TOP 3 * FROM t WHERE x = 'a, b'")]
        [InlineData("SELECT count(*) AS n, [Full Name] FROM /* all */ t", "SELECT count(*) AS n, [Full Name] FROM t")]
        public void SelectStatementIsRebuiltFromItsParts(string query, string expected)
        {
            Assert.Equal(expected, SqlSelectStatement.Parse(query).ToString());
        }

        [Theory]
        [InlineData("")]
        [InlineData("SELECT FROM t")]
        [InlineData("SELECT TOP x a FROM t")]
        [InlineData("SELECT [a FROM t")]
        public void InvalidSelectStatementIsRejected(string query)
        {
            Assert.Throws<InvalidSqlQueryException>(() => SqlSelectStatement.Parse(query));
            Assert.False(SqlSelectStatement.TryParse(query, out _));
        }
    }
}
