using EvdeFen.Sql;

namespace rlo220g {
	/// <summary>
	/// The base of the part's operations: the settings (N), the context (F), the statement (m), the table's columns
	/// (k), the connection (g), the criteria reader (c), the row reader (d), the table (t), the connection's settings
	/// for the operation (cuj), the rows it gives back (q), and the request it builds: its address (cuh), method
	/// (cui), the path of its repeated rows (S), and all three as one (y).
	/// </summary>
	internal class OperationBase {
		public jcx N;
		public jlb F;
		public SqlParser m;
		public StatementColumns k;
		public GoogleSheetsConnection g;
		public StatementProcessor c;
		public IOperation d;
		public string t;
		public RequestSettings y = new RequestSettings();
		public PIQ<jcx> q = new PIQ<jcx>();
		public string cuh;
		public string cui = "GET";
		public string S;
		public jDP cuj;

		/// <summary>
		/// Takes the context's settings, connection and statement (its table, or the TableName setting), sets up
		/// the operation's readers (VD) and applies the connection's settings (cuj).
		/// </summary>
		public virtual void Vi(jlb context) {
			F = context;
			N = context.yL();
			g = (GoogleSheetsConnection)context.yc("connection");
			m = (SqlParser)context.yc("query");
			t = m != null ? m.GetStatement().GetTableName() : context.ya("TableName");
			k = new StatementColumns();
			VD();
			if(cuj != null) {
				cuj.pb(context, g, N);
				cuj.Vi();
			}
		}

		public virtual void Vy() {
		}

		public virtual void VD() {
		}

		/// <summary>Runs the request through the row reader with the settings, the rows going to the handler.</summary>
		public void Q(IOperation reader, jcx settings, IRowHandler handler, RequestSettings request) {
			request.Apply(settings);
			F.pi(reader, settings, handler);
		}
	}

	/// <summary>A request's address (DY), path of its repeated rows (k) and method (C); Apply writes them into settings.</summary>
	internal sealed class RequestSettings {
		private string url;
		private string rowPath;
		private string method;

		public void DY(string value) {
			url = value;
		}

		public void k(string value) {
			rowPath = value;
		}

		public void C(string value) {
			method = value;
		}

		public void Apply(jcx settings) {
			settings.qK("url", url);
			settings.qK("repeatElementXpath", rowPath);
			settings.qK("requesttype", method);
		}
	}

	/// <summary>
	/// The connection's settings for an operation (YPO): pb takes the settings (F) and the connection (C), Vi copies
	/// the ones it names; I copies a connection property the settings do not have yet, E one of a list of choices.
	/// e and b are the OAuth client's id and secret, cuf marks the product's own app, u the scope.
	/// </summary>
	internal class jDP {
		protected internal jcx F;
		protected internal GoogleSheetsConnection C;
		protected internal string e;
		protected internal string b;
		protected internal bool cuf;
		protected internal string u;

		public virtual void pb(jlb context, IDataConnection connection, jcx properties) {
			F = properties;
			C = (GoogleSheetsConnection)connection;
		}

		public virtual void Vi() {
		}

		public void I(string name) {
			string value = C.GetConnectionProperty(name);
			if(value != null && F.yM(name) == 0) {
				F.qK(name, value);
			}
		}

		public void E(string name, string choices) {
			I(name);
		}
	}

	/// <summary>
	/// The base of a SELECT on a sheet (SheetSelectOperation): Vs builds the request, VL reads the rows; C writes the request into
	/// the settings. N, m and d are the operation's settings, statement and row reader under the names SheetSelectOperation uses
	/// (SheetRequestBase has methods of those names).
	/// </summary>
	internal class SelectOperationBase : SheetRequestBase, IOperation, IRowHandler {
		protected internal new jcx N;
		protected internal new SqlParser m;
		protected internal new IOperation d;

		public virtual void fp(jlb context) {
			Vi(context);
			N = ((OperationBase)this).N;
			m = ((OperationBase)this).m;
			d = ((OperationBase)this).d;
			Vs();
			VL();
		}

		public virtual void Vs() {
		}

		public virtual void VL() {
		}

		public void C() {
			((OperationBase)this).y.DY(cuh);
			((OperationBase)this).y.k(S);
			((OperationBase)this).y.C(cui);
			((OperationBase)this).y.Apply(N);
		}

		public virtual void fs(jcx row) {
			((OperationBase)this).F.yr();
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>The base of an operation that reads a sheet's rows for its definition (SheetColumnsOperation): Vs builds the request, which then runs.</summary>
	internal class ColumnsOperationBase : SheetRequestBase, IRowHandler {
		public virtual void fp(jlb context) {
			Vi(context);
			Vs();
			((OperationBase)this).y.DY(cuh);
			((OperationBase)this).y.k(S);
			((OperationBase)this).y.C(cui);
			Q(((OperationBase)this).d, ((OperationBase)this).N, this, ((OperationBase)this).y);
		}

		public virtual void Vs() {
		}

		public virtual void fs(jcx row) {
			((OperationBase)this).F.yr();
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>
	/// The base of an INSERT (AppendRowsOperation): as DeleteOperationBase, with a POST, and the rows of another table when the INSERT has a SELECT
	/// (Vy), else its VALUES (VV).
	/// </summary>
	internal abstract class InsertOperationBase : DeleteOperationBase {
		public override void VD(jlb props) {
			Vi(props);
			cui = "POST";
			S = "/";
		}

		public override void Vt() {
			SqlQueryStatement select = ((OperationBase)this).m.GetInsert().GetSelect();
			if(select != null) {
				cut = select.GetTableName();
				W = ((OperationBase)this).g.pu();
				Vy(xa.hw(cut) ? null : W.U(new SqlTable(cut)));
			} else {
				VV();
			}
			if(((OperationBase)this).d != null) {
				((OperationBase)this).y.DY(cuh);
				((OperationBase)this).y.k(S);
				((OperationBase)this).y.C(cui);
				Q(((OperationBase)this).d, ((OperationBase)this).N, this, ((OperationBase)this).y);
			}
			if(W != null) {
				StatementHelper.l(k, W, C);
			} else if(q.qK() > 0) {
				StatementOutcome.x(((OperationBase)this).F, q.qK());
				StatementOutcome.k(((OperationBase)this).F, q);
			} else if(cuu) {
				StatementOutcome.x(((OperationBase)this).F, 1);
			}
		}
	}

	/// <summary>The base of the table listing (ListSheetsOperation): VK and Vu list the tables; l builds a Drive query for names (as SheetRequestBase.l).</summary>
	internal class ListTablesOperationBase : OperationBase, IRowHandler {
		public virtual void fp(jlb context) {
			Vi(context);
			VK();
			Vu();
		}

		public virtual void VK() {
		}

		public virtual void Vu() {
		}

		public virtual void fs(jcx row) {
			F.yr();
		}

		public string l(PIQ<string> names, string query, bool folders) {
			return new SheetRequestBase().l(names, query, folders);
		}
	}

	/// <summary>The base of the connection test (TestConnectionOperation): Vr tests (by default a GET of the address Vb builds).</summary>
	internal class TestConnectionOperationBase : OperationBase {
		public virtual void fp(jlb context) {
			Vi(context);
			Vr();
		}

		public virtual void Vr() {
			Vb();
			N.qK("url", cuh);
			N.qK("requesttype", "GET");
			F.qX(new SheetValuesReader(), N);
		}

		public virtual void Vb() {
		}

		public string fz() {
			return null;
		}
	}

	/// <summary>Marks the DELETE operations.</summary>
	internal interface IDeleteOperation {
	}

	/// <summary>Marks the INSERT operations.</summary>
	internal interface IInsertOperation {
	}
}
