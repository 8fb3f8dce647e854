/*
 * Writes the data input to a file after converting it according to the encoding input. BASE64 and
 * HEX go through StringUtilities calls, and any other name is used as a text encoding with
 * Encoding.GetEncoding. The open mode and truncate flag are built from the mode and force inputs
 * in the same way as in CreateFileOperation. The path and the current time are reported
 * afterwards.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class WriteFileOperation : ICommand
	{
		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Write encoded data to a file.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=force desc=\'If force is set to true, the operation will create missing directories.\' values=\'true,false\' def=\'true\'/><input name=file desc=\'The name of the file.\' required=true/><input name=data desc=\'The data to be written to the file.\' required=true/><input name=mode desc=\'The mode of writing.\' values=\'truncate,append\' default=\'truncate\'/><input name=encoding desc=\'The encoding of the file. If none is specified the default encoding of the platform is used.\' def=\'UTF-8\'/><output name=file desc=\'The full path of the file written to.\'/><output name=cdate desc=\'The modified date of the file.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			IFileSystemProvider fileService = (LocalFileSystem) context.rZ("file.service");
			string path;
			string fileName;
			string mode;
			bool truncate;
			bool force;
			string data;
			string encoding;
			string openMode;
			try
			{
				path = FileUtilities.Transcode(context.rD(context.rK("file")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:write", FileUtilities.GetErrorMessage(ex));
			}
			try
			{
				fileName = fileService.GetFileName(path);
			}
			catch (System.IO.IOException ex)
			{
				throw new ConnectorException("file:write", FileUtilities.GetErrorMessage(ex));
			}
			mode = context.rK("mode");
			if (mode == null)
			{
				mode = "";
			}
			truncate = false;
			if (mode.Equals("truncate"))
			{
				truncate = true;
			}
			// Example: append with force gives openMode w+f and truncate false. truncate without
			// force gives w and truncate true. Any other mode gives w with truncate false.
			int append = mode.Equals("append") ? 1 : 0;
			force = ValueParser.ParseBool(context.rK("force"));
			data = context.rK("data");
			// If rK returns null for encoding, ToUpper throws a NullReferenceException before any
			// check below.
			encoding = context.rK("encoding").ToUpper();
			openMode = "w";
			if (append != 0)
			{
				openMode += "+";
			}
			if (force)
			{
				openMode += "f";
			}
			// The name check runs before any bytes are prepared, so an invalid name means nothing
			// is opened or written.
			if (fileName == null || fileName.Equals("") || fileName.Equals("."))
			{
				FileUtilities.ThrowError("The file name specified \"" + fileName + "\" is not a valid file name.");
			}
			try
			{
				byte[] bytes;
				if (StringUtilities.Uv(encoding, "BASE64"))
				{
					bytes = StringUtilities.Bj(data);
				}
				else if (StringUtilities.Uv(encoding, "HEX"))
				{
					// Hex data may start with 0x or 0X. In that case V is applied from index 2,
					// and the rest goes to NY with US-ASCII and then to BX.
					if (data.StartsWith("0x") || data.StartsWith("0X"))
					{
						bytes = StringUtilities.BX(StringUtilities.NY(SubstringUtil.V(data, 2), "US-ASCII"));
					}
					else
					{
						bytes = StringUtilities.BX(StringUtilities.NY(data, "US-ASCII"));
					}
				}
				else
				{
					// An unknown encoding name throws ArgumentException from GetEncoding, which
					// the IOException handler below does not catch.
					bytes = System.Text.Encoding.GetEncoding(encoding).GetBytes(data);
				}
				StreamValue stream = (StreamValue) fileService.OpenStream(path, openMode, truncate);
				stream.KM(bytes);
				stream.Du();
			}
			catch (System.IO.IOException ex)
			{
				// ThrowOrWrap receives the IOException together with a message that names the
				// path.
				FileUtilities.ThrowOrWrap(ex, "Unable to write data to \"" + path + "\". Error: " + FileUtilities.GetErrorMessage(ex) + ".");
			}
			context.Qn("file", path);
			// cdate is the time of this call, not a date read from the written file.
			context.Qn("cdate", FileUtilities.FormatNow());
			context.QD("File write.", "File \"" + path + "\" was created on " + FileUtilities.FormatNow() + ".");
		}
	}
}
