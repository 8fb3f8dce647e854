/*
 * Settings for child listing: filter, hidden items, directory sizes.
 */
namespace Syrilix.FileSystem
{
	public class ChildRetrieval
	{
		public string Filter { get; set; }
		public bool IncludeHidden { get; set; }
		public bool RetrieveDirectorySizes { get; set; }
	}
}
