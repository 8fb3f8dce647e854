/*
 * Describes an item by name, id, folder and title, and tests a string against title, name and the
 * joined path.
 */
using System;

namespace rxo240o
{
	internal sealed class ItemPath
	{
		public string Name;
		public string Id;
		public string Folder;
		public string Title;
		public ItemPath()
		{
			this.Name = "";
			this.Id = "";
			this.Folder = "";
			this.Title = "";
		}
		public ItemPath(string name)
		{
			this.Name = name;
			this.Id = "";
			this.Folder = "";
			this.Title = name;
		}
		public ItemPath(string id, string name, string folder, string title)
		{
			this.Name = name;
			this.Id = id;
			this.Folder = folder;
			this.Title = title;
		}
		public string GetFullPath()
		{
			string path = this.Name;
			string result;
			// Folder "a" or "a/" with Name "b" both give "a/b"; an empty Folder gives just "b".
			bool noSeparatorNeeded = this.Folder.Length <= 0 || this.Folder.EndsWith("/");
			if (!noSeparatorNeeded)
			{
				path = "/" + path;
			}
			path = this.Folder + path;
			result = path;
			return result;
		}
		public bool Matches(string value)
		{
			// The full-path check passes value first, unlike the other two checks; any one true
			// result returns true.
			bool result = StringUtil.n(this.Title, value) || StringUtil.n(this.Name, value) || StringUtil.n(value, this.GetFullPath());
			return result;
		}
	}
}
