/*
 * Writes the data input to a file in the chosen text encoding and then reports the path and the
 * current time. The path is transcoded and its file name is taken from GetFileName so that empty
 * or "." names are rejected before the write. The open mode passed to OpenStream is built from the
 * mode and force inputs.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class CreateFileOperation : ICommand
	{
		/// <summary>
		/// Set from the force input on each Execute and used only to build openMode in that same
		/// call.
		/// </summary>
		private bool force;

		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Creates a text file, and optionally writes to it.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=force desc=\'If force is set to true, the operation will create missing directories.\' values=\'true,false\' def=\'true\'/><input name=file desc=\'The name of the file to be created.\' required=true/><input name=data desc=\'The data to be written in the file.\' default=\'\'/><input name=mode desc=\'The mode of writing.\' values=\'truncate,append\' default=\'truncate\'/><input name=encoding desc=\'The encoding of the file.\' default=\'UTF-8\' /><output name=file desc=\'The full path of the file created.\'/><output name=cdate desc=\'The creation date of the file.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			string path;
			IFileSystemProvider fileService;
			string fileName;
			string data;
			string mode;
			string encoding;
			bool truncate;
			string openMode;
			try
			{
				path = FileUtilities.Transcode(context.rD(context.rK("file")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:create", FileUtilities.GetErrorMessage(ex));
			}
			fileService = (LocalFileSystem) context.rZ("file.service");
			try
			{
				fileName = fileService.GetFileName(path);
			}
			catch (System.IO.IOException ex)
			{
				throw new ConnectorException("file:create", FileUtilities.GetErrorMessage(ex));
			}
			this.force = ValueParser.ParseBool(context.rK("force"));
			if (fileName == null || fileName.Equals("") || fileName.Equals("."))
			{
				FileUtilities.ThrowError("The file name specified \"" + fileName + "\" is not a valid file name.");
			}
			data = context.rK("data");
			mode = context.rK("mode");
			// ToUpper is called directly on the result of rK, so if rK returns null for encoding a
			// NullReferenceException is thrown before anything is written.
			encoding = context.rK("encoding").ToUpper();
			if (mode == null)
			{
				mode = "";
			}
			// The truncate flag and the "+" suffix are set independently. "truncate" gives
			// openMode "w" with truncate true, "append" gives "w+" with truncate false, and any
			// other value gives "w" with truncate false. Force then appends "f", so append with
			// force gives "w+f".
			truncate = false;
			if (mode.Equals("truncate"))
			{
				truncate = true;
			}
			int append = mode.Equals("append") ? 1 : 0;
			openMode = "w";
			if (append != 0)
			{
				openMode += "+";
			}
			if (this.force)
			{
				openMode += "f";
			}
			try
			{
				// Encoding.GetEncoding throws ArgumentException for an unknown name, and GetBytes
				// throws ArgumentNullException for null data. The IOException handler below does
				// not catch either.
				byte[] bytes = System.Text.Encoding.GetEncoding(encoding).GetBytes(data);
				// The whole byte array goes to KM in one call, followed by Du; if KM throws, Du is
				// not reached.
				StreamValue stream = (StreamValue) fileService.OpenStream(path, openMode, truncate);
				stream.KM(bytes);
				stream.Du();
			}
			catch (System.IO.IOException ex)
			{
				string message = FileUtilities.GetErrorMessage(ex);
				FileUtilities.ThrowError("Unable to write data to \"" + path + "\". Error: " + message + ".");
			}
			// cdate is the time of this call, not a value read from the new file.
			context.Qn("file", path);
			context.Qn("cdate", FileUtilities.FormatNow());
			context.QD("File creation.", "File \"" + path + "\" was created on " + FileUtilities.FormatNow() + ".");
		}
	}
}
