/*
 * Deletes a single file, or a directory together with everything below it, through the file
 * service. Execute checks the path with GE and Gx and calls GJ directly for a file. For a
 * directory, DeleteContents first walks the tree depth first, with files handled before
 * subdirectories, and GJ is then called on the top directory. Each GJ call is followed by Qn and
 * QD, so a directory delete gives one report per entry. Context is stored first because the
 * helpers read it.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class DeleteFileOperation : ICommand
	{
		internal ICommandContext Context;

		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Deletes a file or directory.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=file desc=\'The name of the file or directory to be deleted.\' required=true/><output name=file desc=\'The name of the file or directory that got deleted.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			this.Context = context;
			FileSystemProviderBase fileService = (LocalFileSystem) context.rZ("file.service");
			string path;
			string type;
			try
			{
				path = FileUtilities.Transcode(context.rD(context.rK("file")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:delete", FileUtilities.GetErrorMessage(ex));
			}
			type = "";
			try
			{
				// A path for which GE returns false stops the run with ThrowError; an IOException
				// from GE or Gx becomes a ConnectorException.
				if (!fileService.GE(path, ""))
				{
					FileUtilities.ThrowError("The specified file or directory \"" + path + "\" could not be found.");
				}
				type = fileService.Gx(path, "");
			}
			catch (System.IO.IOException ex)
			{
				throw new ConnectorException("file:delte", FileUtilities.GetErrorMessage(ex));
			}
			// A Gx type other than "file" or "dir" matches neither branch, so Execute returns
			// without calling GJ or reporting anything.
			if (type.Equals("file"))
			{
				try
				{
					fileService.GJ(path, "");
					context.Qn("file", path);
					context.QD("File delete.", "Deleted file \"" + path + "\".");
				}
				catch (System.IO.IOException)
				{
					FileUtilities.ThrowError("The specified file \"" + path + "\" could not be deleted.");
				}
			}
			else if (type.Equals("dir"))
			{
				// The contents are processed first. DeleteContents turns an IOException into a
				// ConnectorException, so an error inside the tree aborts before GJ is called on
				// path itself.
				this.DeleteContents(path);
				try
				{
					fileService.GJ(path, "");
					context.Qn("file", path);
					context.QD("Directory delete", "Deleted directory \"" + path + "\".");
				}
				catch (System.IO.IOException)
				{
					FileUtilities.ThrowError("The specified directory \"" + path + "\" could not be deleted.");
				}
			}
		}

		private void DeleteContents(string path)
		{
			FileSystemProviderBase fileService = (LocalFileSystem) this.Context.rZ("file.service");
			try
			{
				// The order is: files at this level, then each subdirectory's contents
				// recursively, then the subdirectories themselves, fetched again with py. Example:
				// for a/x.txt and a/b/y.txt, DeleteContents(a) calls GJ on x.txt, recurses into b
				// to call GJ on y.txt, and then calls GJ on b.
				this.DeleteEntries(fileService.py(path, "*", "file"));
				BgQ[] directories = fileService.py(path, "*", "dir");
				for (int i = 0; i < directories.Length; i++)
				{
					BgQ directory = directories[i];
					this.DeleteContents(directory.e);
				}
				this.DeleteEntries(fileService.py(path, "*", "dir"));
			}
			catch (System.IO.IOException ex)
			{
				throw new ConnectorException("file:delete", FileUtilities.GetErrorMessage(ex));
			}
		}

		private void DeleteEntries(BgQ[] entries)
		{
			FileSystemProviderBase fileService = (LocalFileSystem) this.Context.rZ("file.service");
			for (int i = 0; i < entries.Length; i++)
			{
				BgQ entry = entries[i];
				// isDirectory only changes the wording of the QD message; every entry gets the
				// same GJ call.
				bool isDirectory = (entry.B.Equals("dir") ? 1 : 0) != 0;
				try
				{
					fileService.GJ(entry.e, "");
					this.Context.Qn("file", entry.e);
					this.Context.QD(entry.e, "Deleted " + (isDirectory ? "directory " : "file \"") + entry.e + "\".");
				}
				catch (System.IO.IOException)
				{
					// The first GJ failure stops the loop, so later entries in the array get no GJ
					// call.
					FileUtilities.ThrowError("The specified directory \"" + entry.e + "\" could not be deleted.");
				}
			}
		}
	}
}
