/*
 * An exception that carries a code and a details string beside its message. Unless details are
 * passed in, they are built from the code and message, and SetDetails can replace them later.
 * Serialization stores details and code before the base exception data.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ExcelDataProvider
{
	[Serializable]
	public class ProviderException : Exception
	{
		public ProviderException(string code, string message) : base(message)
		{
			this.code = code;
			// A null code becomes empty, so code "E1" with message "Bad" gives "E1 -- Bad", and a
			// null code gives " -- Bad".
			this.details = ((code == null) ? "" : code) + " -- " + message;
		}

		public ProviderException(string code, string message, Exception inner) : base(message, inner)
		{
			this.code = code;
			this.details = ((code == null) ? "" : code) + " -- " + message;
		}

		public ProviderException(string code, string message, string details) : base(message)
		{
			this.code = code;
			// Details are stored as given and are not built from the code.
			this.details = details;
		}

		public string GetMessage()
		{
			string result = Message;
			return result;
		}

		public string GetDetails()
		{
			string result = this.details;
			return result;
		}

		public void SetDetails(string details)
		{
			this.details = details;
		}

		public string GetCode()
		{
			string result = this.code;
			return result;
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info==null)
			{
				throw new ArgumentNullException("info");
			}
			// Values are stored under the keys "GetDetails" and "GetCode", so anything reading
			// them back must use these keys.
			info.AddValue("GetDetails", GetDetails());
			info.AddValue("GetCode", GetCode());
			base.GetObjectData(info, context);
		}

		private string code;

		private string details;
	}
}
