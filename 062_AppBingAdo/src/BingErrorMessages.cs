/*
 * Supplies message text for errors created through ErrorCatalog. The shared Instance holds a small
 * message table, and ResolveMessage substitutes a table entry only for the default category.
 */
using System;

namespace App.BingAdo
{
internal class BingErrorMessages : ErrorMessagesBase {
	private KeyValueMap<string, string> messages = null;

	protected internal BingErrorMessages() {
		messages = new KeyValueMap<string, string>();
		messages.Add("Column {0} is required", "Column {0} is required");
		messages.Add("Operator {0} not supported", "Operator {0} not supported");
		messages.Add("The query field is not specified. When selecting files/folders without an ID, a query or a name to search by is required.", "The query field is not specified. When selecting files/folders without an ID, a query or a name to search by is required.");
	}

	public string ResolveMessage(string category, string message) {
		string result = message;
		// Messages in other categories come back unchanged. So do default-category messages that
		// have no non-empty table entry.
		if (category.Equals(ErrorCatalog.DefaultCategory)) {
			string resolved = messages.Get(message);
			if (!KeywordParser.IsEmpty(resolved))
				result = resolved;
		}
		return result;
	}

	public static MirorelException CreateError(string code, string message, params object[] args) {
		// Passes the shared Instance, so the error is built against this class's message table.
		MirorelException error = ErrorCatalog.CreateError(Instance, code, message, args);
		return error;
	}

	public static BingErrorMessages Instance = new BingErrorMessages();
}
}
