using System;

namespace bj220w {
    /// <summary>
    /// System table listing schema files on disk for the catalog, schema and name given in the
    /// query criteria.
    /// </summary>
    internal sealed class SchemaFilesTable : VNL {

        #region Constants & Read-only Variables
        public static readonly int g = 0;
        public static readonly int Y = 1;
        public static readonly int l = 2;
        public static readonly int x = 3;
        public static readonly int J = 4;
        #endregion

        public SchemaFilesTable()
            : base("sys_schema_files") {
        }
        public override void un() {
            bhn = 5; // NOTE: Properties must be set: FieldCount, and Fields
            s = new SystemTableColumn[0];
            bhm = new EvdeFen.Sql.ColumnInfo[bhn + s.Length];
            bhm[SchemaFilesTable.g] = K(SchemaFilesTable.g, "CatalogName", 255);
            bhm[SchemaFilesTable.Y] = K(SchemaFilesTable.Y, "SchemaName", 255);
            bhm[SchemaFilesTable.l] = K(SchemaFilesTable.l, "Name", 255);
            bhm[SchemaFilesTable.x] = K(SchemaFilesTable.x, "Type", 255);
            bhm[SchemaFilesTable.J] = K(SchemaFilesTable.J, "Location", 2000);
            base.un();
        }
        public override VBA<ValueRow> gx(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement query, EvdeFen.Sql.QueryParameterCollection parameters) {
            DataConnectionBase connection = (DataConnectionBase)((IDataConnectionSource)dataAccess).GetConnection();

            String catalog = h(query, "CatalogName", parameters);
            String schema = h(query, "SchemaName", parameters);
            String tableName = h(query, "Name", parameters);
            KA options = new KA();
            // Catalog schemas are expanded unless the connection option says otherwise; table
            // sorting follows the global SortTables setting, defaulting to true.
            options.C = connection.gv(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
            options.v = false;
            options.D = true;
            options.L = true;
            options.K = Oyc.cqk.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.SortTables, true);
            EvdeFen.Sql.TableInfo[] tables;
            try {
                tables = connection.l(catalog, schema, tableName, null, options);
            }
            catch (Exception ex) {
                throw new uT("", gp.mh(ex), ex);
            }
            // A null listing gives an empty table rather than an error.
            if (tables == null) {
                return new VBA<ValueRow>();
            }
            VBA<ValueRow> rows = new VBA<ValueRow>();
            for (int i = 0; i < tables.Length; i++) {
                EvdeFen.Sql.TableInfo table = tables[i];
                string location = table.GetExtraInfo("Location");

                // Tables without a Location are not backed by a file and are skipped.
                if (gp.Va(location)) {
                    continue;
                }

                NDI row = new NDI(bhm.Length);
                row.r(bhm.Length);
                row.i(SchemaFilesTable.g, table.GetCatalogName());
                row.i(SchemaFilesTable.Y, table.GetSchemaName());
                row.i(SchemaFilesTable.l, table.GetTableName());
                row.i(SchemaFilesTable.x, table.GetTableType());
                row.i(SchemaFilesTable.J, location);
                ValueRow record = new NLW(new NIF("", new NLR(false, T, row, null)), true);
                rows.Add(record);

            }
            return rows;
        }
    }
}
