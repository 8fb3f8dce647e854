/*
 * Lists index metadata as rows of the sys_indexes system table. fO declares ten fixed columns, and
 * AY passes the CatalogName, SchemaName and TableName values to connection.T with a fixed QB
 * option set. Every returned IndexInfo becomes one row, with no filtering afterwards. Non-string
 * values are turned into text with string.Concat before they are stored.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
	internal sealed class SysIndexes : SystemTableBase
	{
		public static readonly int CatalogNameIndex = 0;

		public static readonly int SchemaNameIndex = 1;

		public static readonly int TableNameIndex = 2;

		public static readonly int IndexNameIndex = 3;

		public static readonly int ColumnNameIndex = 4;

		public static readonly int IsUniqueIndex = 5;

		public static readonly int IsPrimaryIndex = 6;

		public static readonly int TypeIndex = 7;

		public static readonly int SortOrderIndex = 8;

		public static readonly int OrdinalPositionIndex = 9;

		public SysIndexes() : base("sys_indexes")
		{
		}

		/// <summary>
		/// X is sized U plus x.Length. With x empty, that is ten slots, filled at the matching
		/// index constants before base.fO runs.
		/// </summary>
		public override void fO()
		{
			this.U = 10;
			this.x = new CustomizedColumn[0];
			this.X = new EvdeFen.Sql.ColumnInfo[this.U + this.x.Length];
			this.X[CatalogNameIndex] = this.h(CatalogNameIndex, "CatalogName", 255);
			this.X[SchemaNameIndex] = this.h(SchemaNameIndex, "SchemaName", 255);
			this.X[TableNameIndex] = this.h(TableNameIndex, "TableName", 512);
			this.X[IndexNameIndex] = this.h(IndexNameIndex, "IndexName", 255);
			this.X[ColumnNameIndex] = this.h(ColumnNameIndex, "ColumnName", 255);
			// IsUnique and IsPrimary are declared through D, while the other columns use h. Keep
			// the same helper if a column moves.
			this.X[IsUniqueIndex] = this.D(IsUniqueIndex, "IsUnique");
			this.X[IsPrimaryIndex] = this.D(IsPrimaryIndex, "IsPrimary");
			// Type and Ordinal_Position are declared without a width argument, unlike the named
			// text columns.
			this.X[TypeIndex] = this.h(TypeIndex, "Type");
			this.X[SortOrderIndex] = this.h(SortOrderIndex, "SortOrder", 255);
			this.X[OrdinalPositionIndex] = this.h(OrdinalPositionIndex, "Ordinal_Position");
			base.fO();
		}

		public override Ogr<MelmeTro.MIRORELItem> AY(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			rg connection = ((OOO)dataAccess).GetConnection();
			string catalogName = this.W(statement, "CatalogName", parameters);
			string schemaName = this.W(statement, "SchemaName", parameters);
			string tableName = this.W(statement, "TableName", parameters);
			// The four QB flags are fixed for every request and do not depend on the statement or
			// its parameters.
			QB options = new QB()
			{
				M = false,
				Q = false,
				e = true,
				b = true
			};
			EvdeFen.Sql.IndexInfo[] indexes = null;
			try
			{
				indexes = connection.T(catalogName, schemaName, tableName, options);
			}
			catch (Exception exception)
			{
				// Every driver failure is wrapped in an MIRORELException and rethrown.
				throw new MIRORELException("", Vn.yI(exception), exception);
			}
			// A null result from the connection gives an empty list rather than an error.
			if (indexes == null)
			{
				return new Ogr<MelmeTro.MIRORELItem>();
			}
			Ogr<MelmeTro.MIRORELItem> rows = new Ogr<MelmeTro.MIRORELItem>();
			for (int index = 0; index < indexes.Length; index++)
			{
				EvdeFen.Sql.IndexInfo indexInfo = indexes[index];
				// Each row is sized to X.Length so that every declared column has a cell, even
				// though only the ten fixed indexes are written.
				TextRow row = new TextRow(this.X.Length);
				row.D(this.X.Length);
				row.xI(CatalogNameIndex, indexInfo.GetCatalogName());
				row.xI(SchemaNameIndex, indexInfo.GetSchemaName());
				row.xI(TableNameIndex, indexInfo.GetTableName());
				row.xI(IndexNameIndex, indexInfo.GetIndexName());
				row.xI(ColumnNameIndex, indexInfo.GetColumnName());
				// string.Concat turns the flag and number values into text, such as a true flag
				// becoming "True".
				row.xI(IsUniqueIndex, string.Concat(indexInfo.GetIsUnique()));
				row.xI(IsPrimaryIndex, string.Concat(indexInfo.GetIsprimary()));
				row.xI(TypeIndex, string.Concat(indexInfo.GetType()));
				row.xI(SortOrderIndex, indexInfo.GetSortOrder());
				row.xI(OrdinalPositionIndex, string.Concat(indexInfo.GetOrdinal()));
				EJS result = new EJS("", new EIQ(false, MIRORELType.RowScanResult, row, null));
				MelmeTro.MIRORELItem item = new EIx(result, true);
				rows.Add(item);
			}
			return rows;
		}
	}
}
