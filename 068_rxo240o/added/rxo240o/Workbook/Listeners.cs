namespace rxo240o {
	/// <summary>
	/// The listener of the read/write workbook engine NWD: Ye(code, text) a formula error, NT(name,
	/// parameter, arguments) a custom function met while calculating.
	/// </summary>
	internal interface NMP {
		void Ye(int code, string text);
		void NT(string name, string parameter, string[] arguments);
	}

	/// <summary>
	/// The listener of the forward-only workbook reader NWl: YD(level, message) an error.
	/// </summary>
	internal interface NMe {
		void YD(int level, string message);
	}

	/// <summary>
	/// The owner of the workbook engine InMemoryWorkbook (NWD); InMemoryWorkbook reports nothing to it.
	/// </summary>
	internal interface NSP {
	}

	/// <summary>
	/// What the forward-only reader engine ForwardOnlyWorkbookReader reports to its owner (NWl): eN(code, text) an error.
	/// </summary>
	internal interface Nhh {
		void eN(int code, string text);
	}
}
