namespace fm220u {
	/// <summary>The runtime of a platform the provider runs in (YSQ makes one by the platform's name).</summary>
	internal abstract class fD {
	}

	/// <summary>The driver of a platform: the runtime it runs with (YSQ.J).</summary>
	internal sealed class fM {
		internal readonly fD Runtime;

		public fM(fD runtime) {
			Runtime = runtime;
		}
	}

	// The runtimes of the platforms YSQ names: ADO.NET, data hub, API server (OData), sync, connector, Excel, SSIS
	// and BizTalk. No file reads anything from one beyond its kind.

	internal sealed class YSP : fD {
	}

	internal sealed class YSc : fD {
	}

	internal sealed class YSj : fD {
	}

	internal sealed class YSf : fD {
	}

	internal sealed class YSX : fD {
	}

	internal sealed class YSW : fD {
	}

	internal sealed class YST : fD {
	}

	internal sealed class YSb : fD {
	}
}
