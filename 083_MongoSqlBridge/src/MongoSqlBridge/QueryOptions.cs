/*
 * Holds read settings built from a mode string and a batch size; the batch size starts at 100 and
 * is replaced only by a positive value.
 */
namespace MongoSqlBridge {
	internal class QueryOptions {
		private int batchSize = 0x64;
		private bool recent = true;
		private bool none = false;

		private QueryOptions() {}

		internal static QueryOptions Create(string mode, int batchSize) {
			QueryOptions options = new QueryOptions();
			if (0 < batchSize) {
				options.batchSize = batchSize;
			}
			// A mode matching "None" sets only the none flag and leaves recent true, "Recent"
			// keeps recent true, and any other mode clears recent.
			if (false == StringHelper.fg(mode)) {
				if (StringHelper.lI("None", mode)) {
					options.none = true;
				} else if (StringHelper.lI("Recent", mode)) {
					options.recent = true;
				} else {
					options.recent = false;
				}
			}
			QueryOptions result = options;
			return result;
		}

		public int GetBatchSize() {
			int result = this.batchSize;
			return result;
		}

		public bool GetRecentFlag() {
			bool result = this.recent;
			return result;
		}

		public bool GetNoneFlag() {
			bool result = this.none;
			return result;
		}
	}
}
