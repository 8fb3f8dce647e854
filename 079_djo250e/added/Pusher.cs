using System;
namespace djo250e {
	internal partial class GGD {
		/// <summary>The parser of the documents (GGM and GGz name it so).</summary>
		protected internal GF dvr {
			get { return parser; }
			set { parser = value; }
		}

		/// <summary>The JSON transformer (GGM names it so).</summary>
		protected internal KQ dvs {
			get { return JSONTransformer; }
			set { JSONTransformer = value; }
		}
		public static dynamic ss { get { throw new NotSupportedException("GGD.ss is not here."); } }
		public dynamic g(object p0, object p1) { throw new NotSupportedException("GGD.g is not here."); }
		public dynamic k { get; set; }
		public static dynamic sv { get { throw new NotSupportedException("GGD.sv is not here."); } }
	}
}
