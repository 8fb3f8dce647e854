/*
 * A line list whose entries are KOi items: each added reference becomes one KOi, and ns joins
 * every entry's v() text in list order.
 */
namespace rqo220f {

	internal sealed class KiP : LineListBase {

		internal KiP(object parent, string a_tag, string a_name, string a_data_name, string attrib_data_name, int type, int data_type, int updatetype) : base(parent, a_tag, a_name, a_data_name, attrib_data_name, type, data_type, updatetype) {
		}

		public override void nu(string item_ref) {
			this.y.Add(new KOi(item_ref));
		}

		internal override string ns() {
			// An empty list yields an empty string.
			string result = "";
			for (int i = 0; i < this.y.Q(); i++) {
				result += ((KOi)this.y.H(i)).v();
			}
			return result;
		}
	}
}
