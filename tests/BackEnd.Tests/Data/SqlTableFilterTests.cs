using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Syrilix.Data;
using Xunit;

namespace BackEnd.Tests.Data
{
    public class SqlTableFilterTests
    {
        private static DataTable CreateFiles()
        {
            var table = new DataTable("Files");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Size", typeof(int));
            table.Rows.Add("report.docx", 2048);
            table.Rows.Add("notes.txt", 100);
            table.Rows.Add("Image.PNG", 3 * 1024 * 1024);
            table.Rows.Add("a*b.txt", 5);
            table.AcceptChanges();
            return table;
        }

        private static string[] Remaining(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted).Select(x => (string)x["Name"]).ToArray();
        }

        [Theory]
        [InlineData("Size > 1 KB", new[] { "report.docx", "Image.PNG" })]
        [InlineData("Size >= 2 MB AND NOT (Name Like '*.docx')", new[] { "Image.PNG" })]
        [InlineData("Name Like '*.txt' OR Size = 2048", new[] { "report.docx", "notes.txt", "a*b.txt" })]
        [InlineData("Name Like 'a\\*b.???'", new[] { "a*b.txt" })]
        [InlineData("Name Like 'image.png'", new[] { "Image.PNG" })]
        [InlineData("Name In ('notes.txt', \"a*b.txt\")", new[] { "notes.txt", "a*b.txt" })]
        [InlineData("NOT NOT Size < 10", new[] { "a*b.txt" })]
        public void RowsOutsideTheFilterAreMarkedDeleted(string filter, string[] expected)
        {
            var table = CreateFiles();

            new SqlTableFilter(CultureInfo.InvariantCulture, false).FilterTable(table, filter);

            Assert.Equal(expected, Remaining(table));
        }

        [Theory]
        [InlineData("Size >")]
        [InlineData("(Size > 1")]
        [InlineData("Size > 1 AND")]
        [InlineData("()")]
        [InlineData("Size ~ 1")]
        public void MalformedFilterIsRejected(string filter)
        {
            var table = CreateFiles();

            Assert.ThrowsAny<Exception>(() => new SqlTableFilter(CultureInfo.InvariantCulture, false).FilterTable(table, filter));
            Assert.Equal(4, Remaining(table).Length);
        }

        [Fact]
        public void SelectColumnsKeepsRequestedColumnsAndRejectsUnknownOnes()
        {
            var table = CreateFiles();
            table.PrimaryKey = new[] { table.Columns["Size"] };

            SqlTableFilter.SelectColumns(table, new[] { "name" });

            Assert.Equal(new[] { "Name" }, table.Columns.Cast<DataColumn>().Select(x => x.ColumnName));
            var error = Assert.Throws<InvalidOperationException>(() => SqlTableFilter.SelectColumns(table, new[] { "Name", "Missing" }));
            Assert.Contains("Missing", error.Message);
        }
    }
}
