/*
 * Copies a single file, or the entries of a directory, from a source path to a destination through
 * the file service taken from the command context. Execute reads the inputs, splits a wildcard
 * source into a path and a mask, and decides whether the source is a single file. When GE returns
 * false for the destination directory and Force is set, it calls Gr on that directory, then hands
 * off to CopyFile or CopyDirectory. Those helpers read the Context, FileService, Mask, Force and
 * Recurse fields that Execute stores, so Execute must run first. CopyDirectory calls CopyFile for
 * each matching file and calls itself for subdirectories only when Recurse is true.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class CopyFileOperation : ICommand
	{
		public string GetDescriptor()
		{
			// The input names here (force, source, destination, mask, recurse) and output names
			// (source, destination) are the same keys that Execute passes to rK and Qn.
			return "<mirorel:info desc=\'Copies a file or directory to the path specified.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=force desc=\'If force is set to true, the operation will create missing directories.\' values=\'true,false\' def=\'true\'/><input name=source desc=\'The name of the file to be copied.\' required=true/><input name=destination desc=\'The name of the file after copying.\' required=true/><input name=mask desc=\'The pattern that will be used to select the entries to be copied.\' default=\'*\'/><input name=recurse desc=\'Recursively copy files and directories. In this case the destination is assumed to be a directory.\' values=\'false,true\' defaul=\'false\'/><output name=source desc=\'The full path of the source file.\'/><output name=destination desc=\'The full path of the destination file.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			this.Context = context;
			// Reset on every run so that a value from an earlier Execute on the same instance
			// cannot carry over; only the non-wildcard branch below can set it to true.
			SourceIsFile = false;
			Force = ValueParser.ParseBool(context.rK("force"));
			Recurse = ValueParser.ParseBool(context.rK("recurse"));
			string source;
			string destination;
			FileSystemProviderBase fileService;
			try
			{
				// Both paths go through rD and then Transcode with utf-8. Any exception for either
				// path becomes a ConnectorException tagged file:copy, so the run stops before the
				// file service is touched.
				source = FileUtilities.Transcode(context.rD(context.rK("source")), "utf-8");
				destination = FileUtilities.Transcode(context.rD(context.rK("destination")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:copy", FileUtilities.GetErrorMessage(ex));
			}
			Mask = context.rK("mask");
			// The cast throws InvalidCastException if the object under file.service is not a
			// LocalFileSystem; the instance is kept in FileService for the helper methods.
			fileService = (LocalFileSystem) context.rZ("file.service");
			this.FileService = fileService;
			// Only exact string equality is rejected; two paths that differ in case or spelling
			// but name the same location pass this check.
			if (source.Equals(destination))
			{
				FileUtilities.ThrowError("The source path must be different from the destination.");
			}
			// A '*' or '?' anywhere in the source marks it as a pattern. SourceIsFile then stays
			// false, so the directory branch runs using Mask. SourcePath is cut with
			// SubstringUtil.P at the last separator index, and Mask comes from GetFileName of the
			// full source.
			if (source.IndexOf('*') != -1 || source.IndexOf('?') != -1)
			{
				// A mask may come either from the path or from the input, but not both; only an
				// absent input or the default "*" lets the path supply it.
				if (Mask == null || Mask.Equals("*"))
				{
					this.SourcePath = source;
					string path = this.SourcePath;
					int separatorIndex = path.LastIndexOf(PathSeparator.P());
					if (separatorIndex != -1)
					{
						this.SourcePath = SubstringUtil.P(path, 0, separatorIndex);
					}
					try
					{
						Mask = fileService.GetFileName(source);
					}
					catch (System.IO.IOException)
					{
						throw new ConnectorException("file:copy", "Could not get source mask");
					}
				}
				else
				{
					FileUtilities.ThrowError("Mask cannot be repeated both as part of the source path and as an input attribute.");
				}
			}
			else
			{
				this.SourcePath = source;
				try
				{
					// Any failure here, including the IOException raised when GE returns false,
					// ends in the same does-not-exist error. A source that exists but whose Gx
					// type is not "file" leaves SourceIsFile false and takes the directory branch.
					if (fileService.GE(this.SourcePath, ""))
					{
						if (fileService.Gx(this.SourcePath, "").Equals("file"))
						{
							SourceIsFile = true;
						}
					}
					else
					{
						throw new System.IO.IOException();
					}
				}
				catch (System.IO.IOException)
				{
					FileUtilities.ThrowError("The source \"" + this.SourcePath + "\" specified in file copy does not exist.");
				}
			}
			if (SourceIsFile)
			{
				// For a file copy the destination names a file, so the directory checked is
				// derived from the destination at its last separator. A destination without a
				// separator is checked as a whole.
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
						if (Force)
						{
							fileService.Gr(directory, "f");
						}
						else
						{
							FileUtilities.ThrowError("The destination directory \"" + directory + "\" does not exist.");
						}
					}
					this.CopyFile(this.SourcePath, destination);
				}
				catch (System.IO.IOException ex)
				{
					FileUtilities.ThrowOrWrap(ex, "Unable to copy file \"" + this.SourcePath + "\" to \"" + destination + "\". Error: " + FileUtilities.GetErrorMessage(ex) + ".");
				}
			}
			else
			{
				try
				{
					// A destination whose Gx type is "file" cannot receive several entries. Gx is
					// evaluated before GE, so it is called even for a destination that does not
					// exist yet.
					if (fileService.Gx(destination, "").Equals("file") && fileService.GE(destination, ""))
					{
						FileUtilities.ThrowError("The source specfied can be one or more files which cannot be copied to a single file.");
					}
					if (!fileService.GE(destination, ""))
					{
						if (Force)
						{
							fileService.Gr(destination, "f");
						}
						else
						{
							FileUtilities.ThrowError("The destination directory \"" + destination + "\" does not exist.");
						}
					}
					this.CopyDirectory(this.SourcePath, destination);
				}
				catch (System.IO.IOException ex)
				{
					FileUtilities.ThrowOrWrap(ex, "Unable to copy directory \"" + this.SourcePath + "\" to \"" + destination + "\". Error: " + FileUtilities.GetErrorMessage(ex) + ".");
				}
			}
		}

		private void CopyFile(string source, string destination)
		{
			// Overwriting an existing file is refused unless Force is true. The IOException is
			// caught in Execute and passed to ThrowOrWrap along with the copy message.
			if (this.FileService.GE(destination, "") && this.FileService.Gx(destination, "").Equals("file") && !Force)
			{
				throw new System.IO.IOException("Cannot overwrite existing file " + destination);
			}
			this.FileService.pS(source, destination, "f");
			// These calls run once per copied file, so a directory copy produces one set of
			// source, destination and QD calls per file.
			this.Context.Qn("source", source);
			this.Context.Qn("destination", destination);
			this.Context.QD(source, "File \"" + source + "\" was copied to \"" + destination + "\" on " + FileUtilities.FormatNow() + ".");
		}

		private void CopyDirectory(string source, string destination)
		{
			// The listing always uses "*" and "all"; Mask is applied only to files further down,
			// so subdirectories are visited whatever the mask is.
			BgQ[] entries = this.FileService.py(source, "*", "all");
			for (int i = 0; i < entries.Length; i++)
			{
				BgQ entry = entries[i];
				string target = BgP.Iy(destination, entry.v);
				bool isDirectory = (entry.B.Equals("dir") ? 1 : 0) != 0;
				if (isDirectory)
				{
					// Gr and the three reporting calls happen only when GE is false for the
					// target; an existing target directory is reused without a report.
					if (!this.FileService.GE(target, ""))
					{
						this.FileService.Gr(target, "f");
						this.Context.Qn("source", entry.e);
						this.Context.Qn("destination", target);
						this.Context.QD(entry.e, "Directory \"" + entry.e + "\" was copied to \"" + target + "\" on " + FileUtilities.FormatNow() + ".");
					}
					// Without Recurse, a subdirectory may still get a Gr call at its target, but
					// its contents are not copied.
					if (Recurse)
					{
						this.CopyDirectory(entry.e, target);
					}
				}
				else if (entry.B.Equals("file"))
				{
					// A null Mask lets every file through; otherwise BgP.IC decides using the
					// entry's v value and Mask.
					if (Mask == null || BgP.IC(entry.v, Mask))
					{
						this.CopyFile(entry.e, target);
					}
				}
			}
		}

		/// <summary>
		/// Set by Execute and read by the private helpers; the fields keep their values after
		/// Execute returns.
		/// </summary>
		internal string SourcePath;
		internal string Mask;
		internal bool SourceIsFile;
		internal bool Force;
		internal bool Recurse;
		internal ICommandContext Context;
		internal FileSystemProviderBase FileService;
	}
}
