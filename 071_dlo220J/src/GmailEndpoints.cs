/*
 * Maps a table name and a statement kind to the Gmail REST paths that can serve that statement,
 * relative to the API base that the operations prepend. The names users, labels, filters,
 * messages, threads, history and attachments each have their own paths for each statement kind.
 * Any other name, such as a label's view, falls back to the message paths. A null return means the
 * pair has no endpoint. Placeholders such as {id}, {threadId} and {messageId} stay in the paths
 * for the request analyzer to fill from its parameters.
 */
using EvdeFen.Sql;
using dlo220J;
namespace dlo220J {
	class GmailEndpoints {
		/// <summary>
		/// Each name is tested with TextHelpers.Lr, and a match returns at once. A known name whose
		/// statement kind has no case falls through its switch to the list check below. For
		/// example, UPDATE on labels reaches that check and returns null.
		/// </summary>
		public static string[] l(StatementType st, string tableName) {
			string[] endpoints;
			if (TextHelpers.Lr(tableName, "users")) {
				switch (st) {
					case StatementType.SELECT:
						return new string[] { "users/me/profile" };
				}
			}
			if (TextHelpers.Lr(tableName, "labels")) {
				switch (st) {
					case StatementType.SELECT:
						return new string[] { "users/me/labels", "users/me/labels/{id}" };
					case StatementType.INSERT:
						return new string[] { "users/me/labels" };
					case StatementType.DELETE:
						return new string[] { "users/me/labels/{id}" };
				}
			}
			if (TextHelpers.Lr(tableName, "filters")) {
				switch (st) {
					case StatementType.SELECT:
						return new string[] { "users/me/settings/filters", "users/me/settings/filters/{id}" };
					case StatementType.INSERT:
						// Filter insert posts to the settings path used for select and delete.
						return new string[] { "users/me/settings/filters" };
					case StatementType.DELETE:
						return new string[] { "users/me/settings/filters/{id}" };
				}
			}
			if (TextHelpers.Lr(tableName, "messages")) {
				switch (st) {
					case StatementType.SELECT:
						// All three paths are handed to RequestAnalyzerBase.A as candidates: the
						// list, one message by id, and a thread by threadId.
						return new string[] { "users/me/messages", "users/me/messages/{id}", "users/me/threads/{threadId}" };
					case StatementType.INSERT:
						return new string[] { "users/me/messages/send" };
					case StatementType.DELETE:
						return new string[] { "users/me/messages/{id}" };
				}
			}
			if (TextHelpers.Lr(tableName, "threads")) {
				switch (st) {
					case StatementType.SELECT:
						return new string[] { "users/me/threads", "users/me/threads/{id}" };
					case StatementType.DELETE:
						// Thread DELETE maps to the thread's trash path, not to the bare thread
						// path that select uses.
						return new string[] { "users/me/threads/{id}/trash" };
				}
			}
			if (TextHelpers.Lr(tableName, "history")) {
				switch (st) {
					case StatementType.SELECT:
						return new string[] { "users/me/history" };
				}
			}
			if (TextHelpers.Lr(tableName, "attachments")) {
				switch (st) {
					case StatementType.SELECT:
						return new string[] { "users/me/messages/{messageId}", "users/me/messages/{messageId}/attachments/{id}" };
				}
			}
			// A table with endpoints of its own has no others: only a label's view falls back to the message endpoints.
			if (TextHelpers.JG(new string[] { "users", "labels", "filters", "threads", "history", "attachments" }, tableName, true)) {
				return null;
			}
			// Reached only by names outside the list above, such as a label view. Statement kinds
			// other than these three get null.
			switch (st) {
				case StatementType.SELECT:
					endpoints = new string[] { "users/me/messages", "users/me/messages/{id}", "users/me/threads/{threadId}" };
					break;
				case StatementType.INSERT:
					endpoints = new string[] { "users/me/messages/send" };
					break;
				case StatementType.DELETE:
					endpoints = new string[] { "users/me/messages/{id}" };
					break;
				default:
					endpoints = null;
					break;
			}
			return endpoints;
		}
	}
}
