/*
 * Carries the settings that FileSystemFactory reads from a connection string to the backend
 * factory that builds the file system; it holds data only and checks nothing.
 */
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.FileSystem
{
	public class FileSystemConfiguration
	{
		public string Path { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		public bool IncludeFolders { get; set; }

		public bool Recursive { get; set; }

		public string Protocol { get; set; }

		public string EndpointSuffix { get; set; }

		public string Container { get; set; }

		public ChildRetrieval ChildRetrieval { get; set; }

		public OAuthData OAuthData { get; set; }
	}
}
