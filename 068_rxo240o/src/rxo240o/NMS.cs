/*
 * Plain holder of three public string fields, with no behavior.
 */
namespace rxo240o {
	internal class NMS {
		public string H;
		public string x;
		public string a;
	}
}
