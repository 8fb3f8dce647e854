namespace rxo240o {
	/// <summary>
	/// The listener of the read/write workbook engine ReadWriteWorkbookEngine: Ye(code, text) a formula error, NT(name,
	/// parameter, arguments) a custom function met while calculating.
	/// </summary>
	internal interface IReadWriteEngineListener {
		void Ye(int code, string text);
		void NT(string name, string parameter, string[] arguments);
	}

	/// <summary>
	/// The listener of the forward-only workbook reader ForwardOnlyWorkbookEngine: YD(level, message) an error.
	/// </summary>
	internal interface IForwardOnlyEngineListener {
		void YD(int level, string message);
	}

	/// <summary>
	/// The owner of the workbook engine InMemoryWorkbook (ReadWriteWorkbookEngine); InMemoryWorkbook reports nothing to it.
	/// </summary>
	internal interface IInMemoryWorkbookOwner {
	}

	/// <summary>
	/// What the forward-only reader engine ForwardOnlyWorkbookReader reports to its owner (ForwardOnlyWorkbookEngine): eN(code, text) an error.
	/// </summary>
	internal interface IForwardOnlyReaderOwner {
		void eN(int code, string text);
	}
}
