/*
 * Lists the key columns and foreign-key columns of a table as rows of the sys_keycolumns system
 * table. AY first returns nothing for temp tables. It then reads the IsKey and IsForeignKey values
 * to decide which of two passes to run. The key pass takes columns from connection.Q, keeps those
 * with GetIsKey set, and applies the ColumnName filter. The foreign-key pass takes
 * import-direction entries from connection.X. Both passes append to one shared list, and a failure
 * in either pass is logged without discarding rows the other pass already added.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
	internal sealed class SysKeyColumns : SystemTableBase
	{
		/// <summary>
		/// These constants index both X in fO and the cells written in AY. Key rows and foreign-key
		/// rows share this single layout.
		/// </summary>
		public static readonly int CatalogNameIndex = 0;

		public static readonly int SchemaNameIndex = 1;

		public static readonly int TableNameIndex = 2;

		public static readonly int ColumnNameIndex = 3;

		public static readonly int IsKeyIndex = 4;

		public static readonly int IsForeignKeyIndex = 5;

		public static readonly int PrimaryKeyNameIndex = 6;

		public static readonly int ForeignKeyNameIndex = 7;

		public static readonly int ReferencedCatalogNameIndex = 8;

		public static readonly int ReferencedSchemaNameIndex = 9;

		public static readonly int ReferencedTableNameIndex = 10;

		public static readonly int ReferencedColumnNameIndex = 11;

		public SysKeyColumns() : base("sys_keycolumns")
		{
		}

		public override void fO()
		{
			// Twelve fixed columns, with x empty, so X has exactly twelve slots.
			this.U = 12;
			this.x = new CustomizedColumn[0];
			base.X = new EvdeFen.Sql.ColumnInfo[this.U + this.x.Length];
			base.X[CatalogNameIndex] = this.h(CatalogNameIndex, "CatalogName", 255);
			base.X[SchemaNameIndex] = this.h(SchemaNameIndex, "SchemaName", 255);
			base.X[TableNameIndex] = this.h(TableNameIndex, "TableName", 512);
			base.X[ColumnNameIndex] = this.h(ColumnNameIndex, "ColumnName", 512);
			base.X[IsKeyIndex] = this.D(IsKeyIndex, "IsKey");
			base.X[IsForeignKeyIndex] = this.D(IsForeignKeyIndex, "IsForeignKey");
			base.X[PrimaryKeyNameIndex] = this.h(PrimaryKeyNameIndex, "PrimaryKeyName", 255);
			base.X[ForeignKeyNameIndex] = this.h(ForeignKeyNameIndex, "ForeignKeyName", 255);
			base.X[ReferencedCatalogNameIndex] = this.h(ReferencedCatalogNameIndex, "ReferencedCatalogName", 512);
			base.X[ReferencedSchemaNameIndex] = this.h(ReferencedSchemaNameIndex, "ReferencedSchemaName", 512);
			base.X[ReferencedTableNameIndex] = this.h(ReferencedTableNameIndex, "ReferencedTableName", 512);
			base.X[ReferencedColumnNameIndex] = this.h(ReferencedColumnNameIndex, "ReferencedColumnName", 512);
			base.fO();
		}

		public override Ogr<MelmeTro.MIRORELItem> AY(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			rg connection = ((OOO)dataAccess).GetConnection();
			string catalogName = this.W(statement, "CatalogName", parameters);
			string schemaName = this.W(statement, "SchemaName", parameters);
			string tableName = this.W(statement, "TableName", parameters);
			Ogr<MelmeTro.MIRORELItem> rows = new Ogr<MelmeTro.MIRORELItem>();
			// A table name for which Vn.cm is false and IsTempTable is true ends the call with the
			// empty list, before any connection call is made.
			if (!Vn.cm(tableName) && EvdeFen.Sql.SqlUtilities.IsTempTable(tableName))
			{
				return rows;
			}
			SystemTableBase.xS columnFilter = this.R(statement, "ColumnName", parameters);
			string isForeignKeyValue = this.W(statement, "IsForeignKey", parameters);
			string isKeyValue = this.W(statement, "IsKey", parameters);
			bool includeForeignKeys = true;
			bool includeKeys = true;
			// The four cases are: both values given, each parsed with false as Vn.Oc's second
			// argument; only IsForeignKey given, which turns key rows off; only IsKey given, which
			// turns foreign-key rows off and passes true as the second argument; neither given,
			// which leaves both passes on.
			if (isForeignKeyValue != null && isKeyValue != null)
			{
				includeForeignKeys = Vn.Oc(isForeignKeyValue, false);
				includeKeys = Vn.Oc(isKeyValue, false);
			}
			else if (isForeignKeyValue != null && isKeyValue == null)
			{
				includeForeignKeys = Vn.Oc(isForeignKeyValue, false);
				includeKeys = false;
			}
			else if (isForeignKeyValue == null && isKeyValue != null)
			{
				includeForeignKeys = false;
				includeKeys = Vn.Oc(isKeyValue, true);
			}
			if (includeKeys)
			{
				// Uses the same QL flag set that sys_tablecolumns starts from, so key detection
				// matches that view.
				QL options = new QL()
				{
					x = true,
					r = false,
					g = true,
					E = true
				};
				try
				{
					EvdeFen.Sql.ColumnInfo[] columns = connection.Q(catalogName, schemaName, tableName, options);
					// A null array from connection.Q ends the loop at once, because the null check
					// is part of the loop condition.
					for (int index = 0; columns != null && index < columns.Length; index++)
					{
						EvdeFen.Sql.ColumnInfo column = columns[index];
						if (!column.GetIsKey())
						{
							continue;
						}
						// When the filter's M is set, it alone decides. Only when M is null is the
						// column name compared with g through Vn.OQ.
						if (columnFilter.M != null)
						{
							if (!Vn.FL(columnFilter.M, column.GetColumnName()))
							{
								continue;
							}
						}
						else if (columnFilter.g != null && !Vn.OQ(columnFilter.g, column.GetColumnName()))
						{
							continue;
						}
						TextRow row = new TextRow(base.X.Length);
						row.D(base.X.Length);
						row.xI(CatalogNameIndex, column.GetCatalogName());
						row.xI(SchemaNameIndex, column.GetSchemaName());
						row.xI(TableNameIndex, column.GetTableName());
						row.xI(ColumnNameIndex, column.GetColumnName());
						row.xI(IsKeyIndex, "true");
						row.xI(IsForeignKeyIndex, "false");
						// PrimaryKeyName is written only when the extra info passes the Vn.cm
						// check. Otherwise the cell keeps whatever row.D left there.
						string primaryKeyName = column.GetExtraInfo("PrimaryKeyName");
						if (!Vn.cm(primaryKeyName))
						{
							row.xI(PrimaryKeyNameIndex, primaryKeyName);
						}
						// A key row has no foreign-key side, so the name and all four referenced
						// cells are set to null explicitly.
						row.xI(ForeignKeyNameIndex, null);
						row.xI(ReferencedCatalogNameIndex, null);
						row.xI(ReferencedSchemaNameIndex, null);
						row.xI(ReferencedTableNameIndex, null);
						row.xI(ReferencedColumnNameIndex, null);
						this.E(row, column);
						EJS result = new EJS("", new EIQ(false, MIRORELType.RowScanResult, row, null));
						MelmeTro.MIRORELItem item = new EIx(result, true);
						rows.Add(item);
					}
				}
				catch (Exception exception)
				{
					// The error is logged and the method goes on to the foreign-key pass, so key
					// rows already added are still returned.
					connection.n(ErrorMessages.P(exception), 1, "SQL ", "Transc");
				}
			}
			if (includeForeignKeys)
			{
				try
				{
					// Direction 1 is the same value sys_foreignkeys uses for import keys.
					// Foreign-key rows are not checked against columnFilter.
					EvdeFen.Sql.ForeignKeyInfo[] foreignKeys = connection.X(catalogName, schemaName, tableName, 1);
					for (int index = 0; foreignKeys != null && index < foreignKeys.Length; index++)
					{
						EvdeFen.Sql.ForeignKeyInfo foreignKey = foreignKeys[index];
						TextRow row = new TextRow(base.X.Length);
						row.D(base.X.Length);
						row.xI(CatalogNameIndex, foreignKey.GetFkCatalogName());
						row.xI(SchemaNameIndex, foreignKey.GetFkSchemaName());
						row.xI(TableNameIndex, foreignKey.GetFkTableName());
						row.xI(ColumnNameIndex, foreignKey.GetFkColumnName());
						row.xI(IsKeyIndex, "false");
						row.xI(IsForeignKeyIndex, "true");
						row.xI(PrimaryKeyNameIndex, foreignKey.GetPkName());
						row.xI(ForeignKeyNameIndex, foreignKey.GetFkName());
						string pkCatalogName = foreignKey.GetPkCatalogName();
						// The referenced catalog and schema fall back to the connection's current
						// values when the entry has none, as in sys_foreignkeys.
						row.xI(ReferencedCatalogNameIndex, (pkCatalogName != null ? pkCatalogName : connection.GetCatalogName()));
						string pkSchemaName = foreignKey.GetPkSchemaName();
						row.xI(ReferencedSchemaNameIndex, (pkSchemaName != null ? pkSchemaName : connection.GetSchemaName()));
						row.xI(ReferencedTableNameIndex, foreignKey.GetPkTableName());
						row.xI(ReferencedColumnNameIndex, foreignKey.GetPkColumnName());
						this.E(row, foreignKey);
						EJS result = new EJS("", new EIQ(false, MIRORELType.RowScanResult, row, null));
						MelmeTro.MIRORELItem item = new EIx(result, true);
						rows.Add(item);
					}
				}
				catch (Exception exception)
				{
					// A failure here also leaves every row added so far in the returned list.
					connection.n(ErrorMessages.P(exception), 1, "SQL ", "Transc");
				}
			}
			return rows;
		}
	}
}
