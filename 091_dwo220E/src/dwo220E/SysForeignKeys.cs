/*
 * Lists foreign-key metadata as rows of the sys_foreignkeys system table. fO declares the twelve
 * fixed columns. AY decides whether the request is for export or import keys and asks the
 * connection for matching ForeignKeyInfo entries. It then drops entries whose catalog or schema
 * fail the M filters and turns each remaining entry into a TextRow wrapped as a RowScanResult
 * item. Each index constant below is both the slot fO fills in X and the cell AY writes with
 * row.xI, so the two stay aligned.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
	internal sealed class SysForeignKeys : SystemTableBase
	{
		/// <summary>
		/// The index constants run from 0 to 11 with no gaps, which fills all twelve fixed slots
		/// counted by U.
		/// </summary>
		public static readonly int CatalogNameIndex = 0;

		public static readonly int SchemaNameIndex = 1;

		public static readonly int TableNameIndex = 2;

		public static readonly int ColumnNameIndex = 3;

		public static readonly int PrimaryKeyNameIndex = 4;

		public static readonly int ForeignKeyNameIndex = 5;

		public static readonly int ReferencedCatalogNameIndex = 6;

		public static readonly int ReferencedSchemaNameIndex = 7;

		public static readonly int ReferencedTableNameIndex = 8;

		public static readonly int ReferencedColumnNameIndex = 9;

		public static readonly int ForeignKeyTypeIndex = 10;

		public static readonly int KeySeqIndex = 11;

		public SysForeignKeys() : base("sys_foreignkeys")
		{
		}

		/// <summary>
		/// Builds the column array before base.fO runs. x is empty here, so X holds exactly U
		/// entries, and each slot is assigned at its own index constant.
		/// </summary>
		public override void fO()
		{
			// Twelve is the count of fixed columns, one per index constant from 0 to 11.
			this.U = 12;
			this.x = new CustomizedColumn[0];
			this.X = new EvdeFen.Sql.ColumnInfo[this.U + this.x.Length];
			this.X[CatalogNameIndex] = this.h(CatalogNameIndex, "CatalogName", 255);
			this.X[SchemaNameIndex] = this.h(SchemaNameIndex, "SchemaName", 255);
			this.X[TableNameIndex] = this.h(TableNameIndex, "TableName", 512);
			this.X[ColumnNameIndex] = this.h(ColumnNameIndex, "ColumnName", 512);
			this.X[PrimaryKeyNameIndex] = this.h(PrimaryKeyNameIndex, "PrimaryKeyName", 255);
			this.X[ForeignKeyNameIndex] = this.h(ForeignKeyNameIndex, "ForeignKeyName", 255);
			this.X[ReferencedCatalogNameIndex] = this.h(ReferencedCatalogNameIndex, "ReferencedCatalogName", 512);
			this.X[ReferencedSchemaNameIndex] = this.h(ReferencedSchemaNameIndex, "ReferencedSchemaName", 512);
			this.X[ReferencedTableNameIndex] = this.h(ReferencedTableNameIndex, "ReferencedTableName", 512);
			this.X[ReferencedColumnNameIndex] = this.h(ReferencedColumnNameIndex, "ReferencedColumnName", 512);
			this.X[ForeignKeyTypeIndex] = this.h(ForeignKeyTypeIndex, "ForeignKeyType", 20);
			this.X[KeySeqIndex] = this.h(KeySeqIndex, "KeySeq");
			// Called last so that the base class sees a fully populated X.
			base.fO();
		}

		public override Ogr<MelmeTro.MIRORELItem> AY(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			rg connection = ((OOO)dataAccess).GetConnection();
			// The ForeignKeyType value is passed through Vn.Fx into a buffer, and the buffer's
			// text replaces it before the direction test.
			string foreignKeyType = this.W(statement, "ForeignKeyType", parameters);
			Ena buffer = new Ena();
			Vn.Fx(foreignKeyType, buffer);
			foreignKeyType = buffer.ToString();
			int direction;
			SystemTableBase.xS catalogFilter;
			SystemTableBase.xS schemaFilter;
			SystemTableBase.xS tableFilter;
			// Only an exact match with FOREIGNKEY_TYPE_EXPORT selects direction 2 and the
			// Referenced* filters. Any other value, including none, falls to direction 1 and the
			// table's own catalog, schema and table filters.
			if (Vn.OQ("FOREIGNKEY_TYPE_EXPORT", foreignKeyType))
			{
				direction = 2;
				catalogFilter = this.R(statement, "ReferencedCatalogName", parameters);
				schemaFilter = this.R(statement, "ReferencedSchemaName", parameters);
				tableFilter = this.R(statement, "ReferencedTableName", parameters);
			}
			else
			{
				direction = 1;
				catalogFilter = this.R(statement, "CatalogName", parameters);
				schemaFilter = this.R(statement, "SchemaName", parameters);
				tableFilter = this.R(statement, "TableName", parameters);
			}
			EvdeFen.Sql.ForeignKeyInfo[] foreignKeys = null;
			try
			{
				// Only the g part of each filter goes to the connection. The M parts are applied
				// afterwards in the loop.
				foreignKeys = connection.X(catalogFilter.g, schemaFilter.g, tableFilter.g, direction);
			}
			catch (Exception exception)
			{
				// With ReportMetadataExceptions unset or false, the error is handed to
				// connection.n and foreignKeys stays null, so the caller gets an empty list
				// instead of an exception.
				if (connection.IO("ReportMetadataExceptions", false))
				{
					throw;
				}
				connection.n(ErrorMessages.P(exception), 1, "SQL ", "Transc");
			}
			if (foreignKeys == null)
			{
				return new Ogr<MelmeTro.MIRORELItem>();
			}
			Ogr<MelmeTro.MIRORELItem> rows = new Ogr<MelmeTro.MIRORELItem>();
			for (int index = 0; index < foreignKeys.Length; index++)
			{
				EvdeFen.Sql.ForeignKeyInfo foreignKey = foreignKeys[index];
				// The catalog is checked against the foreign-key side for imports (direction 1)
				// and the primary-key side for exports (direction 2). A null name on the entry
				// always passes.
				if (catalogFilter.M != null)
				{
					string filteredCatalogName = (direction != 2 ? foreignKey.GetFkCatalogName() : foreignKey.GetPkCatalogName());
					if (filteredCatalogName != null && !Vn.FL(catalogFilter.M, filteredCatalogName))
					{
						continue;
					}
				}
				// Only catalog and schema are rechecked here. The table filter's M is not applied
				// in this loop.
				if (schemaFilter.M != null)
				{
					string filteredSchemaName = (direction != 2 ? foreignKey.GetFkSchemaName() : foreignKey.GetPkSchemaName());
					if (filteredSchemaName != null && !Vn.FL(schemaFilter.M, filteredSchemaName))
					{
						continue;
					}
				}
				TextRow row = new TextRow(this.X.Length);
				row.D(this.X.Length);
				row.xI(CatalogNameIndex, foreignKey.GetFkCatalogName());
				row.xI(SchemaNameIndex, foreignKey.GetFkSchemaName());
				row.xI(TableNameIndex, foreignKey.GetFkTableName());
				row.xI(ColumnNameIndex, foreignKey.GetFkColumnName());
				row.xI(PrimaryKeyNameIndex, foreignKey.GetPkName());
				row.xI(ForeignKeyNameIndex, foreignKey.GetFkName());
				string pkCatalogName = foreignKey.GetPkCatalogName();
				// A null referenced catalog or schema is replaced by the connection's current
				// catalog or schema, so these two cells are filled whenever the connection
				// supplies a value.
				row.xI(ReferencedCatalogNameIndex, (pkCatalogName != null ? pkCatalogName : connection.GetCatalogName()));
				string pkSchemaName = foreignKey.GetPkSchemaName();
				row.xI(ReferencedSchemaNameIndex, (pkSchemaName != null ? pkSchemaName : connection.GetSchemaName()));
				row.xI(ReferencedTableNameIndex, foreignKey.GetPkTableName());
				row.xI(ReferencedColumnNameIndex, foreignKey.GetPkColumnName());
				// Reports the direction that was actually used, so a request with no
				// ForeignKeyType comes back labelled FOREIGNKEY_TYPE_IMPORT.
				row.xI(ForeignKeyTypeIndex, (direction == 2 ? "FOREIGNKEY_TYPE_EXPORT" : "FOREIGNKEY_TYPE_IMPORT"));
				// string.Concat converts the key sequence value to its text form for the text row.
				row.xI(KeySeqIndex, string.Concat(foreignKey.GetKeySeq()));
				// Runs after every fixed cell is set and before the row is wrapped.
				this.E(row, foreignKey);
				EJS result = new EJS("", new EIQ(false, MIRORELType.RowScanResult, row, null));
				MelmeTro.MIRORELItem item = new EIx(result, true);
				rows.Add(item);
			}
			return rows;
		}
	}
}
