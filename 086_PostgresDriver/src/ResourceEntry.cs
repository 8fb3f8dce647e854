/*
 * Holds a resource's host, base, relative and full paths, joins base and relative into one path,
 * and checks a name against these forms.
 */
namespace PostgresDriver
{
	internal sealed class ResourceEntry
	{
		public ResourceEntry()
		{
			this.RelativePath = "";
			this.Host = "";
			this.BasePath = "";
			this.FullPath = "";
		}
		public ResourceEntry(string path)
		{
			this.RelativePath = path;
			this.Host = "";
			this.BasePath = "";
			this.FullPath = path;
		}
		public ResourceEntry(string host, string relativePath, string basePath, string fullPath)
		{
			this.RelativePath = relativePath;
			this.Host = host;
			this.BasePath = basePath;
			this.FullPath = fullPath;
		}
		public string GetCombinedPath()
		{
			string text = this.RelativePath;
			// Adds a slash only when BasePath is non-empty and lacks one at its end. For example,
			// base "db" and relative "x" give "db/x", and an empty base returns RelativePath
			// unchanged.
			bool flag = this.BasePath.Length > 0 && !this.BasePath.EndsWith("/");
			if (flag)
			{
				text = "/" + text;
			}
			text = this.BasePath + text;
			string result = text;
			return result;
		}
		public bool Matches(string name)
		{
			// Stops at the first of the three StringHelper.o checks that returns true. The
			// joined-path check passes name first.
			bool result = StringHelper.o(this.FullPath, name) || StringHelper.o(this.RelativePath, name) || StringHelper.o(name, this.GetCombinedPath());
			return result;
		}
		public string RelativePath;

		public string Host;

		public string BasePath;

		public string FullPath;
	}
}
