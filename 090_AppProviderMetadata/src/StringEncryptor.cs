/*
 * Turns a byte array into an encrypted string and turns such a string back into bytes, both keyed
 * by a password of at most 16 characters. Each call pads a shorter password with spaces through
 * PadKey, builds a fresh CipherEngine and wraps any failure in a new exception that keeps the
 * inner message.
 */
using System;
using System.Security.Cryptography;

namespace App.ProviderMetadata
{
	class StringEncryptor
	{    
		static CipherSettings settings = new CipherSettings();
		public static String Encrypt(String password, byte[] data)
		{
			if (password.Length > 16)
			  throw new System.Exception("The password of encrypt should be less than 16 bit.");
			// For example, a 10-character password gets six trailing spaces, so the key here is 16
			// characters.
			if (password.Length < 16) password = StringEncryptor.PadKey(password, ' ', 16);

			String result;
			try
			{
			  CipherEngine aes128 = new CipherEngine();
			  byte[] keyBytes = ConnectionStringParser.jl(password, "utf-8");
			  aes128.e(keyBytes, 0, keyBytes.Length);
			  aes128.I(1);
			  aes128.o(0);
			  aes128.Y(data);
			  aes128.n();

			  byte[] encryptedBytes = aes128.v();
			  result = ConnectionStringParser.Ug(encryptedBytes);
			}
			catch (System.Exception ex)
			{
			  throw new System.Exception("Unable to decrypt value: " + ex.Message);
			}

			return result;
		}

		public static byte[] DecryptToBytes(String password, String encryptedText)
		{
			if (password.Length > 16)
			  throw new System.Exception("The password of decrypt should be less than 16 bit.");
			if (password.Length < 16) password = StringEncryptor.PadKey(password, ' ', 16);

			byte[] result;
			try
			{
				CipherEngine aes128 = new CipherEngine();
				aes128.I(1);
				aes128.o(0);
				// Unlike Encrypt, this passes the padded password string straight to the engine
				// instead of through ConnectionStringParser first.
				aes128.P(password);
				aes128.Y(ConnectionStringParser.Uo(encryptedText));
				aes128.e();

				byte[] encryptedBytes = aes128.v();
				result = encryptedBytes;
			}
			catch (System.Exception ex)
			{
			  throw new System.Exception("Unable to decrypt value: " + ex.Message);
			}

			return result;
		}

		public static String PadKey(String value, char padChar, int length)
		{
			String str1 = value;
			// Adds padChar once for each missing character, so a value already at or past length
			// comes back unchanged.
			int i = value.Length; while (i < length)
			{
				str1 = str1 + padChar;
				i++;
			}
			return str1;
		}
	}
}
