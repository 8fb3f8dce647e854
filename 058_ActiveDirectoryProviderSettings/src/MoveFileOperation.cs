/*
 * Moves a file, or a whole directory tree, from source to destination through the file service.
 * Execute validates the two paths and classifies the source with GE and Gx. When the destination
 * directory is missing and Force is set, it calls Gr on it, then calls MoveFile or MoveDirectory.
 * MoveDirectory rebuilds the tree entry by entry: it calls Gr on each destination level, sends
 * files to MoveFile, recurses into subdirectories, and calls GJ on each source directory at the
 * end. Both helpers read the Context, FileService and Force fields set by Execute.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class MoveFileOperation : ICommand
	{
		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Moves a file or directory to the path specified.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=force desc=\'If force is set to true, the operation will create missing directories.\' values=\'true,false\' def=\'true\'/><input name=source desc=\'The source path to be moved.\' required=true/><input name=destination desc=\'The destination to be moved to.\' required=true/><output name=source desc=\'The full path of the source file.\'/><output name=destination desc=\'The full path of the destination file.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			this.Context = context;
			this.IsFile = false;
			this.Force = ValueParser.ParseBool(context.rK("force"));
			string source;
			string destination;
			FileSystemProviderBase fileService;
			try
			{
				source = FileUtilities.Transcode(context.rD(context.rK("source")), "utf-8");
				destination = FileUtilities.Transcode(context.rD(context.rK("destination")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:move", FileUtilities.GetErrorMessage(ex));
			}
			// Identical strings and a destination inside the source are caught here.
			if (source.Equals(destination))
			{
				FileUtilities.ThrowError("The source path must be different from the destination.");
			}
			// The separator is appended before StartsWith, so with / as the separator, source /a
			// and destination /a/b are rejected, while destination /ab is allowed.
			if (destination.StartsWith(source + PathSeparator.P()))
			{
				FileUtilities.ThrowError("The destination must not be inside the source path.");
			}
			fileService = (LocalFileSystem) context.rZ("file.service");
			this.FileService = fileService;
			this.SourcePath = source;
			try
			{
				// Only an IOException from GE or Gx is wrapped as a ConnectorException; a source
				// for which GE returns false goes through ThrowError.
				if (fileService.GE(this.SourcePath, ""))
				{
					if (fileService.Gx(this.SourcePath, "").Equals("file"))
					{
						this.IsFile = true;
					}
				}
				else
				{
					FileUtilities.ThrowError("The source \"" + this.SourcePath + "\" specified in file move does not exist.");
				}
			}
			catch (System.IO.IOException ex)
			{
				throw new ConnectorException("file:move", FileUtilities.GetErrorMessage(ex));
			}
			if (this.IsFile)
			{
				// For a file move the checked directory is cut from the destination with
				// SubstringUtil.P at its last separator; a destination with no separator is
				// checked as a whole.
				string directory = destination;
				int separatorIndex = directory.LastIndexOf(PathSeparator.P());
				if (separatorIndex != -1)
				{
					directory = SubstringUtil.P(directory, 0, separatorIndex);
				}
				try
				{
					if (!fileService.GE(directory, ""))
					{
						if (this.Force)
						{
							fileService.Gr(directory, "f");
						}
						else
						{
							FileUtilities.ThrowError("The destination directory \"" + directory + "\" does not exist.");
						}
					}
					this.MoveFile(this.SourcePath, destination);
				}
				catch (System.IO.IOException ex)
				{
					FileUtilities.ThrowOrWrap(ex, "Unable to move file \"" + this.SourcePath + "\" to \"" + destination + "\". Error: " + FileUtilities.GetErrorMessage(ex) + ".");
				}
			}
			else
			{
				try
				{
					// A destination whose Gx type is "file" cannot receive a directory's entries.
					// Gx is called before GE, so it runs even for a destination that does not
					// exist.
					if (fileService.Gx(destination, "").Equals("file") && fileService.GE(destination, ""))
					{
						FileUtilities.ThrowError("The source specfied can be one or more files which cannot be moved to a single file.");
					}
					if (!fileService.GE(destination, ""))
					{
						if (this.Force)
						{
							fileService.Gr(destination, "f");
						}
						else
						{
							FileUtilities.ThrowError("The destination directory \"" + destination + "\" does not exist.");
						}
					}
					this.MoveDirectory(this.SourcePath, destination);
				}
				catch (System.Exception ex)
				{
					FileUtilities.ThrowOrWrap(ex, "Unable to move directory \"" + this.SourcePath + "\" to \"" + destination + "\". Error: " + FileUtilities.GetErrorMessage(ex) + ".");
				}
			}
		}

		private void MoveFile(string source, string destination)
		{
			// Force is passed to pD as the "f" option; without it, pD gets an empty option string.
			this.FileService.pD(source, destination, this.Force ? "f" : "");
			this.Context.Qn("source", source);
			this.Context.Qn("destination", destination);
			this.Context.QD(source, "File \"" + source + "\" was moved to \"" + destination + "\" on " + FileUtilities.FormatNow() + ".");
		}

		private void MoveDirectory(string source, string destination)
		{
			// Gr is called with "f" at every destination level whatever Force is, so nested
			// targets get the same call even when Execute ran without force.
			this.FileService.Gr(destination, "f");
			BgQ[] entries = this.FileService.py(source, "*", "all");
			for (int i = 0; i < entries.Length; i++)
			{
				BgQ entry = entries[i];
				// Targets are built by plain concatenation with the separator here, while the copy
				// operation uses BgP.Iy.
				string target = destination + PathSeparator.P() + entry.v;
				bool isDirectory = (entry.B.Equals("dir") ? 1 : 0) != 0;
				if (isDirectory)
				{
					// A subdirectory is reported only after its whole subtree has been processed
					// and GJ was called on it inside the recursive call.
					this.MoveDirectory(entry.e, target);
					this.Context.Qn("source", entry.e);
					this.Context.Qn("destination", target);
					this.Context.QD(entry.e, "Directory \"" + entry.e + "\" was moved to \"" + target + "\" on " + FileUtilities.FormatNow() + ".");
				}
				else if (entry.B.Equals("file"))
				{
					this.MoveFile(entry.e, target);
				}
			}
			// GJ is called on source only after every listed entry has been handled; entries whose
			// B is neither "dir" nor "file" are skipped by the loop.
			this.FileService.GJ(source, "");
		}

		internal string SourcePath;
		internal bool IsFile;
		internal bool Force;
		internal ICommandContext Context;
		internal FileSystemProviderBase FileService;
	}
}
