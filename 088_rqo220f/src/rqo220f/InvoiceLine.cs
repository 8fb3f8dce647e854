/*
 * Defines the InvoiceLine schema node. It extends the item line base with one more field,
 * LinkToTxn. In nF it lists every field in a fixed 23-slot order and then sets its element names.
 * Four accessors pass strings to and from that LinkToTxn field.
 */
namespace rqo220f {

	/// <summary>
	/// Schema type for InvoiceLine
	/// InvoiceLine
	/// </summary>
	internal sealed class InvoiceLine : ItemLineBase {

		private Kej linkToTxn;

		/// <summary>
		/// Initializes a new instance of <see cref="InvoiceLine" />.
		/// </summary>
		public InvoiceLine() {
			this.O("InvoiceLine", 1, 1, 2);
		}

		/// <summary>
		/// Initializes a new instance of <see cref="InvoiceLine" />.
		/// </summary>
		public InvoiceLine(string parent) {
			this.O("InvoiceLine", 1, 1, 2);
			this.sK(parent);
			this.d = parent;
		}

		/// <summary>
		/// Runs base.nF first so the inherited fields exist before they are placed in P; P keeps
		/// the order of the entries below, with LinkToTxn last.
		/// </summary>
		protected internal override void nF() {
			base.nF();
			this.linkToTxn = new Kej(null, "LinkToTxn", "LinkToTxn", 1, 2, 1);
			this.linkToTxn.b("6.0");
			AggregateBase node = this;
			// a doubles as the write index; the 23 assignments fill P exactly and leave a at 23.
			node.a = 0;
			node.P = new FieldBase[23];
			node.P[node.a++] = ((KGf)this).V;
			node.P[node.a++] = this.V;
			node.P[node.a++] = this.a;
			node.P[node.a++] = ((KGP)this).A;
			node.P[node.a++] = ((KGf)this).J;
			node.P[node.a++] = ((KGf)this).g;
			node.P[node.a++] = this.cyh;
			node.P[node.a++] = this.A;
			node.P[node.a++] = this.j;
			node.P[node.a++] = base.L;
			node.P[node.a++] = this.o;
			node.P[node.a++] = this.y;
			node.P[node.a++] = this.p;
			node.P[node.a++] = this.cye;
			node.P[node.a++] = ((KGP)this).U;
			node.P[node.a++] = this.R;
			node.P[node.a++] = this.cyj;
			node.P[node.a++] = this.cyg;
			node.P[node.a++] = this.cyi;
			node.P[node.a++] = this.n;
			node.P[node.a++] = this.cyk;
			node.P[node.a++] = this.S;
			node.P[node.a++] = this.linkToTxn;
			this.k("InvoiceLine");
			((KGf)this).X("InvoiceLineGroup");
			this.H("InvoiceLineRet");
			((KGf)this).P("InvoiceLineGroupRet");
		}

		/// <summary>
		/// These four accessors all use linkToTxn, so nF must have run before any of them is
		/// called.
		/// </summary>
		public string T() {
			return this.linkToTxn.J();
		}

		public string e() {
			return this.linkToTxn.c();
		}

		public void L(string s) {
			this.linkToTxn.Q(s);
		}

		public void r(string s) {
			this.linkToTxn.S(s);
		}
	}
}
