using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// This class contains the basic construct to perform a query.
	/// </summary>
	internal abstract class CursorFactory {
		/// <summary>
		/// Set by each subclass constructor, since the base class has none.
		/// </summary>
		protected internal CommandContext Context;

		/// <summary>
		/// Get the default execution planner.
		/// </summary>
		/// <param name="request">The read request</param>
		/// <returns>The execution plan</returns>
		internal abstract RowCursor2 Create(ReadRequest request);
	}

	/// <summary>
	/// This class contains constructs that allows getting all data from a single collection.
	/// </summary>
	internal sealed class SingleScanFactory : CursorFactory {
		/// <summary>
		/// One column selector and one ScanState are created per factory and shared by every cursor
		/// it creates.
		/// </summary>
		private readonly ColumnSelector selector;
		private readonly ScanState scanState;

		/// <summary>
		/// The main constructor for a single table.
		/// </summary>
		/// <param name="context">The current connection mgr</param>
		/// <param name="selector">The output fields</param>
		protected internal SingleScanFactory(CommandContext context, ColumnSelector selector) {
			this.Context = context;
			this.selector = selector;
			this.scanState = new ScanState();
		}

		/// <summary>
		/// Get the default execution planner.
		/// </summary>
		/// <param name="request">The read request</param>
		internal override RowCursor2 Create(ReadRequest request) {
			RowCursor2 cursor = new SingleScanCursor(this.Context, request, this.selector, this.scanState);
			return cursor;
		}
	}
	
	/// <summary>
	/// This class contains constructs that allows getting a subset of data or from multiple tables.
	/// </summary>
	internal sealed class MultiScanFactory : CursorFactory {
		private readonly ColumnSelector[] selectors;

		/// <summary>
		/// The main constructor for a native query where the output fields is pre-defined.
		/// </summary>
		/// <param name="context">The connection manager</param>
		/// <param name="selectors">The selected fields</param>
		protected internal MultiScanFactory(CommandContext context, ColumnSelector[] selectors) {
			this.Context = context;
			this.selectors = selectors;
		}

		/// <summary>
		/// Get the default execution planner.
		/// </summary>
		/// <param name="request">The read request</param>
		internal override RowCursor2 Create(ReadRequest request) {
			RowCursor2 cursor = new FieldCursor(this.Context, request, this.selectors);
			return cursor;
		}
	}

	/// <summary>
	/// This class contains constructs for unsupported or unplanned joined tables.
	/// </summary>
	internal sealed class ProjectionFactory : CursorFactory {
		private readonly ColumnSelector rootSelector;
		private readonly ColumnSelector[] selectors;
		private readonly ColumnSelector[] childSelectors;
		private readonly ProjectionSpec spec;

		private ProjectionFactory(CommandContext context, ProjectionSpec spec, ColumnSelector rootSelector, ColumnSelector[] selectors, ColumnSelector[] childSelectors) {
			this.spec = spec;
			this.Context = context;
			this.rootSelector = rootSelector;
			this.selectors = selectors;
			this.childSelectors = childSelectors;
		}

		public ProjectionFactory(CommandContext context, ColumnSelector rootSelector, ColumnSelector[] selectors, ColumnSelector[] childSelectors) : this(context, null, rootSelector, selectors, childSelectors) { }
		/// <summary>
		/// The root selector is taken from the spec, so the spec must not be null here.
		/// </summary>
		public ProjectionFactory(CommandContext context, ProjectionSpec spec, ColumnSelector[] selectors, ColumnSelector[] childSelectors) : this(context, spec, spec.drg, selectors, childSelectors) { }

		/// <summary>
		/// Get the default execution planner.
		/// </summary>
		/// <param name="request">The read request</param>
		internal override RowCursor2 Create(ReadRequest request) {
			RowCursor2 cursor;
			// A nested loader is used only when a spec is present and reports e(); the constructor
			// that takes no spec always gives a plain RowLoader.
			if (null != this.spec && this.spec.e()) {
				cursor = new NestedRowLoader(this.Context, request, this.rootSelector, this.selectors, this.childSelectors);
			} else {
				cursor = new RowLoader(this.Context, request, this.rootSelector, this.selectors, this.childSelectors);
			}
			return cursor;
		}
	}

	/// <summary>
	/// This class contains constructs that will query the schema table.
	/// </summary>
	internal sealed class DefaultFactory : CursorFactory {
		public DefaultFactory(CommandContext context) {
			this.Context = context;
		}

		/// <summary>
		/// Get the default execution planner.
		/// </summary>
		/// <param name="request">The read request</param>
		internal override RowCursor2 Create(ReadRequest request) {
			RowCursor2 cursor = new DefaultCursor(this.Context, request);
			return cursor;
		}
	}
}
