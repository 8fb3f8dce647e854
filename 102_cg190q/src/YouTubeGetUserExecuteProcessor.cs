/*
 * Streams rows from an inner operation and derives column descriptions from the first page. Jce.I
 * resolves the table name from the parsed query or from "TableName", reads "PageSize" from the
 * connection (default 100), and runs the operation from c() with itself as the row taker. SS
 * buffers rows until pageSize of them have arrived. Flush then writes the column descriptions
 * detected from the buffer, then the buffered rows, and every later row goes out directly. A final
 * Flush covers runs shorter than one page.
 */
using System;

using EvdeFen.Sql;

namespace cg190q {
    internal abstract class Jce : IYouTubeOperation, IRowTaker {
        private ASI<NamedValueRow> pendingRows;
        private int pageSize;
        private int rowCount;
        private OperationContext context;
        private bool columnsWritten;
        private string tableName;
        public abstract IYouTubeOperation c();
        public void I(OperationContext request) {
            EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)request.Oe("query");
            YouTubeDataConnection connection = (YouTubeDataConnection)request.Oe("connection");
            // Without a "query" parser, the name comes from the "TableName" value.
            tableName = parser == null ? request.ON("TableName") : parser.GetStatement().GetTableName();
            columnsWritten = false;
            context = request;
            this.pendingRows = new ASI<NamedValueRow>();
            this.pageSize = connection.L("PageSize", 100);
            if (!TextHelpers.tk(request.ON("rows@next"))) {
                // Starting above pageSize sends every row out at once; the first Flush then finds
                // the buffer empty, so no column rows come from detection.
                this.rowCount = this.pageSize + 1;
                request.Z(c(), request.OU(), (IRowTaker)this, (NamedValueRow)null);
            } else {
                request.Z(c(), request.OU(), (IRowTaker)this, (NamedValueRow)null);
                // Example: with pageSize 100 and 250 rows, rows 1 to 100 are buffered, the 101st
                // triggers the Flush and is written, the rest follow directly, and this Flush
                // finds only an empty buffer. With 40 rows, this Flush writes the columns and all
                // 40 rows.
                Flush();
            }
        }
        public string C() {
            string result = null;
            return result;
        }
        public void SS(NamedValueRow row) {
            // Once the count reaches pageSize, each arriving row is written after any buffered
            // rows, so the order is kept.
            if (this.rowCount >= this.pageSize) {
                Flush();
                WriteRow(row);
            } else {
                this.pendingRows.Add(row);
            }
            // The count includes rows that were written directly.
            this.rowCount++;
        }
        private void WriteColumns() {
            if (!columnsWritten) {
                ColumnTypeDetector detector = new ColumnTypeDetector();
                AVz<NamedValueRow> rows = this.pendingRows.P();
                try {
                    while (rows.MoveNext()) {
                        NamedValueRow row = rows.Current;
                        string[] names = row.Op();
                        for (int index = 0; index < names.Length; index++) {
                            string name = names[index];
                            detector.AO(name, row.OT(name));
                        }
                    }
                } finally {
                    if (rows != null) {
                        ((IDisposable)rows).Dispose();
                    }
                }
                // Ordinals start at 0 and skip "rows@next", which gets no column.
                int ordinal = 0;
                AVz<string> columns = detector.H().P();
                try {
                    while (columns.MoveNext()) {
                        string column = columns.Current;
                        if (!TextHelpers.ED(column, "rows@next")) {
                            // Each column's type name comes from ColumnDescriptions.a applied to
                            // detector.R, and detector.f supplies the last argument.
                            RowHelpers.o(context, new EvdeFen.Sql.ColumnInfo(ordinal++, tableName, tableName, column, column, ColumnDescriptions.a(detector.R(column)), detector.f(column)));
                        }
                    }
                } finally {
                    if (columns != null) {
                        ((IDisposable)columns).Dispose();
                    }
                }
            }
            // The flag is set even when the buffer was empty, so columns are written at most once
            // per run.
            columnsWritten = true;
        }
        private void Flush() {
            WriteColumns();
            WriteRows();
        }
        private void WriteRows() {
            AVz<NamedValueRow> rows = this.pendingRows.P();
            try {
                while (rows.MoveNext()) {
                    NamedValueRow row = rows.Current;
                    WriteRow(row);
                }
            } finally {
                if (rows != null) {
                    ((IDisposable)rows).Dispose();
                }
            }
            // Clearing after writing keeps later Flush calls from repeating rows.
            this.pendingRows.Clear();
        }
        private void WriteRow(NamedValueRow row) {
            context.OV().pw(null);
            context.OV().pC(true);
            // The output row takes the source row's name map and values before it is committed.
            context.OV().pU(row.Oy());
            context.OV().pV(row.Or());
            context.OD();
        }
        protected Jce() {
        }
    }
    internal class JcI {
        public JcI() {
        }
    }
}
