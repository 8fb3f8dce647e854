/*
 * Lists table columns as rows of the sys_tablecolumns system table. fO declares twenty-one fixed
 * columns plus any customized ones named by DbOptions.CustomizedSysTableColumns. AY reads the
 * connection's column list once and passes each column through four checks in order:
 * pseudo-column, key-only, then the ColumnName filter's M or g. Each surviving column is written
 * as a row. Connection settings decide whether ordinals come from the driver or are counted per
 * table, and whether the H option is set. Size, scale and precision cells are written only for
 * non-negative values.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
	internal sealed class SysTableColumns : SystemTableBase
	{
		public static readonly int CatalogNameIndex = 0;

		public static readonly int SchemaNameIndex = 1;

		public static readonly int TableNameIndex = 2;

		public static readonly int ColumnNameIndex = 3;

		public static readonly int DataTypeIndex = 4;

		public static readonly int DataTypeNameIndex = 5;

		public static readonly int LengthIndex = 6;

		public static readonly int DisplaySizeIndex = 7;

		public static readonly int NumericScaleIndex = 8;

		public static readonly int IsNullableIndex = 9;

		public static readonly int DescriptionIndex = 10;

		public static readonly int OrdinalIndex = 11;

		public static readonly int IsAutoIncrementIndex = 12;

		public static readonly int IsGeneratedColumnIndex = 13;

		public static readonly int IsReadOnlyIndex = 14;

		public static readonly int IsKeyIndex = 15;

		public static readonly int NumericPrecisionIndex = 16;

		public static readonly int IsHiddenIndex = 17;

		public static readonly int IsArrayIndex = 18;

		public static readonly int IsPseudoColumnIndex = 19;

		public static readonly int IsOdbcTypeCodeIndex = 20;

		public SysTableColumns() : base("sys_tablecolumns")
		{
		}

		public override void fO()
		{
			// Twenty-one fixed columns. Customized columns come after them, so X.Length is 21 plus
			// x.Length, and the slots past index 20 are not assigned in this method.
			this.U = 21;
			this.x = this.L(EvdeFen.Sql.DbOptions.CustomizedSysTableColumns);
			this.X = new EvdeFen.Sql.ColumnInfo[this.U + this.x.Length];
			this.X[CatalogNameIndex] = this.h(CatalogNameIndex, "CatalogName", 255);
			this.X[SchemaNameIndex] = this.h(SchemaNameIndex, "SchemaName", 255);
			this.X[TableNameIndex] = this.h(TableNameIndex, "TableName", 512);
			this.X[ColumnNameIndex] = this.h(ColumnNameIndex, "ColumnName", 512);
			this.X[DataTypeIndex] = this.F(DataTypeIndex, "DataType");
			this.X[DataTypeNameIndex] = this.h(DataTypeNameIndex, "DataTypeName", 32);
			this.X[LengthIndex] = this.F(LengthIndex, "Length");
			this.X[DisplaySizeIndex] = this.F(DisplaySizeIndex, "DisplaySize");
			this.X[NumericScaleIndex] = this.F(NumericScaleIndex, "NumericScale");
			this.X[IsNullableIndex] = this.D(IsNullableIndex, "IsNullable");
			this.X[DescriptionIndex] = this.h(DescriptionIndex, "Description", 1024);
			this.X[OrdinalIndex] = this.F(OrdinalIndex, "Ordinal");
			this.X[IsAutoIncrementIndex] = this.D(IsAutoIncrementIndex, "IsAutoIncrement");
			this.X[IsGeneratedColumnIndex] = this.D(IsGeneratedColumnIndex, "IsGeneratedColumn");
			this.X[IsReadOnlyIndex] = this.D(IsReadOnlyIndex, "IsReadOnly");
			this.X[IsKeyIndex] = this.D(IsKeyIndex, "IsKey");
			this.X[NumericPrecisionIndex] = this.F(NumericPrecisionIndex, "NumericPrecision");
			this.X[IsHiddenIndex] = this.D(IsHiddenIndex, "IsHidden");
			this.X[IsArrayIndex] = this.D(IsArrayIndex, "IsArray");
			// IsPseudoColumn and IsOdbcTypeCode are declared through m with true as the third
			// argument. The other flags use D.
			this.X[IsPseudoColumnIndex] = this.m(IsPseudoColumnIndex, "IsPseudoColumn", true);
			this.X[IsOdbcTypeCodeIndex] = this.m(IsOdbcTypeCodeIndex, "IsOdbcTypeCode", true);
			base.fO();
		}

		public override Ogr<MelmeTro.MIRORELItem> AY(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			rg connection = ((OOO)dataAccess).GetConnection();
			string catalogName = this.W(statement, "CatalogName", parameters);
			string schemaName = this.W(statement, "SchemaName", parameters);
			string tableName = this.W(statement, "TableName", parameters);
			SystemTableBase.xS columnFilter = this.R(statement, "ColumnName", parameters);
			bool pseudoColumnsOnly = Vn.Oc(this.W(statement, "IsPseudoColumn", parameters), false);
			bool keysOnly = Vn.Oc(this.W(statement, "IsKey", parameters), false);
			bool odbcTypeCodes = Vn.Oc(this.W(statement, "IsOdbcTypeCode", parameters), false);
			QL options = new QL()
			{
				x = true,
				r = false,
				g = true,
				E = true
			};
			// H is set only when the ShowAPICallColumn setting is true. Otherwise the option set
			// matches the one sys_keycolumns uses.
			if (connection.IO("ShowAPICallColumn", false))
			{
				options.H = true;
			}
			// NaturalColumnOrdinal is read with true as its default, so ordinals come from the
			// driver unless the setting is turned off.
			bool naturalOrdinal = connection.IO("NaturalColumnOrdinal", true);
			EvdeFen.Sql.ColumnInfo[] columns = null;
			try
			{
				columns = connection.Q(catalogName, schemaName, tableName, options);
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
				connection.n(ErrorMessages.P(exception), 1, "SQL ", "Transc");
			}
			if (columns == null)
			{
				return new Ogr<MelmeTro.MIRORELItem>();
			}
			// The list returned by OEO.D for this table's "PseudoColumns" property is used only in
			// the non-pseudoColumnsOnly branch below.
			Ogr<PseudoColumn> pseudoColumns = OEO.D(connection.GetConnectionProperty("PseudoColumns"), tableName);
			OzO<string, int> ordinals = null;
			if (!naturalOrdinal)
			{
				ordinals = new OzO<string, int>();
			}
			Ogr<MelmeTro.MIRORELItem> rows = new Ogr<MelmeTro.MIRORELItem>();
			nJ typeInfo = connection.L();
			for (int index = 0; index < columns.Length; index++)
			{
				EvdeFen.Sql.ColumnInfo column = columns[index];
				bool isPseudoColumn = Vn.Oc(column.GetExtraInfo("IsPseudoColumn"), false);
				// If the request asks for pseudo columns only, every other column is skipped.
				// Otherwise a pseudo column is kept only when OEO.G returns true for its name
				// against pseudoColumns.
				if (pseudoColumnsOnly)
				{
					if (!isPseudoColumn)
					{
						continue;
					}
				}
				else if (isPseudoColumn && !OEO.G(pseudoColumns, column.GetColumnName()))
				{
					continue;
				}
				// A column counts as a key for the keysOnly check and for display size if GetIsKey
				// is true or its reference passes the Vn.cm check. The IsKey cell written later
				// uses GetIsKey alone.
				bool isKey = column.GetIsKey() || !Vn.cm(column.GetReference());
				if (keysOnly && !isKey)
				{
					continue;
				}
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
				int dataType = column.GetDataType();
				string dataTypeName = nL.o(column, connection.rW());
				int columnSize = column.GetColumnSize();
				int scale = column.GetScale();
				bool isArray = Vn.Oc(column.GetExtraInfo("IsArray"), false);
				TextRow row = new TextRow(this.X.Length);
				row.D(this.X.Length);
				row.xI(CatalogNameIndex, column.GetCatalogName());
				row.xI(SchemaNameIndex, column.GetSchemaName());
				row.xI(TableNameIndex, column.GetTableName());
				row.xI(ColumnNameIndex, column.GetColumnName());
				row.xI(DataTypeIndex, string.Concat(odbcTypeCodes ? this.Q(dataType) : dataType));
				row.xI(DataTypeNameIndex, dataTypeName);
				// A size of -1 leaves Length and DisplaySize unwritten. Otherwise DisplaySize is
				// worked out by typeInfo.IH from the type code, the size and isKey.
				if (columnSize > -1)
				{
					row.xI(LengthIndex, string.Concat(columnSize));
					row.xI(DisplaySizeIndex, string.Concat(typeInfo.IH(dataType, columnSize, isKey)));
				}
				if (scale > -1)
				{
					row.xI(NumericScaleIndex, string.Concat(scale));
				}
				row.xI(IsNullableIndex, string.Concat(column.GetIsNullable()));
				row.xI(DescriptionIndex, column.GetDescription());
				int ordinal = 0;
				// When counting is used, ordinals are zero-based per table key, in the order the
				// columns arrive after filtering. For example, three kept columns of one table get
				// 0, 1 and 2, because each one stores its value and the next adds 1 to it.
				if (!naturalOrdinal)
				{
					string tableKey = OKJ.h(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName());
					if (ordinals.ContainsKey(tableKey))
					{
						ordinal = ordinals.U(tableKey) + 1;
					}
					ordinals.cl(tableKey, ordinal);
				}
				else
				{
					ordinal = column.GetOrdinal();
				}
				row.xI(OrdinalIndex, string.Concat(ordinal));
				row.xI(IsAutoIncrementIndex, string.Concat(column.GetIsAutoIncrement()));
				row.xI(IsGeneratedColumnIndex, string.Concat(column.GetIsDbGenerated()));
				row.xI(IsReadOnlyIndex, string.Concat(column.GetIsReadonly()));
				row.xI(IsKeyIndex, string.Concat(column.GetIsKey()));
				// As with size and scale, a precision of -1 leaves the NumericPrecision cell
				// unwritten.
				if (column.GetPrecision() > -1)
				{
					row.xI(NumericPrecisionIndex, string.Concat(column.GetPrecision()));
				}
				row.xI(IsHiddenIndex, string.Concat(column.GetIsHidden()));
				row.xI(IsArrayIndex, (isArray ? "true" : "false"));
				// The IsOdbcTypeCode cell is not written in this loop. That request value only
				// changes how DataType is written.
				row.xI(IsPseudoColumnIndex, (isPseudoColumn ? "true" : "false"));
				this.E(row, column);
				EJS result = new EJS("", new EIQ(false, MIRORELType.RowScanResult, row, null));
				MelmeTro.MIRORELItem item = new EIx(result, true);
				rows.Add(item);
			}
			return rows;
		}
	}
}
