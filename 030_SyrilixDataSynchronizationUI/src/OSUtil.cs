/*
 * In a 32-bit process, returns the PROGRAMFILES(X86) environment variable if it is set, otherwise
 * the ProgramFiles folder; in a 64-bit process, returns the ProgramFiles folder.
 */
using Microsoft.Win32;
using System;

namespace Syrilix.Data.Synchronization.UI
{
	public static class OSUtil
	{
		public static string GetProgramFilesPath() {
			return IntPtr.Size == 4 ? Environment.GetEnvironmentVariable("PROGRAMFILES(X86)") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
		}
	}
}
