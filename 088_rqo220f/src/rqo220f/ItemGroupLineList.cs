namespace rqo220f {

	internal sealed class ItemGroupLineList : LineListBase {

		internal bool f = false;

		internal ItemGroupLineList(object parent, string a_tag, string a_name, string a_data_name, string attrib_data_name, int type, int data_type, int updatetype) : base(parent, a_tag, a_name, a_data_name, attrib_data_name, type, data_type, updatetype) {
		}

		/// <summary>
		/// Each new line takes the assembly flag as it is now; ns later brings every line into line
		/// with the current flag.
		/// </summary>
		public override void nu(string item_ref) {
			this.y.Add(new ItemGroupLine(item_ref, this.f));
		}

		/// <summary>
		/// Before the base output is built, every line is given the current assembly flag, so lines
		/// added before L was called still match it.
		/// </summary>
		internal override string ns() {
			for (int i = 0; i < this.y.Q(); i++) {
				((ItemGroupLine)this.y.H(i)).G(this.M());
			}
			return base.ns();
		}

		public bool M() {
			return this.f;
		}

		/// <summary>
		/// The request and return tags become ItemInventoryAssemblyLine for assemblies and
		/// ItemGroupLine otherwise.
		/// </summary>
		public void L(bool isAssembly) {
			if (isAssembly) {
				this.r("ItemInventoryAssemblyLine");
				this.G("ItemInventoryAssemblyLine");
			}
			else {
				this.r("ItemGroupLine");
				this.G("ItemGroupLine");
			}
			this.f = isAssembly;
		}

		internal void L(KOf item, bool isAssembly) {
			this.L(isAssembly);
			this.J(item);
		}
	}
}
