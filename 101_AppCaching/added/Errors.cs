using System;
using rxo240o;

namespace App.Caching
{
	/// <summary>
	/// An error of the Xero request executor: the engine's coded exception (code, message, cause).
	/// </summary>
	internal class XeroException : hU
	{
		public XeroException(string code, string message) : base(code, message)
		{
		}

		public XeroException(string code, string message, Exception cause) : base(code, message, cause)
		{
		}
	}

	/// <summary>
	/// A view whose Action is none of Get, Post, Merge and Delete.
	/// </summary>
	internal class InvalidActionException : XeroException
	{
		public InvalidActionException(string message) : base("Xero", message)
		{
		}
	}
}
