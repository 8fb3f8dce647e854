using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;

namespace Syrilix.SharePoint.UI.Administration.Lists.Security
{
	public class RijndaelCiphering
	{
		// Encryption Constants
		static readonly string PASS_PHRASE = "PASSPHRASE_PLACEHOLDER";
		static readonly string SALT_VALUE = "SALT_PLACEHOLDER";
		static readonly string HASH_ALGORITHM = "MD5";
		static readonly int PASSWORD_ITERATIONS = 3;
		static readonly string INIT_VECTOR = "IV_PLACEHOLDER16";
		static readonly int KEY_SIZE = 128;  // can be 192 or 256
		
		public static string Encrypt(string plainText)
		{
			// Convert strings into byte arrays.
			// Let us assume that strings only contain ASCII codes.
			// If strings include Unicode characters, use Unicode, UTF7, or UTF8 
			// encoding.
			byte[] initVectorBytes = Encoding.ASCII.GetBytes(INIT_VECTOR);
			byte[] saltValueBytes = Encoding.ASCII.GetBytes(SALT_VALUE);
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

			// First, we must create a password, from which the key will be 
			// derived. This password will be generated from the specified 
			// passphrase and salt value. The password will be created using
			// the specified hash algorithm. Password creation can be done in
			// several iterations.
			var password = new PasswordDeriveBytes(PASS_PHRASE, saltValueBytes, HASH_ALGORITHM, PASSWORD_ITERATIONS);

			// Use the password to generate pseudo-random bytes for the encryption
			// key. Specify the size of the key in bytes (instead of bits).
			byte[] keyBytes = password.GetBytes(KEY_SIZE / 8);

			// Create uninitialized Rijndael encryption object.
			var symmetricKey = new RijndaelManaged();

			// It is reasonable to set encryption mode to Cipher Block Chaining
			// (CBC). Use default options for other symmetric key parameters.
			symmetricKey.Mode = CipherMode.CBC;

			// Generate encryptor from the existing key bytes and initialization
			// vector. Key size will be defined based on the number of the key
			// bytes.
			ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

			// Define memory stream which will be used to hold encrypted data.
			var memoryStream = new MemoryStream();

			// Define cryptographic stream (always use Write mode for encryption).
			var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

			// Start encrypting.
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

			// Finish encrypting.
			cryptoStream.FlushFinalBlock();

			// Convert our encrypted data from a memory stream into a byte array.
			byte[] cipherTextBytes = memoryStream.ToArray();

			// Close both streams.
			memoryStream.Close();
			cryptoStream.Close();

			// Convert encrypted data into a base64-encoded string.
			string cipherText = Convert.ToBase64String(cipherTextBytes);

			// encode special characters
			cipherText = EncodeSpecialCharacters(cipherText);

			// Return encrypted string.
			return cipherText;
		}

		private static string EncodeSpecialCharacters(string stringToReplace)
		{
			stringToReplace = stringToReplace.Replace("+", ".");
			stringToReplace = stringToReplace.Replace("/", "!");
			stringToReplace = stringToReplace.Replace("=", "%");
			return stringToReplace;
		}

		internal static string Decrypt(string cipherText)
		{
			try
			{
				// Convert strings defining encryption key characteristics into byte
				// arrays. Let us assume that strings only contain ASCII codes.
				// If strings include Unicode characters, use Unicode, UTF7, or UTF8
				// encoding.
				byte[] initVectorBytes = Encoding.ASCII.GetBytes(INIT_VECTOR);
				byte[] saltValueBytes = Encoding.ASCII.GetBytes(SALT_VALUE);

				// Convert our ciphertext into a byte array.
				string parsedCipherText = DecodeSpecialCharacters(cipherText);
				byte[] cipherTextBytes = Convert.FromBase64String(parsedCipherText);

				// First, we must create a password, from which the key will be
				// derived. This password will be generated from the specified
				// passphrase and salt value. The password will be created using
				// the specified hash algorithm. Password creation can be done in
				// several iterations.
				var password = new PasswordDeriveBytes(PASS_PHRASE, saltValueBytes, HASH_ALGORITHM, PASSWORD_ITERATIONS);

				// Use the password to generate pseudo-random bytes for the encryption
				// key. Specify the size of the key in bytes (instead of bits).
				byte[] keyBytes = password.GetBytes(KEY_SIZE / 8);

				// Create uninitialized Rijndael encryption object.
				var symmetricKey = new RijndaelManaged();
				// It is reasonable to set encryption mode to Cipher Block Chaining
				// (CBC). Use default options for other symmetric key parameters.
				symmetricKey.Mode = CipherMode.CBC;
				
				// Generate decryptor from the existing key bytes and initialization
				// vector. Key size will be defined based on the number of the key
				// bytes.
				ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

				// Define memory stream which will be used to hold encrypted data.
				var memoryStream = new MemoryStream(cipherTextBytes);
				
				// Define cryptographic stream (always use Read mode for encryption).
				var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
				
				// Since at this point we don't know what the size of decrypted data
				// will be, allocate the buffer long enough to hold ciphertext;
				// plaintext is never longer than ciphertext.
				var plainTextBytes = new byte[cipherTextBytes.Length];
				
				// Start decrypting.
				int decryptedByteCount = 0;
				int bytesRead;
				while ((bytesRead = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
				{
					decryptedByteCount += bytesRead;
				}

				// Close both streams.
				memoryStream.Close();
				cryptoStream.Close();

				// Convert decrypted data into a string. 
				// Let us assume that the original plaintext string was UTF8-encoded.
				string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

				// Return decrypted string.   
				return plainText;
			}
			catch (FormatException)
			{
				return cipherText;
			}
		}

		private static string DecodeSpecialCharacters(string stringToReplace)
		{
			stringToReplace = stringToReplace.Replace(".", "+");
			stringToReplace = stringToReplace.Replace("!", "/");
			stringToReplace = stringToReplace.Replace("%", "=");
			return stringToReplace;
		}
	}
}
