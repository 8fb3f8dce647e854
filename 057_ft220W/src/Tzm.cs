/*
 * Holds a static two-level string table and a per-object string map; only the class itself can
 * create instances.
 */
using System.Resources;
using System.Runtime.CompilerServices;

namespace ft220W
{	
	internal partial class Tzm
	{
		private static dQB<string, dQB<string, string>> tables;
		
		private dQB<string, string> entries = new dQB<string, string>();

		private Tzm()
		{
		}
	}
}
