using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E {
	/// <summary>
	/// The base of the part's system tables (sys_tablecolumns, sys_indexes, ...): X holds the table's columns (fO fills
	/// them), AY reads its rows; h/F/D/m make a text, number or boolean column; W reads the value a query's WHERE gives
	/// a column (column = value), R its name filter (column LIKE pattern in M, column = name in g).
	/// </summary>
	internal abstract class SystemTableBase {
		/// <summary>A name filter: M a LIKE pattern, g an exact name.</summary>
		internal sealed class xS {
			public string M;
			public string g;
		}

		protected internal ColumnInfo[] X;
		protected internal int U;
		protected internal CustomizedColumn[] x = new CustomizedColumn[0];
		private readonly string name;

		protected SystemTableBase(string name) {
			this.name = name;
		}

		public string GetName() { return name; }

		public ColumnInfo[] GetColumns() {
			if(X == null) {
				fO();
			}
			return X;
		}

		/// <summary>Adds the customized columns after the fixed ones.</summary>
		public virtual void fO() {
			for(int i = 0; i < x.Length; i++) {
				X[U + i] = h(U + i, x[i].Name, 2000);
			}
		}

		public abstract Ogr<MIRORELItem> AY(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters);

		/// <summary>The customized columns the option names; none are set on the part's system tables.</summary>
		protected internal CustomizedColumn[] L(DbOptions option) {
			return new CustomizedColumn[0];
		}

		protected internal ColumnInfo h(int ordinal, string columnName, int size) {
			return new ColumnInfo(ordinal, name, name, columnName, columnName, (int)System.Data.DbType.String, size);
		}

		protected internal ColumnInfo h(int ordinal, string columnName) {
			return h(ordinal, columnName, 2000);
		}

		protected internal ColumnInfo F(int ordinal, string columnName) {
			return new ColumnInfo(ordinal, name, name, columnName, columnName, (int)System.Data.DbType.Int32, 4);
		}

		protected internal ColumnInfo D(int ordinal, string columnName) {
			return new ColumnInfo(ordinal, name, name, columnName, columnName, (int)System.Data.DbType.Boolean, 1);
		}

		/// <summary>A boolean column that only filters (hidden).</summary>
		protected internal ColumnInfo m(int ordinal, string columnName, bool hidden) {
			return new ColumnInfo(ordinal, null, null, name, name, columnName, columnName, (int)System.Data.DbType.Boolean, 1, 0, 0, false, true, hidden, true, true, false, false, null, null, (IList<string>)null);
		}

		/// <summary>The ODBC type code of a DbType code.</summary>
		protected internal int Q(int dataType) {
			switch((System.Data.DbType)dataType) {
				case System.Data.DbType.Int32: return 4;
				case System.Data.DbType.Int64: return -5;
				case System.Data.DbType.Int16: return 5;
				case System.Data.DbType.Boolean: return -7;
				case System.Data.DbType.Double: return 8;
				case System.Data.DbType.Single: return 7;
				case System.Data.DbType.Decimal: return 3;
				case System.Data.DbType.Date: return 91;
				case System.Data.DbType.Time: return 92;
				case System.Data.DbType.DateTime: return 93;
				case System.Data.DbType.Binary: return -2;
				default: return 12;
			}
		}

		/// <summary>Fills the customized columns of a row from the object's extra information.</summary>
		protected internal void E(TextRow row, object source) {
			IExtraInfo info = source as IExtraInfo;
			for(int i = 0; i < x.Length; i++) {
				row.xI(U + i, info == null ? null : info.GetExtraInfo(x[i].Name));
			}
		}

		/// <summary>The value the query's criteria give the column with "=", or null.</summary>
		protected internal string W(SqlQueryStatement statement, string columnName, QueryParameterCollection parameters) {
			SqlCriteria criteria = Find(statement.GetCriteria(), columnName, ComparisonType.EQUAL);
			return criteria == null ? null : Value(criteria.GetRight(), parameters);
		}

		protected internal xS R(SqlQueryStatement statement, string columnName, QueryParameterCollection parameters) {
			xS filter = new xS();
			SqlCriteria like = Find(statement.GetCriteria(), columnName, ComparisonType.LIKE);
			if(like != null) {
				filter.M = Value(like.GetRight(), parameters);
			}
			filter.g = W(statement, columnName, parameters);
			return filter;
		}

		private static SqlCriteria Find(SqlConditionNode node, string columnName, ComparisonType op) {
			if(node is SqlCriteria) {
				SqlCriteria criteria = (SqlCriteria)node;
				return criteria.GetOperator() == op && string.Equals(criteria.GetResolvedLeftName(), columnName, StringComparison.OrdinalIgnoreCase) ? criteria : null;
			}
			if(node is SqlCondition && ((SqlCondition)node).GetLogicOp() == SqlLogicalOperator.And) {
				return Find(((SqlCondition)node).GetLeft(), columnName, op) ?? Find(((SqlCondition)node).GetRight(), columnName, op);
			}
			return null;
		}

		private static string Value(SqlExpression expression, QueryParameterCollection parameters) {
			SqlValueExpression value = expression as SqlValueExpression;
			if(value == null) {
				return null;
			}
			if(value.IsParameter()) {
				QueryParameter parameter = parameters == null ? null : parameters.Get(value.GetParameterName());
				return parameter == null ? null : parameter.GetValueAsString(null);
			}
			return value.GetValue().GetValueAsString(null);
		}
	}

	/// <summary>A customized column of a system table (from the Customized* options).</summary>
	internal sealed class CustomizedColumn {
		public string Name;
	}

	/// <summary>What a row of the runtime holds: a scanned row of cell values.</summary>
	internal enum MIRORELType {
		RowScanResult
	}

	/// <summary>A scanned row and how it was read.</summary>
	internal sealed class EIQ {
		public readonly bool Partial;
		public readonly MIRORELType Type;
		public readonly TextRow Row;
		public readonly object State;

		public EIQ(bool partial, MIRORELType type, TextRow row, object state) {
			Partial = partial;
			Type = type;
			Row = row;
			State = state;
		}
	}

	/// <summary>A named result of a scan.</summary>
	internal sealed class EJS {
		public readonly string Name;
		public readonly EIQ Result;

		public EJS(string name, EIQ result) {
			Name = name;
			Result = result;
		}
	}

	/// <summary>A vector item over a scanned row: its values are the row's cells, by position.</summary>
	internal sealed class EIx : MIRORELItem {
		private readonly EJS result;

		public EIx(EJS result, bool vector) {
			this.result = result;
			UseVectorItem(vector);
		}

		public TextRow GetRow() { return result.Result.Row; }
	}
}
