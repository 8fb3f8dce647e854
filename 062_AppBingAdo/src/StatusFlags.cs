/*
 * Holds one public mutable flag, IsEnabled, starting false.
 */
namespace App.BingAdo {
	internal sealed class StatusFlags {
		
		public bool IsEnabled = false;
	}
}
