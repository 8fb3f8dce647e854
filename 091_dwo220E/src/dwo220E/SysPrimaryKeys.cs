/*
 * Lists primary-key columns as rows of the sys_primarykeys system table. AY passes CatalogName,
 * SchemaName and TableName to connection.C with option c set. It keeps only entries whose column
 * name passes the ColumnName filter and writes one six-cell row per remaining entry.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
	internal sealed class SysPrimaryKeys : SystemTableBase
	{
		public static readonly int CatalogNameIndex = 0;

		public static readonly int SchemaNameIndex = 1;

		public static readonly int TableNameIndex = 2;

		public static readonly int ColumnNameIndex = 3;

		public static readonly int KeySeqIndex = 4;

		public static readonly int KeyNameIndex = 5;

		public SysPrimaryKeys() : base("sys_primarykeys")
		{
		}

		public override void fO()
		{
			// Six fixed columns, with x empty, so X has six slots.
			this.U = 6;
			this.x = new CustomizedColumn[0];
			this.X = new EvdeFen.Sql.ColumnInfo[this.U + this.x.Length];
			this.X[CatalogNameIndex] = this.h(CatalogNameIndex, "CatalogName", 255);
			this.X[SchemaNameIndex] = this.h(SchemaNameIndex, "SchemaName", 255);
			this.X[TableNameIndex] = this.h(TableNameIndex, "TableName", 512);
			this.X[ColumnNameIndex] = this.h(ColumnNameIndex, "ColumnName", 512);
			// KeySeq is declared without a width argument, unlike the named text columns.
			this.X[KeySeqIndex] = this.h(KeySeqIndex, "KeySeq");
			this.X[KeyNameIndex] = this.h(KeyNameIndex, "KeyName", 255);
			base.fO();
		}

		public override Ogr<MelmeTro.MIRORELItem> AY(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			rg connection = ((OOO)dataAccess).GetConnection();
			string catalogName = this.W(statement, "CatalogName", parameters);
			string schemaName = this.W(statement, "SchemaName", parameters);
			string tableName = this.W(statement, "TableName", parameters);
			SystemTableBase.xS columnFilter = this.R(statement, "ColumnName", parameters);
			EvdeFen.Sql.PrimaryKeyInfo[] primaryKeys = null;
			try
			{
				QQ options = new QQ()
				{
					c = true
				};
				primaryKeys = connection.C(catalogName, schemaName, tableName, options);
			}
			catch (SchemaReadException)
			{
				throw;
			}
			catch (Exception exception)
			{
				if (connection.IO("ReportMetadataExceptions", false))
				{
					throw;
				}
				// Here the logged error is tagged "META"/"Schema", not the "SQL "/"Transc" pair
				// the other views use. primaryKeys stays null, so the result is an empty list.
				connection.n(ErrorMessages.P(exception), 1, "META", "Schema");
			}
			if (primaryKeys == null)
			{
				return new Ogr<MelmeTro.MIRORELItem>();
			}
			Ogr<MelmeTro.MIRORELItem> rows = new Ogr<MelmeTro.MIRORELItem>();
			for (int index = 0; index < primaryKeys.Length; index++)
			{
				EvdeFen.Sql.PrimaryKeyInfo primaryKey = primaryKeys[index];
				// With M set, only Vn.FL decides. With M null but g set, the name must pass Vn.OQ
				// against g. With both null, every entry is kept.
				if (columnFilter.M != null)
				{
					if (!Vn.FL(columnFilter.M, primaryKey.GetColumnName()))
					{
						continue;
					}
				}
				else if (columnFilter.g != null && !Vn.OQ(columnFilter.g, primaryKey.GetColumnName()))
				{
					continue;
				}
				TextRow row = new TextRow(this.X.Length);
				row.D(this.X.Length);
				row.xI(CatalogNameIndex, primaryKey.GetCatalogName());
				row.xI(SchemaNameIndex, primaryKey.GetSchemaName());
				row.xI(TableNameIndex, primaryKey.GetTableName());
				row.xI(ColumnNameIndex, primaryKey.GetColumnName());
				// The key sequence number is written as text through string.Concat.
				row.xI(KeySeqIndex, string.Concat(primaryKey.GetKeySeq()));
				row.xI(KeyNameIndex, primaryKey.GetKeyName());
				this.E(row, primaryKey);
				EJS result = new EJS("", new EIQ(false, MIRORELType.RowScanResult, row, null));
				MelmeTro.MIRORELItem item = new EIx(result, true);
				rows.Add(item);
			}
			return rows;
		}
	}
}
