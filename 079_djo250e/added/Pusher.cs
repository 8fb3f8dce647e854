using System;
namespace djo250e {
	internal partial class GGD {
		/// <summary>The parser of the documents (ColumnMetadataOperation and TableDiscoveryOperation name it so).</summary>
		protected internal JsonDocumentParser dvr {
			get { return parser; }
			set { parser = value; }
		}

		/// <summary>The JSON transformer (ColumnMetadataOperation names it so).</summary>
		protected internal KQ dvs {
			get { return JSONTransformer; }
			set { JSONTransformer = value; }
		}
		/// <summary>The table identification options when none is given: none.</summary>
		public static string ss = "";

		/// <summary>Reads the document at a URI (through the parser or transformer set).</summary>
		public void g(OperationContext context, string uri) {
			pushArgs(context, uri);
		}

		/// <summary>The error the reading met, or null.</summary>
		public LO k {
			get { return pushError; }
		}
		/// <summary>The value ColumnMetadataOperation keeps for a parent path (only whether a path is a parent is read).</summary>
		public static string sv = "";
	}
}
