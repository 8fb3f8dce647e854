/*
 * Supplies the shared exception factory and message lookup for the driver's errors.
 * CreateException passes the static Instance to LocalizationSetup.r. ResolveMessage swaps in a
 * stored message only when the language equals LocalizationSetup.E and the stored value passes the
 * GC check; otherwise it returns the message unchanged.
 */
namespace App.Data {
    using System;
    using EvdeFen.Sql;

    internal class ErrorFactory2 : ProviderBase {
        private LookupTable<string, string> messages = null;

        protected internal ErrorFactory2()
        {
            messages = new LookupTable<string, string>();
            messages.sK("Column {0} is required", ""); //$NON-NLS-1$
            messages.sK("Operator {0} not supported", ""); //$NON-NLS-1$
        }
        public string ResolveMessage(string language, string message)
        {
            string result = message;
            if (language.Equals(LocalizationSetup.E))
            {
                String temp = (string) messages
                        .h(message);
                if (!KeywordValidator.GC(temp))
                {
                    result = temp;
                }
            }
            return result;
        }
        public static MissingColumnException CreateException(string code, string message, params Object[] messageInputs)
        {
            return LocalizationSetup.r(Instance, code, message, messageInputs);
        }
        public static ErrorFactory2 Instance = new ErrorFactory2();
    }
}
