/*
 * Turns bytes into a string and back through an nRR object keyed by the password, which both
 * directions force to exactly 16 characters: longer passwords throw, and shorter ones are
 * space-padded.
 */
using System;

namespace rqo220f
{
	internal class PasswordCipher
	{
		private static nRb helper = new nRb();

		public static string Encrypt(string password, byte[] data)
		{
			string result;
			if (password.Length > 16)
			{
				throw new Exception("The password of encrypt should be less than 16 bit.");
			}
			if (password.Length < 16)
			{
				// For example, "abc" gains 13 spaces to reach length 16.
				password = PasswordCipher.PadRight(password, ' ', 16);
			}
			try
			{
				nRR cipher = new nRR();
				byte[] key = StringUtil.gI(password, "utf-8");
				cipher.c(key, 0, key.Length);
				cipher.W(1);
				cipher.f(0);
				cipher.G(data);
				cipher.J();
				result = StringUtil.Ey(cipher.O());
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to decrypt value: " + ex.Message);
			}
			return result;
		}

		public static byte[] Decrypt(string password, string value)
		{
			byte[] result;
			if (password.Length > 16)
			{
				throw new Exception("The password of decrypt should be less than 16 bit.");
			}
			if (password.Length < 16)
			{
				password = PasswordCipher.PadRight(password, ' ', 16);
			}
			try
			{
				nRR cipher = new nRR();
				cipher.W(1);
				cipher.f(0);
				// Unlike Encrypt, the padded password string is handed to the cipher directly
				// rather than as converted bytes.
				cipher.O(password);
				cipher.G(StringUtil.Eu(value));
				cipher.e();
				result = cipher.O();
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to decrypt value: " + ex.Message);
			}
			return result;
		}

		public static string PadRight(string value, char padding, int length)
		{
			string text = value;
			int i = value.Length;
			// Appends one padding char per missing position, so a value already at or beyond
			// length is returned unchanged.
			while (i < length)
			{
				text += padding.ToString();
				i++;
			}
			string result = text;
			return result;
		}
	}
}
