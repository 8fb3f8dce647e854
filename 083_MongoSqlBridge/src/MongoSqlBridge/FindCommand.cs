using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// This class represents a query.
	/// </summary>
	internal sealed class FindCommand : ShellCommandBase {
		private string query;
		private string projection;
		private bool inclusive;

		/// <summary>
		/// The standard constructor.
		/// </summary>
		/// <param name="segments">The list of tables</param>
		/// <param name="filter">The raw data, contains query and projection</param>
		/// <param name="inclusive">Include the entire projection</param>
		public FindCommand(ItemList<string> segments, string filter, bool inclusive) : base(segments) {
			// The query and the projection are both {} when the filter is empty; a third or later
			// top-level part is ignored.
			this.query = "{}";
			this.projection = "{}";
			this.inclusive = inclusive;
			string[] parts = ShellCmdParser.SplitTopLevel(filter);
			if (null != parts) {
				if (1 < parts.Length) {
					this.query = parts[0];
					this.projection = parts[1];
				} else if (0 < parts.Length) {
					this.query = parts[0];
				}
			}
		}

		/// <summary>
		/// An alternative constructor.
		/// </summary>
		/// <param name="segments">The list of tables</param>
		/// <param name="query">The query</param>
		/// <param name="projection">The projection</param>
		public FindCommand(ItemList<string> segments, string query, string projection) : base(segments) {
			this.query = query;
			this.projection = projection;
		}

		public string GetOpenToken() {
			string result = query;
			return result;
		}

		public string GetCloseToken() {
			string result = projection;
			return result;
		}

		/// <summary>
		/// This routine separates the projections.
		/// </summary>
		/// <returns>The projected fields</returns>
		public ItemList<ProjectionField> ParseProjection() {
			// A small state machine: it waits for "{", reads a name up to ":", reads a value, then
			// expects "," or "}".
			int last = projection.Length - 0x01, index = 0x00, stateStart = 0x01, stateName = 0x02, stateValue = 0x03, stateNext = 0x04, stateEnd = 0x05, state = stateStart;
			ProjectionField field = null;
			ItemList<ProjectionField> fields = new ItemList<ProjectionField>();
			while (index <= last) {
				char ch = projection[index];
				if (state == stateStart) {
					if (ch == '{') {
						state = stateName;
					}
				} else if (state == stateName) {
					if (ch == ':') {
						state = stateValue;
					} else if (ch == ',') {
						state = stateNext;
						// The index is stepped back so the comma is handled again in the
						// next-state branch, which stores the field.
						index--;
					} else if (ch == '}') {
						state = stateEnd;
					} else if (null != field || false == char.IsWhiteSpace(ch)) {
						if (null == field) {
							field = new ProjectionField();
						}
						if (null != field) {
							if (ch == '"') {
								// A quote is kept only when the next character is also a quote, so
								// a name in quotes comes out bare.
								if (index + 0x01 <= last && '"' == projection[index + 0x01]) {
									field.FieldName += ch;
								}
							} else {
								field.FieldName += ch;
							}
						}
					}
				} else if (state == stateValue) {
					// Only the first digit of a value is looked at; a value beginning with 0
					// excludes the field, and any other digit keeps it included. A word value
					// such as false excludes the field, and true keeps it included.
					if (char.IsDigit(ch)) {
						if ('0' == ch) {
							field.IsIncluded = false;
						}
						state = stateNext;
					} else if (char.IsLetter(ch)) {
						if ('f' == ch) {
							field.IsIncluded = false;
						}
						while (index + 0x01 <= last && char.IsLetter(projection[index + 0x01])) {
							index++;
						}
						state = stateNext;
					}
				} else if (state == stateNext && false == char.IsWhiteSpace(ch)) {
					ColumnBinder.W(field, "field");
					fields.Add(field);
					field = null;
					if (ch == ',') {
						state = stateName;
					} else if (ch == '}') {
						state = stateEnd;
					} else {
						throw new System.ArgumentException(StringHelper.ra("Invalid projection '{0}'.", projection));
					}
				}
				index++;
			}
			return fields;
		}

		/// <summary>
		/// Include entire projection
		/// </summary>
		/// <returns>Whether the entire projection is included</returns>
		public bool GetInclusive() {
			bool result = inclusive;
			return result;
		}
	}
}
