/*
 * Supplies replacement text for provider error messages. K builds errors through ErrorFactory.k
 * and hands it the shared instance F as the message source, whose C maps a message to its
 * registered text.
 */
namespace bp220M
{


    internal class ErrorMessageCatalog : IMessageSource
    {
        private vzr<string, string> messages = null;

        protected internal ErrorMessageCatalog()
        {
            messages = new vzr<string, string>();
            // Keys are the untranslated message formats.
            messages.R("Those columns are required : {0}", "");
            messages.R("Operator {0} not supported", "");
        }

        public string C(string language, string message)
        {
            string result = message;
            // A lookup is tried only for language ErrorFactory.e. An empty or missing entry falls back to
            // the original message.
            if (language.Equals(ErrorFactory.e))
            {
                string localized = messages.i(message);
                if (!Ad.dw(localized))
                {
                    result = localized;
                }
            }
            return result;
        }

        public static eH K(string code, string message, params object[] args)
        {
            eH error = ErrorFactory.k(F, code, message, args);
            return error;
        }

        /// <summary>
        /// Created once at type initialization and shared by every K call.
        /// </summary>
        public static ErrorMessageCatalog F = new ErrorMessageCatalog();
    }
}
