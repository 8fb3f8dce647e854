using System;
using System.Collections.Generic;

namespace cg190q {
	/// <summary>An operation of the provider: I runs it in a context; C names what it answers (null: rows).</summary>
	internal interface IYouTubeOperation {
		void I(OperationContext context);
		string C();
	}

	/// <summary>A taker of the rows an operation writes (SS).</summary>
	internal interface IRowTaker {
		void SS(NamedValueRow row);
	}

	/// <summary>The page provider of a paged request: Sh gives the address of the next page.</summary>
	internal interface IPageProvider {
		void Sh(string nextUrl);
	}

	/// <summary>
	/// The context an operation runs in: its input row (OU; ON reads a value, OK/SO a list value), the output row being
	/// written (OV; Sp sets a value, OD writes it out), and the objects of the run (Oe: "query", "connection", ...).
	/// Rows written out go to the taker given (Cm, Z), else to the rows of the context that started this one (Se), else
	/// to its own rows (Rows).
	/// </summary>
	internal class OperationContext {
		private readonly NamedValueRow input;
		private readonly OperationContext parent;
		private readonly IRowTaker taker;
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private NamedValueRow output = EmptyRowFactory.M();
		public readonly ASI<NamedValueRow> Rows = new ASI<NamedValueRow>();

		public OperationContext(NamedValueRow input) : this(input, null, null) {
		}

		private OperationContext(NamedValueRow input, OperationContext parent, IRowTaker taker) {
			this.input = input ?? EmptyRowFactory.M();
			this.parent = parent;
			this.taker = taker;
		}

		public NamedValueRow OU() { return input; }
		public string ON(string name) { return input.OT(name); }
		public int OK(string name) { return input.OJ(name); }
		public string SO(string name, int index) { return input.mB(name, index); }
		public NamedValueRow OV() { return output; }
		public void Sp(string name, string value) { output.mK(name, value); }

		public void OD() {
			NamedValueRow row = output;
			output = EmptyRowFactory.M();
			if(taker != null) {
				taker.SS(row);
			} else if(parent != null) {
				parent.Write(row);
			} else {
				Rows.Add(row);
			}
		}

		private void Write(NamedValueRow row) {
			if(taker != null) {
				taker.SS(row);
			} else if(parent != null) {
				parent.Write(row);
			} else {
				Rows.Add(row);
			}
		}

		/// <summary>An object of the run (null when none is set here or in the context that started this one).</summary>
		public object Oe(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : parent == null ? null : parent.Oe(name);
		}

		public void Put(string name, object value) { objects[name] = value; }

		/// <summary>Runs an operation on input; the rows it writes are this context's.</summary>
		public void Se(IYouTubeOperation operation, NamedValueRow operationInput) {
			operation.I(new OperationContext(operationInput, this, null));
		}

		/// <summary>Runs an operation on input; the rows it writes go to taker.</summary>
		public void Cm(IYouTubeOperation operation, NamedValueRow operationInput, IRowTaker rowTaker) {
			operation.I(new OperationContext(operationInput, this, rowTaker));
		}

		public void Z(IYouTubeOperation operation, NamedValueRow operationInput, IRowTaker rowTaker, NamedValueRow extra) {
			Cm(operation, operationInput, rowTaker);
		}
	}

	/// <summary>Row helpers of the operations: W copies a row into another, a reads a currency amount, o writes a column's description.</summary>
	internal static class RowHelpers {
		public static void W(NamedValueRow row, NamedValueRow output) {
			TextHelpers.ks(row, output, true);
		}

		/// <summary>An amount without its currency sign and group separators ("$1,234.50" gives "1234.50").</summary>
		public static string a(string amount) {
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			foreach(char c in amount) {
				if(char.IsDigit(c) || c == '.' || c == '-') {
					b.Append(c);
				}
			}
			return b.ToString();
		}

		/// <summary>Writes a column's description (name, type, size, ordinal, table) as a row of the context.</summary>
		public static void o(OperationContext context, EvdeFen.Sql.ColumnInfo column) {
			context.Sp("ColumnName", column.GetColumnName());
			context.Sp("TableName", column.GetTableName());
			context.Sp("DataTypeName", ColumnDescriptions.n(column.GetDataType()));
			context.Sp("Length", column.GetColumnSize().ToString(System.Globalization.CultureInfo.InvariantCulture));
			context.Sp("Ordinal", column.GetOrdinal().ToString(System.Globalization.CultureInfo.InvariantCulture));
			context.OD();
		}
	}
}
