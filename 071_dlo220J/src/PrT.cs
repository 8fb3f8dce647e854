/*
 * Returns the root portion of the path in the attribute value, as computed by Utility.GetPathRoot.
 */
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for PathRootFormatter.
	/// </summary>
	class PrT : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
            string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "()]' desc='Returns the root directory for the specified path string.'>"
				+"<ns prefix='Path'           name='http://www.formatters.example/formatters/path' />"
				+"<output desc='The root directory path.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// Empty input returns an empty string before the path helper is called.
			if (Utility.IsEmpty(value))
				return "";
			return (Utility.GetPathRoot(value));
		}
 	}
}
