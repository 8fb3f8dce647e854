/*
 * Decides whether the path in the attribute value lies under the path given as the first
 * parameter, and returns one of two strings. Format wraps both strings in PathUtility and compares
 * their full paths as a string prefix. Any failure while resolving either path is treated as not a
 * child.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsChildOfFormatter.
	/// </summary>
	class PiQ : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
			string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "(path[, ifchild][, ifnotchild])]' desc='Returns true (or ifchild) if the parameter value is a child of the path represented by the attribute value, false (or ifnotchild) otherwise.'>"
				+"<ns prefix='Path'           name='http://www.formatters.example/formatters/path' />"
				+"<input name='path' desc='The path to compare with the path represented by the attribute value.' required='true' />"
				+"<input name='ifchild'    desc='The optional value returned if the parameter value is a child of the path represented by the attribute value.' default='true'  />"
				+"<input name='ifnotchild' desc='The optional value returned if the parameter value is not a child of the path represented by the attribute value.' default='false' />"
				+"<output desc='The string true/false or ifchild/ifnotchild as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// The parent path is required. Without it a FormatterException is thrown before any
			// path work.
			if (parms.Length < 1)
				throw new FormatterException(Utility.GetFormatterName(this), "You must set one parameter.");

			PathUtility path = new PathUtility(value);
			PathUtility parmpath = new PathUtility(parms[0]);
			bool startswith = false;
			try
			{
				// This is a plain StartsWith on the resolved strings, so full paths "C:\data2\x"
				// and "C:\data" also count as parent and child.
				startswith = path.GetFullPath().StartsWith(parmpath.GetFullPath());
			}
			catch (Exception)
			{
				// An exception from resolving either path falls through to the ifnotchild result
				// rather than propagating.
				startswith = false;
			}
			string ifchild    = parms != null && parms.Length > 1 ? parms[1] : "true";
			string ifnotchild = parms != null && parms.Length > 2 ? parms[2] : "false";
			string res = startswith ? ifchild : ifnotchild;
			return res;
		}
 	}
}
