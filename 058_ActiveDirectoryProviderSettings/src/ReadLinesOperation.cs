/*
 * Streams a text file and calls PushLine once per piece, numbering pieces from 1. The separators
 * \n, \r and \r\n use TextReader.ReadLine. Any other separator uses a buffered scan that looks for
 * that exact string and carries unmatched text forward between reads. The stream from oD is closed
 * with Du in a finally block, and any error from closing is ignored.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class ReadLinesOperation : ICommand
	{
		public string GetDescriptor()
		{
			return "<mirorel:info desc=\'Reads a text file and pushes the data out.\'><ns prefix=\'file\' name=\'http://www.scripting.example/ns?FileOps/2.0\'/><input name=file desc=\'The name of the file to read.\' required=true/><input name=separator desc=\'The separator of the file\' default=\'\n\' /><input name=encoding desc=\'The encoding of the file.\' default=\'UTF-8\' /><output name=line desc=\'The line number of the file.\'/><output name=data desc=\'The file data.\'/></mirorel:info>";
		}

		public void Execute(ICommandContext context)
		{
			FileSystemProviderBase fileService = (LocalFileSystem) context.rZ("file.service");
			string path;
			string fileName;
			StreamValue stream;
			try
			{
				path = FileUtilities.Transcode(context.rD(context.rK("file")), "utf-8");
			}
			catch (System.Exception ex)
			{
				throw new ConnectorException("file:readLine", FileUtilities.GetErrorMessage(ex));
			}
			stream = null;
			try
			{
				string separator = StringUtilities.UH(context.rK("separator"), "\n");
				fileName = fileService.GetFileName(path);
				stream = (StreamValue) fileService.oD(path, "r", false);
				int lineNumber = 1;
				System.IO.TextReader reader = BgP.we(stream, context.rK("encoding").ToUpper());
				// ReadLine treats \n, \r and \r\n alike as line ends, so choosing any one of the
				// three splits on all of them.
				if (StringUtilities.Us("\n", separator) || StringUtilities.Us("\r", separator) || StringUtilities.Us("\r\n", separator))
				{
					string line = null;
					while ((line = reader.ReadLine()) != null)
					{
						ReadLinesOperation.PushLine(context, line, lineNumber, fileName);
						lineNumber++;
					}
				}
				else
				{
					TextBuilder buffer = new TextBuilder();
					// The text is read in chunks of up to 204800 chars, and each chunk is appended
					// to buffer before scanning.
					char[] chars = new char[204800];
					int read = 0;
					while ((read = reader.Read(chars, 0, chars.Length)) > 0)
					{
						buffer.ht(chars, 0, read);
						int index = 0;
						int start = 0;
						// After each match, index moves past the separator and start follows it.
						// Example: a match at 5 with a two-character separator sets both index and
						// start to 7. Index restarts at 0 for every chunk.
						while ((index = buffer.A(separator, index)) >= 0)
						{
							ReadLinesOperation.PushLine(context, SubstringUtil.F(buffer, start, index), lineNumber, fileName);
							index += separator.Length;
							start = index;
							lineNumber++;
						}
						// When start is above 0, buffer is rebuilt with SubstringUtil.U from
						// start, so text after the last match stays for the next chunk.
						if (start > 0)
						{
							buffer = new TextBuilder(SubstringUtil.U(buffer, start));
						}
					}
					// The final remainder is always pushed, even when it is empty, with the next
					// line number.
					ReadLinesOperation.PushLine(context, buffer.ToString(), lineNumber, fileName);
				}
				return;
			}
			catch (System.IO.IOException ex)
			{
				throw new ConnectorException("file:read", FileUtilities.GetErrorMessage(ex));
			}
			finally
			{
				try
				{
					if (stream != null)
					{
						// Exceptions from Du are swallowed so that they cannot replace an
						// exception thrown in the try block.
						stream.Du();
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		private static void PushLine(ICommandContext context, string data, int lineNumber, string fileName)
		{
			context.Qn("data", data);
			context.Qn("line", lineNumber.ToString());
			context.QD("File read.", "File data for " + fileName);
		}
	}
}
