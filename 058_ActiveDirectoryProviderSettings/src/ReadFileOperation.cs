/*
 * Reads a whole file and passes its content to Qn under data. The content is converted through
 * StringUtilities calls when the encoding input is BASE64 or HEX, and otherwise decoded as text in
 * the named encoding.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class ReadFileOperation : ICommand
	{
		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Reads a text file and pushes the data out.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=file desc=\'The name of the file to read.\' required=true/><input name=encoding desc=\'The encoding of the file.\' default=\'UTF-8\' /><output name=data desc=\'The file data.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			IFileSystemProvider fileService = (LocalFileSystem) context.rZ("file.service");
			string path;
			string fileName;
			try
			{
				path = FileUtilities.Transcode(context.rD(context.rK("file")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:read", FileUtilities.GetErrorMessage(ex));
			}
			try
			{
				fileName = fileService.GetFileName(path);
				byte[] content = StringUtilities.g(context, path);
				string encoding = StringUtilities.UH(context.rK("encoding"), "utf-8");
				string data;
				// Uv compares the encoding against BASE64 and then HEX; any other value, including
				// the utf-8 given to UH, goes to Na as the encoding name.
				if (StringUtilities.Uv(encoding, "BASE64"))
				{
					data = StringUtilities.Bi(content);
				}
				else if (StringUtilities.Uv(encoding, "HEX"))
				{
					data = StringUtilities.BL(StringUtilities.Nk(content, true));
				}
				else
				{
					data = StringUtilities.Na(content, encoding);
				}
				context.Qn("data", data);
			}
			catch (System.IO.IOException ex)
			{
				throw new ConnectorException("file:read", FileUtilities.GetErrorMessage(ex));
			}
			// fileName is used only in the QD text. QD is reached only when reading and Qn have
			// completed without an IOException.
			context.QD("File read.", "File data for " + fileName);
		}
	}
}
