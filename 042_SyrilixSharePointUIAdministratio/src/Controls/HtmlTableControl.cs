/*
 * Renders a DataTable as an ASP.NET Table child control, with a header row built from the column
 * captions and then one row per data row. Cell text is HTML-encoded, and null or DBNull values
 * leave the cell empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Web.UI.WebControls;
using Syrilix.SharePoint.UI.Administration.Lists.DataConversion;

namespace Syrilix.SharePoint.UI.Administration.Lists.Controls
{
    public class HtmlTableControl : Control
    {
        /// <summary>
        /// Read only when child controls are created, so rows added to the table before then are
        /// rendered. Its column order sets the cell order in every row.
        /// </summary>
        private readonly DataTable _sourceTable;

        public HtmlTableControl(DataTable sourceTable)
        {
            _sourceTable = sourceTable;
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            Controls.Add(GetResultHtmlTable());
        }

        private Table GetResultHtmlTable()
        {
            Table resultTable = new Table();
            resultTable.Rows.Add(GetTableHeaderRow());
            // Alternation counts data rows only, because the header was added first. Index 0, the
            // first data row, gets "alternate", and so do rows 2, 4 and so on.
            for (int i = 0; i < _sourceTable.Rows.Count; i++)
            {
                TableRow row = GetTableRow(_sourceTable.Rows[i]);
                if (i % 2 == 0)
                {
                    row.CssClass = "alternate";
                }
                
                resultTable.Rows.Add(row);
            }

            resultTable.CellPadding = 0;
            resultTable.CellSpacing = 0;
            return resultTable;
        }

        private TableRow GetTableRow(DataRow sourceRow)
        {
            TableRow resultRow = new TableRow();
            for (int i = 0; i < sourceRow.Table.Columns.Count; i++)
            {
                // The DataRow indexer returns object, so the object overload of GetTableCell is
                // chosen here, even when a value is a string.
                resultRow.Cells.Add(GetTableCell(sourceRow[i]));
            }
            return resultRow;
        }

        private TableCell GetTableCell(object value)
        {
            TableCell result = new TableCell {Wrap = false};
            // DBNull is checked separately because a DBNull value is not null and its ToString
            // gives an empty string.
            if (value != null && !(value is DBNull))
            {
                result.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(value.ToString())));
            }

            return result;
        }

        private TableCell GetTableCell(BDLCField bdlcField)
        {
            TableCell result = new TableCell {Wrap = false};
            // Unlike the object overload, the text from ToString is added as it is, without HTML
            // encoding.
            result.Controls.Add(new LiteralControl(bdlcField.ToString()));
            return result;
        }

        private TableCell GetTableCell(string field)
        {
            TableCell result = new TableCell {Wrap = false};
            result.Controls.Add(new LiteralControl(field));
            return result;
        }

        private TableHeaderRow GetTableHeaderRow()
        {
            TableHeaderRow headerRow = new TableHeaderRow();
            foreach (DataColumn column in _sourceTable.Columns)
            {
                headerRow.Cells.Add(GetTableHeaderCell(column.Caption));
            }

            return headerRow;
        }

        private TableHeaderCell GetTableHeaderCell(string Heading)
        {
            TableHeaderCell headerCell = new TableHeaderCell();
            // Column captions are HTML-encoded, so markup in a caption is rendered as text.
            headerCell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(Heading)));

            return headerCell;
        }
    }
}
