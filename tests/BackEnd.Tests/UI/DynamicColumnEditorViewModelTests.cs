/*
 * Tests the dialog model that edits one dynamic column of a data entity, covering its checks of
 * name and expression and the moment it writes to the column. CreateEditor places the edited
 * column next to another dynamic column named Total and gives the editor a loaded table with the
 * columns Id and Title.
 */
using System;
using System.Data;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.UI;
using Xunit;

namespace BackEnd.Tests.UI
{
    public class DynamicColumnEditorViewModelTests
    {
        /// <summary>
        /// A loader that reports loading as already finished, with an empty table of the given
        /// columns; subscribing to LoadCompleted does nothing and load calls are no-ops.
        /// </summary>
        private sealed class LoadedTable : IEntityDataLoader
        {
            public LoadedTable(params string[] columns)
            {
                Table = new DataTable();
                foreach (var column in columns)
                    Table.Columns.Add(column);
            }

            public event EventHandler LoadCompleted { add { } remove { } }
            public bool ExecutionCompleted => true;
            public ErrorInfo Error => default(ErrorInfo);
            public DataTable Table { get; }
            public bool IsActive => false;
            public void BeginLoadRecords(int recordCount, bool forceCurrentThreadAbort) { }
            public void AbortLoader() { }
            public void Dispose() { }
        }

        private static DynamicColumnEditorViewModel CreateEditor(DynamicColumnDefinition edited)
        {
            var entity = new DataEntityDefinition
            {
                DynamicColumns = new IDynamicColumnDefinition[] { new DynamicColumnDefinition("Total", "[A]+[B]"), edited }
            };
            return new DynamicColumnEditorViewModel(null, entity, EntitySide.Left, edited, new LoadedTable("Id", "Title"));
        }

        [Theory]
        [InlineData("Margin", "[A]-[B]", true, "", "")]
        [InlineData("", "[A]", false, "Name cannot be empty!", "")]
        [InlineData("   ", "[A]", false, "Name cannot consist of only whitespace!", "")]
        [InlineData("Margin", " ", false, "", "Expression cannot consist of only whitespace!")]
        [InlineData("total", "[A]", false, "A column with the name 'total' already exists!", "")]   // another dynamic column, any case
        [InlineData("TITLE", "[A]", false, "A column with the name 'TITLE' already exists!", "")]   // a column of the loaded data
        public void Editing_validates_name_and_expression(string name, string expression, bool valid, string nameMessage, string expressionMessage)
        {
            var editor = CreateEditor(new DynamicColumnDefinition("New Dynamic Column", "[A]"));

            editor.Name = name;
            editor.Expression = expression;

            // Name clashes are found against the other dynamic column and the loaded table's
            // columns regardless of case, as the total and TITLE cases show, and the message
            // quotes the name as typed.
            Assert.Equal(valid, editor.IsValid);
            Assert.Equal(nameMessage, editor.NameValidationText);
            Assert.Equal(expressionMessage, editor.ExpressionValidationText);
        }

        [Fact]
        public void Saving_writes_the_edits_to_the_column_only_then()
        {
            var column = new DynamicColumnDefinition("New Dynamic Column", "[A]");
            var editor = CreateEditor(column);

            editor.Name = "Margin";
            editor.Expression = "[A]-[B]";
            // Setting the properties doesn't touch the column yet.
            Assert.Equal("New Dynamic Column", column.Name);

            editor.SaveChanges();

            Assert.Equal("Margin", column.Name);
            Assert.Equal("[A]-[B]", column.Expression);
            // Unlike the connection view model after saving, the editor still reports IsDirty once
            // SaveChanges has run.
            Assert.True(editor.IsDirty);
        }
    }
}
