/*
 * Shared helpers for the file commands: they take error text from an exception, format the current
 * time, raise ConnectorException, and round-trip text through a named encoding.
 */
using System.Text;

namespace ActiveDirectoryProvider.Settings
{

	internal sealed class FileUtilities
	{
		public static string GetErrorMessage(System.Exception exception)
		{
			return exception.Message;
		}

		public static string FormatNow()
		{
			return DateTimeValue.ic().xD("s");
		}

		public static void ThrowError(string message)
		{
			throw new ConnectorException(null, message);
		}

		/// <summary>
		/// An exception that already is a ConnectorException is rethrown as is; any other one is
		/// replaced by a new ConnectorException carrying message.
		/// </summary>
		public static void ThrowOrWrap(System.Exception exception, string message)
		{
			if (exception is ConnectorException)
			{
				throw (ConnectorException) exception;
			}
			throw new ConnectorException(null, message);
		}

		/// <summary>
		/// Encodes the text with the named encoding and decodes it again with the same encoding.
		/// Characters that the encoding cannot represent come back as its replacement character.
		/// </summary>
		public static string Transcode(string text, string encoding)
		{
			return FileUtilities.Decode(Encoding.GetEncoding(encoding).GetBytes(text), encoding);
		}

		public static string Decode(byte[] data, string encoding)
		{
			return Encoding.GetEncoding(encoding).GetString(data);
		}
	}

}
