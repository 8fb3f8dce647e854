namespace fm220u
{
	/// <summary>
	/// Message lookup for this driver: a message is replaced only when its kind matches MessageTableErrors.b and a
	/// non-empty replacement is registered.
	/// </summary>
	internal class LocalizedMessages: IMessageTable
	{
		private KeyMap<string, string> messages = null;
		protected internal LocalizedMessages(): base()
		{
			this.messages = new KeyMap<string, string>();
			// These entries map to empty strings, so e keeps the original message for them.
			this.messages.E("Column {0} is required", "");
			this.messages.E("Operator {0} not supported", "");
		}

		public static YL LC(string kind, string message, params object[] args)
		{
			YL result = MessageTableErrors.K(W, kind, message, args);
			return result;
		}

		public string e(string kind, string message)
		{
			string result = message;
			if (((kind == MessageTableErrors.b) == true)) {
				string localized;
				localized = this.messages.k(message);
				if ((MP.bU(localized) == false)) {
					result = localized;
				}
			}
			return result;
		}

		public static LocalizedMessages W = new LocalizedMessages();
	}
}
