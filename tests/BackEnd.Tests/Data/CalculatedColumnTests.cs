using System.Collections.Generic;
using System.Linq;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.CalculatedColumns;
using Xunit;
using Record = Syrilix.Data.Sdr.Record;

namespace BackEnd.Tests.Data
{
    public class CalculatedColumnTests
    {
        private static Schema CreateSchema()
        {
            var schema = new Schema();
            schema.AddField(new Field("Price", typeof(int)));
            schema.AddField(new Field("Name", typeof(string)));
            return schema;
        }

        private static Record CreateRecord()
        {
            return new Record(new Dictionary<string, object> { { "Price", 21 }, { "Name", "tea" } });
        }

        [Fact]
        public void ExpressionIsCompiledAndEvaluatedAgainstARecord()
        {
            using (var column = new CalculatedColumn { Schema = CreateSchema(), Script = "Price * 2" })
            {
                Assert.True(column.Validate().Success);
                Assert.Equal(42, column.GetValue(CreateRecord()));
                Assert.Equal(typeof(int), column.GetColumnType());
                Assert.True(column.IsReadOnly);
            }
        }

        [Fact]
        public void ScriptWithGetterAndSetterWritesBackIntoTheRecord()
        {
            var script = "get { return Name.ToUpper(); } set { Name = ((string)value).ToLower(); }";
            using (var column = new CalculatedColumn { Schema = CreateSchema(), Script = script })
            {
                var record = CreateRecord();
                Assert.Equal("TEA", column.GetValue(record));

                column.SetValue(record, "COFFEE");

                Assert.Equal("coffee", record["Name"]);
                Assert.False(column.IsReadOnly);
            }
        }

        [Fact]
        public void FieldOfAGenericTypeCompiles()
        {
            var schema = CreateSchema();
            schema.AddField(new Field("Discount", typeof(int?)));
            using (var column = new CalculatedColumn { Schema = schema, Script = "Price - (Discount ?? 0)" })
            {
                var record = CreateRecord();
                record["Discount"] = 1;

                Assert.True(column.Validate().Success);
                Assert.Equal(20, column.GetValue(record));
            }
        }

        [Theory]
        [InlineData("Price * ", 1)]
        [InlineData("Unknown + 1", 1)]
        [InlineData("", 1)]
        [InlineData("set { Name = \"x\"; }", 1)]
        public void InvalidExpressionIsReportedAsError(string script, int line)
        {
            using (var column = new CalculatedColumn { Schema = CreateSchema(), Script = script })
            {
                var results = column.Validate();

                Assert.False(results.Success);
                var error = results.First(x => x.Severity == Severity.Error);
                Assert.Equal(line, error.Line);
                Assert.False(string.IsNullOrEmpty(error.Message));
            }
        }
    }
}
