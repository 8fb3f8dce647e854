/*
 * Lists stored procedure parameters as rows of the sys_procedureparameters system table. AY passes
 * CatalogName, SchemaName and ProcedureName to connection.G with a fixed Qx option set. It filters
 * the returned parameters by name through the ColumnName filter and fills eighteen cells per
 * parameter. Some of these cells come from named extra-info entries instead of the parameter's own
 * getters. The IsOdbcTypeCode value of the request decides whether DataType is written raw or
 * after mapping through Q.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
	internal sealed class SysProcedureParameters : SystemTableBase
	{
		/// <summary>
		/// The parameter name goes in the ColumnName slot, so these views share their column
		/// naming.
		/// </summary>
		public static readonly int CatalogNameIndex = 0;

		public static readonly int SchemaNameIndex = 1;

		public static readonly int ProcedureNameIndex = 2;

		public static readonly int ColumnNameIndex = 3;

		public static readonly int DirectionIndex = 4;

		public static readonly int DataTypeIndex = 5;

		public static readonly int DataTypeNameIndex = 6;

		public static readonly int NumericPrecisionIndex = 7;

		public static readonly int LengthIndex = 8;

		public static readonly int NumericScaleIndex = 9;

		public static readonly int IsNullableIndex = 10;

		public static readonly int IsRequiredIndex = 11;

		public static readonly int IsArrayIndex = 12;

		public static readonly int DescriptionIndex = 13;

		public static readonly int OrdinalIndex = 14;

		public static readonly int ValuesIndex = 15;

		public static readonly int IsOdbcTypeCodeIndex = 16;

		public static readonly int SupportsStreamsIndex = 17;

		public SysProcedureParameters() : base("sys_procedureparameters")
		{
		}

		public override void fO()
		{
			// Eighteen fixed columns, with x empty, so X has eighteen slots.
			this.U = 18;
			this.x = new CustomizedColumn[0];
			this.X = new EvdeFen.Sql.ColumnInfo[this.U + this.x.Length];
			this.X[CatalogNameIndex] = this.h(CatalogNameIndex, "CatalogName", 255);
			this.X[SchemaNameIndex] = this.h(SchemaNameIndex, "SchemaName", 255);
			this.X[ProcedureNameIndex] = this.h(ProcedureNameIndex, "ProcedureName", 512);
			this.X[ColumnNameIndex] = this.h(ColumnNameIndex, "ColumnName", 512);
			// Numeric columns such as Direction, DataType, the size fields and Ordinal are
			// declared through F. The flag columns use D and the text columns use h.
			this.X[DirectionIndex] = this.F(DirectionIndex, "Direction");
			this.X[DataTypeIndex] = this.F(DataTypeIndex, "DataType");
			this.X[DataTypeNameIndex] = this.h(DataTypeNameIndex, "DataTypeName", 32);
			this.X[NumericPrecisionIndex] = this.F(NumericPrecisionIndex, "NumericPrecision");
			this.X[LengthIndex] = this.F(LengthIndex, "Length");
			this.X[NumericScaleIndex] = this.F(NumericScaleIndex, "NumericScale");
			this.X[IsNullableIndex] = this.D(IsNullableIndex, "IsNullable");
			this.X[IsRequiredIndex] = this.D(IsRequiredIndex, "IsRequired");
			this.X[IsArrayIndex] = this.D(IsArrayIndex, "IsArray");
			this.X[DescriptionIndex] = this.h(DescriptionIndex, "Description", 512);
			this.X[OrdinalIndex] = this.F(OrdinalIndex, "Ordinal");
			// Values gets the widest column here, 2000, because it holds the text taken from the
			// parameter's "values" extra info.
			this.X[ValuesIndex] = this.h(ValuesIndex, "Values", 2000);
			// IsOdbcTypeCode is declared through m with true as the third argument, the same way
			// SysTableColumns declares it.
			this.X[IsOdbcTypeCodeIndex] = this.m(IsOdbcTypeCodeIndex, "IsOdbcTypeCode", true);
			this.X[SupportsStreamsIndex] = this.D(SupportsStreamsIndex, "SupportsStreams");
			base.fO();
		}

		/// <summary>
		/// Every driver failure is wrapped in an MIRORELException and rethrown. This view never logs
		/// and continues.
		/// </summary>
		public override Ogr<MelmeTro.MIRORELItem> AY(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			rg connection = ((OOO)dataAccess).GetConnection();
			string catalogName = this.W(statement, "CatalogName", parameters);
			string schemaName = this.W(statement, "SchemaName", parameters);
			string procedureName = this.W(statement, "ProcedureName", parameters);
			SystemTableBase.xS columnFilter = this.R(statement, "ColumnName", parameters);
			// A missing IsOdbcTypeCode value is passed to Vn.Oc with false, and the result is held
			// in odbcTypeCodes.
			bool odbcTypeCodes = Vn.Oc(this.W(statement, "IsOdbcTypeCode", parameters), false);
			// These Qx flags are fixed for every request.
			Qx options = new Qx()
			{
				J = true,
				y = false,
				i = false,
				n = true
			};
			EvdeFen.Sql.SpParameterInfo[] procedureParameters = null;
			try
			{
				procedureParameters = connection.G(catalogName, schemaName, procedureName, options);
			}
			catch (Exception exception)
			{
				throw new MIRORELException("", Vn.yI(exception), exception);
			}
			// A null array from the connection returns an empty list.
			if (procedureParameters == null)
			{
				return new Ogr<MelmeTro.MIRORELItem>();
			}
			Ogr<MelmeTro.MIRORELItem> rows = new Ogr<MelmeTro.MIRORELItem>();
			for (int index = 0; index < procedureParameters.Length; index++)
			{
				EvdeFen.Sql.SpParameterInfo parameter = procedureParameters[index];
				// The row is created before the name filter runs. A parameter that is filtered out
				// just leaves its row unused.
				TextRow row = new TextRow(this.X.Length);
				row.D(this.X.Length);
				// With M set, Vn.FL alone decides. Otherwise, a non-null g must pass Vn.OQ against
				// the parameter name.
				if (columnFilter.M != null)
				{
					if (!Vn.FL(columnFilter.M, parameter.GetParameterName()))
					{
						continue;
					}
				}
				else if (columnFilter.g != null && !Vn.OQ(columnFilter.g, parameter.GetParameterName()))
				{
					continue;
				}
				row.xI(CatalogNameIndex, parameter.GetCatalogName());
				row.xI(SchemaNameIndex, parameter.GetSchemaName());
				row.xI(ProcedureNameIndex, parameter.GetProcedureName());
				row.xI(ColumnNameIndex, parameter.GetParameterName());
				row.xI(DirectionIndex, string.Concat(parameter.GetParamType()));
				// When odbcTypeCodes is true, DataType holds the result of Q applied to the
				// driver's type code. Otherwise it holds the code itself. Either way string.Concat
				// makes it text.
				row.xI(DataTypeIndex, string.Concat(odbcTypeCodes ? this.Q(parameter.GetDataType()) : parameter.GetDataType()));
				row.xI(DataTypeNameIndex, parameter.GetDataTypeName());
				row.xI(NumericPrecisionIndex, string.Concat(parameter.GetPrecision()));
				row.xI(LengthIndex, string.Concat(parameter.GetColumnSize()));
				row.xI(NumericScaleIndex, string.Concat(parameter.GetScale()));
				row.xI(IsNullableIndex, string.Concat(parameter.GetIsNullable()));
				row.xI(IsRequiredIndex, string.Concat(parameter.GetIsRequired()));
				// IsArray and SupportsStreams come from the "IsArray" and "StreamInput" extra-info
				// entries and are always written as the lowercase literals "true" or "false".
				bool isArray = Vn.Oc(parameter.GetExtraInfo("IsArray"), false);
				row.xI(IsArrayIndex, (isArray ? "true" : "false"));
				row.xI(DescriptionIndex, parameter.GetDescription());
				row.xI(OrdinalIndex, string.Concat(parameter.GetOrdinal()));
				// The "values" key is lowercase, unlike the other extra-info keys read here.
				row.xI(ValuesIndex, parameter.GetExtraInfo("values"));
				bool supportsStreams = Vn.Oc(parameter.GetExtraInfo("StreamInput"), false);
				row.xI(SupportsStreamsIndex, (supportsStreams ? "true" : "false"));
				this.E(row, parameter);
				EJS result = new EJS("", new EIQ(false, MIRORELType.RowScanResult, row, null));
				MelmeTro.MIRORELItem item = new EIx(result, true);
				rows.Add(item);
			}
			return rows;
		}
	}
}
