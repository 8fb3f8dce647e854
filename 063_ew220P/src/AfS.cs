namespace ew220P
{
	internal class AfS : IMessageTextCatalog
	{
		private fZA<string, string> messages = null;
		public static AfS t = new AfS();

		protected internal AfS() {
			messages = new fZA<string, string>();
		}
		
		/// <summary>
		/// A localized replacement is used only for ErrorFactory.anv messages, and only when it is non-empty.
		/// Otherwise the message is returned unchanged.
		/// </summary>
		public string m(string type, string message) {
			string result = message;
			if (type.Equals(ErrorFactory.anv)) {
				string localized = messages.k(message);
				if (!vm.ec(localized)) {
					result = localized;
				}
			}
			return result;
		}

		public static ProviderError b(string code, string message, params object[] args) {
			ProviderError ex = ErrorFactory.X(t, code, message, args);
			return ex;
		}
	}}
