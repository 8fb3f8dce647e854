using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// This class contains the constructs that enables querying from a single table for a native query.
	/// </summary>
	internal sealed class FieldCursor : RowCursor2, DocumentListOptions {
		private readonly DocumentListReader reader;
		private readonly ColumnSelector[] selectors;

		/// <summary>
		/// The main constructor.
		/// </summary>
		/// <param name="context">The command context</param>
		/// <param name="request">The read request</param>
		/// <param name="selectors">The selected fields</param>
		public FieldCursor(CommandContext context, ReadRequest request, ColumnSelector[] selectors) : base(context, request) {
			this.reader = new DocumentListReader(this);
			this.selectors = selectors;
		}

		/// <summary>
		/// Byte-based parsing of the query results.
		/// </summary>
		/// <param name="data">The data to be parsed</param>
		/// <param name="offset">The start of the parsing</param>
		/// <param name="length">The length of the data to be parsed</param>
		public override void WriteBytes(byte[] data, int offset, int length) {
			this.reader.I(data, offset, length);
		}

		public void OnString(string value) { }

		/// <summary>
		/// Populate the result table with the elements that was selected.
		/// </summary>
		/// <param name="name">The end of the document</param>
		public void FlushFields(string name) {
			// A null name marks the end of a top-level document; then the newest element is turned
			// into one row and removed.
			if (null == name) {
				int count = this.reader.t().AK();
				ResponseElement element = this.reader.t().EE(count - 0x01);

				object[] values = new object[selectors.Length];
				foreach (ColumnSelector selector in selectors) {
					RowHelpers.G(values, element, selector, a.h, a.dpt, a.dqf);
				}
				this.r.uY(values);
				// The element is released and taken out of the list so that documents already read
				// do not build up.
				element.b();
				this.reader.t().Remove(element);
			}
		}

		public void OnIntegerString(int value, string name) { }
		public void OnStringInteger(string name, int value) { }
		public void OnInt64(long value) { }
		public void OnInt32(int value) { }
		public void OnNullableDecimal(decimal? value) { }
		public void OnNullableDouble(double? value) { }
		public void OnBoolean(bool value) { }
	}
}
