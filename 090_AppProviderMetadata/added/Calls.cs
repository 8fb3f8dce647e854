namespace App.ProviderMetadata
{
	/// <summary>Calls of the part's files on its first-commit classes, under the names the files use.</summary>
	internal static class PartCalls
	{
		/// <summary>The cursor that the server returned for the next page ("0" ends the scan).</summary>
		public static string XC(this KeyCursor command) { return command.GetCursor(); }
	}
}
