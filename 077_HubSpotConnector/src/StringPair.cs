/*
 * Holds a read-only key and value. The constructor's first argument becomes the key and the second
 * becomes the value.
 */
namespace HubSpotConnector {
	
	class StringPair
	{
		private readonly string value;
		
		private readonly string key;
		
		public StringPair(string b, string c)
		{
			key = b;
			value = c;
		}
		
		public string GetKey()
		{
			string result = key;
			return result;
		}
		
		public string GetValue()
		{
			string result = value;
			return result;
		}
		
	}
}
