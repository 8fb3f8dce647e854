/*
 * Lists the entries of a directory through the file service and reports each entry as a series of
 * Qn calls followed by one QD. Execute reads the inputs into fields, splits a wildcard path into a
 * path and a mask, checks the path with GE and Gx, and then calls ListEntries. ListEntries sends
 * the mask-filtered file and directory listings to PushEntries. With recurse set, it walks every
 * subdirectory regardless of the mask. HandleNotification does nothing.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class ListDirectoryOperation : ICommand, ChangeTracker
	{
		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Lists the files and directories in the specified path.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=\'path\' desc=\'The path whose directories and files will be listed.\' default=\'.\' required=true/><input name=\'mask\' desc=\'The pattern that will be used for filtering the result entries.\' default=\'*\'/><input name=\'recurse\' desc=\'To list entries recursively.\' default=\'false\' values=\'false,true\'/><input name=\'fileordir\' desc=\'To list only files or directories.\' default=\'all\' values=\'all,files,dirs\'/><output name=\'fullname\' desc=\'The full path of the file or directory in the current entry.\'/><output name=\'name\' desc=\'The name of the file or directory in the current entry.\'/><output name=\'mtime\' desc=\'The time at which the file or directory in the current entry was written to.\'/><output name=\'ctime\' desc=\'The time at which the file or directory in the current entry was created.\'/><output name=\'atime\' desc=\'The time at which the file or directory in the current entry was last read from or written to.\'/><output name=\'attributes\' desc=\'A list of attributes of the file or directory in the current entry.\'/><output name=\'extension\' desc=\'The extension of the entry.\'/><output name=\'size\' desc=\'The size of the file in bytes.\'/><output name=\'isdir\' desc=\'Whether the entry is a file or directory.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			this.context = context;
			FileSystemProviderBase fileService = (LocalFileSystem) context.rZ("file.service");
			string path;
			string fileOrDir;
			try
			{
				path = FileUtilities.Transcode(context.rD(context.rK("path")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:listDir", FileUtilities.GetErrorMessage(ex));
			}
			// "files" turns off directories and "dirs" turns off files; any other value, including
			// "all" or null, leaves both flags as they are.
			fileOrDir = context.rK("fileordir");
			if (fileOrDir == null)
			{
				fileOrDir = "";
			}
			if (fileOrDir.Equals("files"))
			{
				this.listDirectories = false;
			}
			else if (fileOrDir.Equals("dirs"))
			{
				this.listFiles = false;
			}
			this.mask = context.rK("mask");
			this.recurse = ValueParser.ParseBool(context.rK("recurse"));
			// The wildcard test uses the transcoded path, but the split below works on the raw
			// rK("path") value and applies rD to the parent part without Transcode.
			if (path.IndexOf('*') != -1 || path.IndexOf('?') != -1)
			{
				if (this.mask == null || this.mask.Equals("*"))
				{
					string rawPath = context.rK("path");
					if (rawPath.EndsWith(PathSeparator.P()))
					{
						rawPath = SubstringUtil.P(rawPath, 0, rawPath.Length - 1);
					}
					int separatorIndex = rawPath.LastIndexOf(PathSeparator.P());
					if (separatorIndex != -1)
					{
						path = context.rD(SubstringUtil.P(rawPath, 0, separatorIndex));
						// The mask takes only the part after the separator.
						this.mask = SubstringUtil.P(rawPath, separatorIndex + PathSeparator.P().Length, rawPath.Length);
					}
					else
					{
						// A wildcard path with no separator cannot be split into a path and a
						// mask, so it is rejected.
						FileUtilities.ThrowError("Can\'t find parent path and mask");
					}
				}
				else
				{
					FileUtilities.ThrowError("Mask cannot be repeated both as part of the source path and as an input attribute.");
				}
			}
			try
			{
				// Only a path that exists and whose Gx type is "dir" is listed. An IOException
				// from these checks or from the listing goes to ThrowOrWrap.
				if (!fileService.GE(path, ""))
				{
					FileUtilities.ThrowError("The source path \"" + path + "\" specified does not exist.");
				}
				else if (!fileService.Gx(path, "").Equals("dir"))
				{
					FileUtilities.ThrowError("The source path \"" + path + "\" specified is not a valid directory.");
				}
				this.ListEntries(path, fileService);
			}
			catch (System.IO.IOException ex)
			{
				FileUtilities.ThrowOrWrap(ex, "Unable to list directory \"" + path + "\". Error: " + FileUtilities.GetErrorMessage(ex) + ".");
			}
		}

		/// <summary>
		/// Empty body, so calls through ChangeTracker have no effect on the listing.
		/// </summary>
		public void HandleNotification(PropertyBag properties)
		{
		}

		private void ListEntries(string path, FileSystemProviderBase fileService)
		{
			if (this.listFiles)
			{
				this.PushEntries(fileService.py(path, this.mask, "file"));
			}
			if (this.listDirectories)
			{
				this.PushEntries(fileService.py(path, this.mask, "dir"));
			}
			// The recursion lists subdirectories with "*" rather than mask. A mask such as *.txt
			// still descends into every subdirectory, while only matching entries are reported.
			if (this.recurse)
			{
				BgQ[] directories = fileService.py(path, "*", "dir");
				// A null listing from py is skipped here, and PushEntries makes the same check for
				// its own input.
				if (directories != null)
				{
					for (int i = 0; i < directories.Length; i++)
					{
						BgQ directory = directories[i];
						this.ListEntries(directory.e, fileService);
					}
				}
			}
		}

		private void PushEntries(BgQ[] entries)
		{
			if (entries == null)
			{
				return;
			}
			for (int i = 0; i < entries.Length; i++)
			{
				this.context.Qn("name", entries[i].v);
				this.context.Qn("fullname", entries[i].e);
				string extension = "";
				// The extension starts at the last dot and includes it. Example: for
				// archive.tar.gz the last '.' is at index 11, and V is applied from there. A name
				// with no dot gives an empty extension, and a name such as .profile gives index 0.
				int dotIndex = entries[i].v.LastIndexOf('.');
				if (dotIndex >= 0)
				{
					extension = SubstringUtil.V(entries[i].v, dotIndex);
				}
				this.context.Qn("extension", extension);
				this.context.Qn("ctime", entries[i].m);
				this.context.Qn("atime", entries[i].c);
				this.context.Qn("mtime", entries[i].o);
				this.context.Qn("attributes", entries[i].Q);
				// size is "0" for any entry whose B is not "file", so Y is reported only for
				// files.
				this.context.Qn("size", entries[i].B.Equals("file") ? "" + entries[i].Y : "0");
				this.context.Qn("isdir", entries[i].B.Equals("dir") ? "true" : "false");
				// rss:guid joins e and L with a hyphen, so it depends on both the full path and L.
				this.context.Qn("rss:guid", "" + entries[i].e + "-" + entries[i].L);
				this.context.QD(entries[i].e, "" + entries[i].v + (entries[i].B.Equals("dir") ? " (directory)" : " (file)"));
			}
		}

		private bool listFiles = true;
		private bool listDirectories = true;
		private string mask = "*";
		private ICommandContext context;
		private bool recurse;
	}
}
