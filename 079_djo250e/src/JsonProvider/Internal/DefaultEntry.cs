/*
 * Declares a sealed partial entry type deriving from EntryBase, exposing a shared static instance
 * alongside a public constructor.
 */
using System.Data.Common;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.CodeDom.Compiler;
using System.Transactions;
using System.Xml.Serialization;
using System.Net.Sockets;
using JsonProvider.Internal;

namespace JsonProvider.Internal
{  
	internal sealed partial class DefaultEntry: EntryBase
	{
		public DefaultEntry()
	    {
	    }
		/// <summary>
		/// Created during static type initialization; the public constructor still allows separate
		/// instances besides this one.
		/// </summary>
		public static DefaultEntry Instance = new DefaultEntry();
	}
	
}
