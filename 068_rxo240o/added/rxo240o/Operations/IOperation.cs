namespace rxo240o {
	/// <summary>
	/// An operation of part 068 (a sheet read, write, column or table listing): Ng(context) runs it against the
	/// context's inputs and emits its result records through the context.
	/// </summary>
	internal interface IOperation {
		void Ng(OperationContext context);
	}

	/// <summary>
	/// The receiver of an inner operation's result records (OperationContext.iO): hC(record) is called once per record the inner
	/// operation emits.
	/// </summary>
	internal interface IResultReceiver {
		void hC(OperationRecord result);
	}

	/// <summary>
	/// A set of sheet operations chosen for a connection (OperationFactorySelector): Rh() reads the rows, RC() lists
	/// the columns.
	/// </summary>
	internal interface IOperationFactory {
		IOperation Rh();

		IOperation RC();
	}

	/// <summary>
	/// An entry of a connection's object cache (ConnectionObjectCache) that holds something to release: Nx() releases it.
	/// </summary>
	internal interface ICacheEntry {
		void Nx();
	}
}
