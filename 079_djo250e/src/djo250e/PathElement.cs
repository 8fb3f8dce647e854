/*
 * Holds one element of a slash-separated path (name, id, parent path, stored path) and builds its
 * full path by joining parent and name.
 */
namespace djo250e {

	internal sealed class PathElement {
		public string Name;
		public string Id;
		public string ParentPath;
		public string Path;

		public PathElement() {
			this.Name = "";
			this.Id = "";
			this.ParentPath = "";
			this.Path = "";
		}

		public PathElement(string name) {
			this.Name = name;
			this.Id = "";
			this.ParentPath = "";
			this.Path = name;
		}

		public PathElement(string id, string name, string parentPath, string path) {
			this.Name = name;
			this.Id = id;
			this.ParentPath = parentPath;
			this.Path = path;
		}

		public string GetFullPath() {
			string relativePath = this.Name;
			// Parent "a" with name "b" gives "a/b"; a parent of "a/" or an empty parent adds no
			// slash, giving "a/b" or "b".
			bool noSeparatorNeeded = this.ParentPath.Length <= 0 || this.ParentPath.EndsWith("/");
			if (!noSeparatorNeeded) {
				relativePath = '/' + relativePath;
			}
			string fullPath = this.ParentPath + relativePath;
			return fullPath;
		}

		public bool Matches(string value) {
			bool matches = QzS.w(this.Path, value) || QzS.w(this.Name, value) || QzS.w(value, this.GetFullPath());
			return matches;
		}
	}
}
