namespace rqo220f {

	/// <summary>
	/// Schema type for BarCode
	/// </summary>
	internal sealed class BarCodeAggregate : AggregateBase {

		internal Kbh c;

		internal KbY P;

		internal KbY l;

		/// <summary>
		/// Initializes a new instance of <see cref="BarCodeAggregate" />.
		/// </summary>
		public BarCodeAggregate(object parent, string tag, string name, int type, int data_type, int update_type) : base(parent, tag, name, type, data_type, update_type) {
			// The three children are placed in a 3-slot list in this order: value,
			// AssignEvenIfUsed, AllowOverride.
			this.c = new Kbh(this, "", "BarCodeValue", "BarCodeValue", 1, 1, 2);
			this.P = new KbY(this, false, "AssignEvenIfUsed", "AssignEvenIfUsed", 1, 1, 2);
			this.l = new KbY(this, false, "AllowOverride", "AllowOverride", 1, 1, 2);
			base.P = new FieldBase[3];
			base.P[this.a++] = this.c;
			base.P[this.a++] = this.P;
			base.P[this.a++] = this.l;
			// The whole barcode element needs protocol 12.0 or higher.
			this.b("12.0");
			base.c();
		}

		/// <summary>
		/// The opening and closing tags are the same for both tag pairs.
		/// </summary>
		public override string nd() {

			return "<BarCode>";
		}

		public override string nm() {

			return "</BarCode>";
		}

		public override string ng() {

			return "<BarCode>";
		}

		public override string nB() {

			return "</BarCode>";
		}

		public void H(string bar_code_value) {
			this.c.G(bar_code_value);
		}

		public void Y(bool assign_even_if_used) {
			this.P.L(assign_even_if_used);
		}

		public void S(bool allow_override) {
			this.l.L(allow_override);
		}

		public string J() {
			return this.c.c();
		}

		public bool S() {
			return this.P.U();
		}

		public bool r() {
			return this.l.U();
		}
	}
}
