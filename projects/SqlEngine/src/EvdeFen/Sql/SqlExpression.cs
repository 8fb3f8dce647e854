using System;

namespace EvdeFen.Sql {
	/// <summary>
	/// Base of the parsed expressions (values, parameters, columns, operations, sub-queries). Clone gives a deep
	/// copy; ToString the expression as SQL text in the default form.
	/// </summary>
	public abstract class SqlExpression : ISqlCloneable, ISqlElement {
		/// <summary>
		/// The value of a constant expression; an expression that needs a row gives the NULL value.
		/// </summary>
		public virtual SqlValue Evaluate() {
			return SqlValue.GetNullValueInstance();
		}

		/// <summary>Whether the expression has a value without a row (Evaluate): a literal or a bound parameter, and operations of those.</summary>
		public virtual bool IsEvaluatable() {
			return false;
		}

		/// <summary>Hands the expression to a visitor (a column or a criteria node visits itself; others nothing).</summary>
		public virtual void Accept(ISqlQueryVisitor visitor) {
		}

		public virtual object Clone() {
			return MemberwiseClone();
		}

		internal static SqlExpression CloneOf(SqlExpression e) {
			return e == null ? null : (SqlExpression)e.Clone();
		}

		public override string ToString() {
			return new SqlBuilder().BuildExpr(this);
		}
	}
}
