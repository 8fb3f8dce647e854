/*
 * Reads a path, calls Gr on it through the file service with option "f" only when the force input
 * parses as true, and reports the path and the current time.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class CreateDirectoryOperation : ICommand
	{
		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Creates the directory specified by the path.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=force desc=\'If force is set to true, the operation will create missing directories.\' values=\'true,false\' def=\'true\'/><input name=path desc=\'The path of the directory to be created.\' required=true/><output name=path desc=\'The directory created.\'/><output name=cdate desc=\'The create date of the directory.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			FileSystemProviderBase fileService = (LocalFileSystem) context.rZ("file.service");
			string path;
			string options;
			try
			{
				// Any exception from rD or Transcode becomes a ConnectorException tagged
				// file:MakeDir.
				path = FileUtilities.Transcode(context.rD(context.rK("path")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:MakeDir", FileUtilities.GetErrorMessage(ex));
			}
			options = "";
			if (ValueParser.ParseBool(context.rK("force")))
			{
				options += "f";
			}
			// The null and empty check runs after transcoding, so an empty path never reaches Gr.
			if (path == null || path.Equals(""))
			{
				FileUtilities.ThrowError("Directory could not be created because invalid path was specified.");
			}
			try
			{
				// Only an IOException from Gr is turned into a ThrowError message that names the
				// path; other exception types pass through unchanged.
				fileService.Gr(path, options);
			}
			catch (System.IO.IOException ex)
			{
				string message = FileUtilities.GetErrorMessage(ex);
				FileUtilities.ThrowError("Unable to create directory to \"" + path + "\". Error: " + message + ".");
			}
			context.Qn("path", path);
			// cdate is the time of this call from FormatNow, not a date read from the file system.
			// QD calls FormatNow again, so the two times can differ slightly.
			context.Qn("cdate", FileUtilities.FormatNow());
			context.QD("Directory creation.", "Directory \"" + path + "\" was created on " + FileUtilities.FormatNow() + ".");
		}
	}
}
