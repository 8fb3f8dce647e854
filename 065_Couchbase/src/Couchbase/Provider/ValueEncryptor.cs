/*
 * Converts a byte array to a string with a SymmetricCipher keyed from a password, and converts it
 * back. Both directions reject passwords longer than 16 characters and pad shorter ones with
 * spaces through PadKey, so the cipher always gets a 16-character key.
 */
using System;

namespace Couchbase.Provider
{
	internal class ValueEncryptor
	{
		public static string Encrypt(string password, byte[] value)
		{
			bool flag = password.Length > 16;
			if (flag)
			{
				throw new Exception("The password of encrypt should be less than 16 bit.");
			}
			bool flag2 = password.Length < 16;
			if (flag2)
			{
				// For example, "abc" becomes "abc" followed by 13 spaces.
				password = PadKey(password, ' ', 16);
			}
			string result;
			try
			{
				SymmetricCipher cipher = new SymmetricCipher();
				// Encrypt passes the key as utf-8 bytes, while Decrypt hands the padded string to
				// J.
				byte[] bytes = StringUtils.Ml(password, "utf-8");
				cipher.L(bytes, 0, bytes.Length);
				cipher.L(1);
				cipher.h(0);
				cipher.t(value);
				cipher.e();
				byte[] bytes2 = cipher.F();
				result = StringUtils.Ra(bytes2);
			}
			catch (Exception ex2)
			{
				// Any failure is rethrown as a plain Exception that keeps only the inner message.
				throw new Exception("Unable to encrypt value: " + ex2.Message);
			}
			return result;
		}

		public static byte[] Decrypt(string password, string value)
		{
			bool flag = password.Length > 16;
			if (flag)
			{
				throw new Exception("The password of decrypt should be less than 16 bit.");
			}
			bool flag2 = password.Length < 16;
			if (flag2)
			{
				password = PadKey(password, ' ', 16);
			}
			byte[] result;
			try
			{
				SymmetricCipher cipher = new SymmetricCipher();
				cipher.L(1);
				cipher.h(0);
				cipher.J(password);
				cipher.t(StringUtils.RB(value));
				cipher.q();
				byte[] bytes = cipher.F();
				result = bytes;
			}
			catch (Exception ex2)
			{
				throw new Exception("Unable to decrypt value: " + ex2.Message);
			}
			return result;
		}

		public static string PadKey(string value, char padChar, int length)
		{
			string text = value;
			int num = value.Length;
			// Appends one padChar per missing position; a value already at or beyond length is
			// returned unchanged.
			while (num < length)
			{
				text += padChar;
				num++;
			}
			return text;
		}

		private static CipherConfig config = new CipherConfig();
	}
}
