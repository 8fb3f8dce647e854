/*
 * Wraps a CodecEngine the same way the certificate wrapper wraps its engine. Construction creates
 * and configures the engine, and members forward input, settings and actions to it.
 * AuthMechanismException from setters and actions is rethrown as RecordWrapException, while
 * getters pass errors through unchanged. Data goes in through WriteBytes or DecodeBytes and their
 * range and string forms, and comes back through the output and encoded getters. Encoding codes
 * map to names through a pair of switch tables, and errors and status codes reported through
 * NotifyError and NotifyStatus reach the optional listener.
 */
namespace HubSpotConnector
{
	internal class CodecWrapper : CodecComponent, System.IDisposable
	{
		public CodecWrapper(): this((CodecListener)null)
		{
		}
		
		public CodecWrapper(CodecListener listener): this(listener, (object)null)
		{
		}
		
		/// <summary>
		/// Owned by this wrapper from construction until Dispose, which sets it to null.
		/// </summary>
		private CodecEngine engine = null;
		
		/// <summary>
		/// Optional; when it is null, NotifyError and NotifyStatus do nothing.
		/// </summary>
		private CodecListener listener = null;
		
		public CodecWrapper(CodecListener listener, object owner)
		{
			this.listener = listener;
			try
			{
				// A null owner makes the wrapper its own owner. The defaults below include
				// encoding type 0, which GetEncodingName reports as UUENCODE. If any step throws
				// AuthMechanismException, the empty catch absorbs it and construction still
				// completes.
				engine = new CodecEngine(this, owner == null? this : owner);
				engine.SetCharset("");
				engine.SetLineEnding("");
				engine.SetFileName("");
				engine.SetEncodingType(0);
				engine.SetFileMode("0755");
				engine.SetStrictMode(false);
				engine.SetLineLength(1);
			}
			catch (AuthMechanismException)
			{
			}
		}
		
		public void Dispose()
		{
			// Clearing engine after disposing it makes repeated Dispose calls harmless.
			bool isDisposed = engine == null;
			if (!isDisposed)
			{
				engine.Dispose();
				engine = null;
			}
		}
		
		public virtual byte[] GetOutputBytes()
		{
			byte[] result = engine.GetOutputBytes();
			return result;
		}
		
		/// <summary>
		/// Passes the caller's array to the engine without copying it here.
		/// </summary>
		public virtual void WriteBytes(byte[] data)
		{
			try
			{
				engine.WriteBytes(data);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void WriteBytesRange(byte[] data, int offset, int length)
		{
			try
			{
				engine.WriteBytes(BinaryConverter.CopyRange(data, offset, length));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void WriteString(string text)
		{
			try
			{
				// Encodes the text with the engine's text encoding at the time of the call before
				// writing it.
				engine.WriteBytes(TextCipher.ToBytes(text, engine.GetTextEncoding()));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string GetOutputString()
		{
			string result = engine.GetOutputString();
			return result;
		}
		
		public virtual void SetCharset(string value)
		{
			try
			{
				engine.SetCharset(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual byte[] GetEncodedBytes()
		{
			byte[] result = engine.GetEncodedBytes();
			return result;
		}
		
		public virtual void DecodeBytes(byte[] data)
		{
			try
			{
				engine.DecodeBytes(data);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void DecodeBytesRange(byte[] data, int offset, int length)
		{
			try
			{
				engine.DecodeBytes(BinaryConverter.CopyRange(data, offset, length));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void DecodeString(string text)
		{
			try
			{
				// Like WriteString, but the encoded bytes go to DecodeBytes.
				engine.DecodeBytes(TextCipher.ToBytes(text, engine.GetTextEncoding()));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string GetEncodedString()
		{
			string result = engine.GetEncodedString();
			return result;
		}
		
		public virtual void SetLineEnding(string value)
		{
			try
			{
				engine.SetLineEnding(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual int GetBufferSize()
		{
			int result = engine.GetBufferSize();
			return result;
		}
		
		public virtual string GetCharset()
		{
			string result = engine.GetCharset();
			return result;
		}
		
		public virtual void SetFileName(string value)
		{
			try
			{
				engine.SetFileName(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual int GetEncodingType()
		{
			int result = engine.GetEncodingType();
			return result;
		}
		
		/// <summary>
		/// Encoding codes 0 through 16 map to names. Any other value becomes RecordWrapException
		/// around an AuthMechanismException; for example, 17 gives "The Enum value '17' is
		/// invalid."
		/// </summary>
		public virtual string GetEncodingName()
		{
			try
			{
				int encodingType = this.GetEncodingType();
				switch (encodingType)
				{
					case 0: 
						return "UUENCODE";

					case 1: 
						return "BASE_64";

					case 2: 
						return "QP";

					case 3: 
						return "URL";

					case 4: 
						return "JIS";

					case 5: 
						return "YENCODE";

					case 6: 
						return "MD5HASH";

					case 7: 
						return "SHA1HASH";

					case 8: 
						return "HEX";

					case 9: 
						return "HTML";

					case 10: 
						return "HMAC";

					case 11: 
						return "UTF8";

					case 12: 
						return "UTF7";

					case 13: 
						return "BASE_32";

					case 14: 
						return "BASE_64URL";

					case 15: 
						return "SHA256HASH";

					case 16: 
						return "PUNYCODE";

					default: 
						throw new AuthMechanismException("The Enum value '" + encodingType + "' is invalid.");
				}
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void SetEncodingType(int value)
		{
			try
			{
				engine.SetEncodingType(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Upper-cases the name before matching, so "base_64" selects code 1. This table must stay
		/// the exact mirror of GetEncodingName so names round-trip.
		/// </summary>
		public virtual void SetEncodingName(string value)
		{
			try
			{
				bool isNotNull = !(value == null);
				if (!isNotNull)
				{
					throw new AuthMechanismException("The Enum string value can't be null.");
				}
				switch (value.ToUpper())
				{
					case "UUENCODE": 
						SetEncodingType(0);
						break;

					case "BASE_64": 
						SetEncodingType(1);
						break;

					case "QP": 
						SetEncodingType(2);
						break;

					case "URL": 
						SetEncodingType(3);
						break;

					case "JIS": 
						SetEncodingType(4);
						break;

					case "YENCODE": 
						SetEncodingType(5);
						break;

					case "MD5HASH": 
						SetEncodingType(6);
						break;

					case "SHA1HASH": 
						SetEncodingType(7);
						break;

					case "HEX": 
						SetEncodingType(8);
						break;

					case "HTML": 
						SetEncodingType(9);
						break;

					case "HMAC": 
						SetEncodingType(10);
						break;

					case "UTF8": 
						SetEncodingType(11);
						break;

					case "UTF7": 
						SetEncodingType(12);
						break;

					case "BASE_32": 
						SetEncodingType(13);
						break;

					case "BASE_64URL": 
						SetEncodingType(14);
						break;

					case "SHA256HASH": 
						SetEncodingType(15);
						break;

					case "PUNYCODE": 
						SetEncodingType(16);
						break;

					default: 
						throw new AuthMechanismException("The Enum string value '" + value + "' is invalid.");
				}
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string GetFileMode()
		{
			string result = engine.GetFileMode();
			return result;
		}
		
		/// <summary>
		/// The mode is kept as a string; the constructor's default is "0755".
		/// </summary>
		public virtual void SetFileMode(string value)
		{
			try
			{
				engine.SetFileMode(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual bool GetStrictMode()
		{
			bool result = engine.GetStrictMode();
			return result;
		}
		
		public virtual void SetStrictMode(bool value)
		{
			try
			{
				engine.SetStrictMode(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual int GetLineLength()
		{
			int result = engine.GetLineLength();
			return result;
		}
		
		public virtual void SetLineLength(int value)
		{
			try
			{
				engine.SetLineLength(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string ConvertString(string text)
		{
			try
			{
				return engine.ConvertString(text);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void FlushBuffers()
		{
			try
			{
				engine.FlushBuffers();
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void ResetState()
		{
			try
			{
				engine.ResetState();
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void CloseStream()
		{
			try
			{
				engine.CloseStream();
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void Finish()
		{
			try
			{
				engine.Finish();
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// The stream must actually be a RecordStream. Otherwise the cast throws
		/// InvalidCastException, which is not converted to RecordWrapException because only
		/// AuthMechanismException is caught.
		/// </summary>
		public virtual void ReadFromStream(System.IO.Stream stream)
		{
			try
			{
				engine.ReadFromStream((RecordStream)stream);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Same cast rule as ReadFromStream: only a RecordStream is accepted.
		/// </summary>
		public virtual void WriteToStream(System.IO.Stream stream)
		{
			try
			{
				engine.WriteToStream((RecordStream)stream);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Error notifications reach the listener only if one was supplied; otherwise they are
		/// dropped.
		/// </summary>
		public virtual void NotifyError(int code, string message)
		{
			bool hasNoListener = listener == null;
			if (!hasNoListener)
			{
				listener.OnError(code, message);
			}
		}
		
		/// <summary>
		/// Status codes follow the same rule as NotifyError and are dropped when there is no
		/// listener.
		/// </summary>
		public virtual void NotifyStatus(int code)
		{
			bool hasNoListener = listener == null;
			if (!hasNoListener)
			{
				listener.OnStatus(code);
			}
		}
	}
}
