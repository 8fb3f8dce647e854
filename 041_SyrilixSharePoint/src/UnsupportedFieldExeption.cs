/*
 * Exception type with the usual four constructors, including the protected one that deserializing
 * a [Serializable] exception needs; DebuggerNonUserCode keeps the debugger from stepping into
 * them.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint
{
	 [Serializable]
	 [DebuggerNonUserCode]
	public class UnsupportedFieldExeption : Exception
	{
		// Constructors
		public UnsupportedFieldExeption(){}
		public UnsupportedFieldExeption(String message)
			: base(message){}
		public UnsupportedFieldExeption(String message, Exception innerException)
			: base(message, innerException){}
		protected UnsupportedFieldExeption(SerializationInfo info, StreamingContext context)
			: base(info, context){}
	}
}
