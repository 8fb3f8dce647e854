/*
 * Creates ApiException objects for the connector by passing the shared Instance, a state code, a
 * message and format arguments to ErrorFactory.s. Localize swaps a message text for an entry in
 * the instance's own table.
 */
using System;

namespace ShopifyConnector
{
	internal class ShopifyExceptionFactory: 
		MessageTableBase
	{
        private Dictionary2<string, string> _valuesMsgs = null;
        
        protected internal ShopifyExceptionFactory()
                : base()
        {
            _valuesMsgs = new Dictionary2<string,string>();
            _valuesMsgs.h("Column {0} is required", ""); 
            _valuesMsgs.h("Operator {0} not supported", "");
        }

        public static ApiException Create(string dataState, string message, params object[] textParam)
        {
            ApiException ex = ErrorFactory.s(Instance, dataState, message, textParam);
            return ex;
        }

        /// <summary>
        /// Returns ValueFromDbS unchanged unless ConstantS equals ErrorFactory.arv; ConstantS must
        /// not be null, or the Equals call throws.
        /// </summary>
        public string Localize(string ConstantS, string ValueFromDbS)
        {
            string returnValue = ValueFromDbS;
			
            // Only messages of the ErrorFactory.arv kind are looked up; a missing or empty entry keeps the
            // original text.
            if (ConstantS.Equals(ErrorFactory.arv))
            {
                string lookupResultS = _valuesMsgs.I(ValueFromDbS);
                if (!StringUtil.wy(lookupResultS))
                {
                    returnValue = lookupResultS;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Create passes this shared instance to ErrorFactory; because the constructor is protected
        /// internal, other code reuses it rather than building new ones.
        /// </summary>
        public static ShopifyExceptionFactory Instance = new ShopifyExceptionFactory();
    }
}
