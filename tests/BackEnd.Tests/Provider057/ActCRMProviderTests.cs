using System;
using System.Data.Common;
using System.Diagnostics;
using EvdeFen.Sql;
using ActCRMConnection = System.Data.CData.ActCRM.ActCRMConnection;
using Xunit;

namespace BackEnd.Tests.Provider057
{
    /// <summary>
    /// The Act! CRM provider's parts that run on their own: its licence checks (no runtime key or OEM key passes,
    /// and no licence is installed), its metadata layer over the layer below, its error messages, the columns it
    /// gathers from a condition and its row transforms.
    /// </summary>
    public class ActCRMProviderTests
    {
        [Fact]
        public void ARuntimeKeyIsCheckedWhenTheConnectionIsMadeAndRefused()
        {
            Assert.ThrowsAny<Exception>(() => new ActCRMConnection("URL=http://localhost:1/;User=u;Password=p", "ANY-RUNTIME-KEY"));
        }

        [Fact]
        public void OpeningWithAnOemKeyRunsTheLicenceCheckAndFails()
        {
            ActCRMConnection connection = new ActCRMConnection("URL=http://localhost:1/;User=u;Password=p;OEMKey=ANY-OEM-KEY");
            DbException error = Assert.ThrowsAny<DbException>(() => connection.Open());
            Assert.Contains("license", error.Message, StringComparison.OrdinalIgnoreCase);
            Assert.False(connection.CheckRuntimeLicense);
        }

        /// <summary>The layer below the metadata layer: one table with two columns.</summary>
        private sealed class OneTable : ProxyIDataAccess
        {
            public OneTable() : base(null, null)
            {
            }

            public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
            {
                return new[] { new TableInfo("CData", "ActCRM", "Contacts", "TABLE", null, null, false, null) };
            }

            public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column)
            {
                return new[] { new ColumnInfo("Contacts", null, "Id", null, 12, 36), new ColumnInfo("Contacts", null, "FullName", null, 12, 255) };
            }
        }

        [Fact]
        public void TheMetadataLayerListsTablesAndColumnsFromTheLayerBelowWhenItsCacheIsOff()
        {
            ft220W.ActCRMDataConnection connection = new ft220W.ActCRMDataConnection("ActCRM");
            connection.SetConnectionProperty("CacheMetadataTables", "false");
            connection.SetConnectionProperty("CacheMetadataTableColumns", "false");
            ft220W.MetadataLayer layer = new ft220W.MetadataLayer(connection, new OneTable());

            Assert.Equal("Contacts", Assert.Single(layer.GetTables(null, null, null, null)).GetTableName());
            Assert.Equal(new[] { "Id", "FullName" }, Array.ConvertAll(layer.GetColumns(null, null, "Contacts"), c => c.GetColumnName()));
        }

        [Fact]
        public void ANamedTableIsAppendedFromTheOtherList()
        {
            ft220W.TableInfoComparer tables = new ft220W.TableInfoComparer(new[] { new TableInfo("CData", "ActCRM", "Contacts", "TABLE", null, null, false, null) });
            tables.L(new ft220W.TableInfoComparer(new[] { new TableInfo("CData", "ActCRM", "Notes", "TABLE", null, null, false, null) }), "Notes");
            Assert.Equal(2, tables.v());
            Assert.Equal("Notes", tables.x(1).GetTableName());
        }

        [Fact]
        public void TheJsonReaderRefusesToStartWithoutAContextForItsRows()
        {
            Exception error = Assert.ThrowsAny<Exception>(() => new ft220W.JsonStream(null));
            Assert.Equal("The context must be specified for JsonStream to create items.", error.Message);
        }

        [Fact]
        public void AnErrorOnAClosedConnectionStartsWithTheProvidersMessage()
        {
            DbException error = ft220W.ProviderMessages.Q(201, "SELECT * FROM Contacts");
            Assert.Equal("Cannot execute a command on a closed connection.--SELECT * FROM Contacts", error.Message);
        }

        [Fact]
        public void TheColumnsOfAConditionAreGatheredFromASubqueryThatJoinsTables()
        {
            SqlSelectStatement select = (SqlSelectStatement)SqlParser.Parse("SELECT * FROM Contacts WHERE Id IN (SELECT ContactId FROM ContactNotes JOIN Notes ON ContactNotes.NoteId = Notes.Id)").GetStatement();
            string[] names = Array.ConvertAll(ft220W.TId.E(select.GetCriteria()).x(), c => c.GetColumnName());
            Assert.Contains("ContactId", names);
            Assert.Contains("NoteId", names);
        }

        /// <summary>A result of n rows whose one column holds 0, 1, 2 and so on.</summary>
        private sealed class Numbers : IResultSet
        {
            private readonly int count;
            private int row = -1;

            public Numbers(int count) { this.count = count; }
            public bool Next() { return ++row < count; }
            public bool Previous() { return false; }
            public bool Absolute(int index) { return false; }
            public void Close() { }
            public ColumnInfo[] GetMetadata() { return new[] { new ColumnInfo("N", 4, 10) }; }
            public object GetValue(int index) { return row; }
            public object GetValue(int index, int dataType) { return row; }
            public int GetColumnCount() { return 1; }
            public int GetRowsAffected() { return 0; }
            public void AddNextPageWatcher(INextPageWatcher watcher) { }
        }

        /// <summary>
        /// A row transform that drops every row but the last of count, and notes the stack depth at the first and last
        /// row.
        /// </summary>
        private sealed class KeepLast : ft220W.RowTransform
        {
            private readonly int count;
            public int FirstDepth;
            public int LastDepth;

            public KeepLast(int count) { this.count = count; }

            public override void Sc(TransformEventArgs args)
            {
                int row = (int)args.Row.Values[0];
                LastDepth = new StackTrace().FrameCount;
                if (row == 0)
                {
                    FirstDepth = LastDepth;
                }
                args.TransformedRows = row == count - 1 ? null : new TransformRow[0];
            }
        }

        /// <summary>A row transform that adds a number to the row's value.</summary>
        private sealed class Add : ft220W.RowTransform
        {
            private readonly int amount;

            public Add(int amount) { this.amount = amount; }

            public override void Sc(TransformEventArgs args)
            {
                args.Row.Values[0] = (int)args.Row.Values[0] + amount;
            }
        }

        [Fact]
        public void RowsThatATransformDropsAreSkippedWithoutTheStackGrowingForEach()
        {
            KeepLast transform = new KeepLast(100);
            ft220W.TransformingResultSet rows = new ft220W.TransformingResultSet(transform, null, new Numbers(100));
            Assert.True(rows.Next());
            Assert.Equal(99, rows.GetValue(0));
            Assert.False(rows.Next());
            Assert.Equal(transform.FirstDepth, transform.LastDepth);
        }

        [Fact]
        public void EveryTransformOfAChainChangesTheRows()
        {
            ft220W.TransformingResultSet rows = new ft220W.TransformingResultSet(new ft220W.ChainedTransform(new Add(1), new Add(10)), null, new Numbers(2));
            Assert.True(rows.Next());
            Assert.Equal(11, rows.GetValue(0));
            Assert.True(rows.Next());
            Assert.Equal(12, rows.GetValue(0));
        }
    }
}
