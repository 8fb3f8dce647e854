/*
 * Wraps a cipher engine and a MAC engine in static helpers: Encrypt and DecryptBytes space-pad a
 * password of at most 16 characters to exactly 16 and pass it with the data to CipherEngine.
 * ComputeHmac normalizes the algorithm name before running MacEngine over the data, and each
 * method rethrows engine failures as new exceptions.
 */
using System;
namespace App.Sorting
{
	class PasswordCipher
	{
		static StateContainer state;
		static PasswordCipher()
		{
			state = new StateContainer();
		}
		public static string Encrypt(string a, byte[] b)
		{
			// Passwords longer than 16 characters are rejected; exactly 16 passes unchanged, and
			// shorter ones are padded below.
			bool flag = a.Length <= 16;
			if (!flag)
			{
				throw new Exception("The password of encrypt should be less than 16 bit.");
			}
			flag = a.Length >= 16;
			if (!flag)
			{
				a = PasswordCipher.PadToLength(a, ' ', 16);
			}
			string @string;
			try
			{
				CipherEngine cipher = new CipherEngine();
				// Here the padded password reaches the engine as UTF-8 bytes, whereas DecryptBytes
				// passes it as a string through L.
				byte[] bytes = EncodingHelper.kD(a, "utf-8");
				cipher.F(bytes, 0, bytes.Length);
				cipher.e(1);
				cipher.V(0);
				cipher.h(b);
				cipher.O();
				byte[] output = cipher.h();
				@string = EncodingHelper.by(output);
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to decrypt value: " + ex.Message);
			}
			return @string;
		}
		public static byte[] DecryptBytes(string a, string b)
		{
			bool flag = a.Length <= 16;
			if (!flag)
			{
				throw new Exception("The password of decrypt should be less than 16 bit.");
			}
			flag = a.Length >= 16;
			if (!flag)
			{
				a = PasswordCipher.PadToLength(a, ' ', 16);
			}
			byte[] result;
			try
			{
				CipherEngine cipher = new CipherEngine();
				cipher.e(1);
				cipher.V(0);
				cipher.L(a);
				cipher.h(EncodingHelper.bj(b));
				cipher.A();
				byte[] array = cipher.h();
				result = array;
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to decrypt value: " + ex.Message);
			}
			return result;
		}
		public static string PadToLength(string a, char b, int c)
		{
			// Appends b until the length reaches c, so "abc" with c = 16 gains 13 spaces; a string
			// already at or beyond c is returned unchanged.
			string text = a;
			int num = a.Length;
			while (num < c)
			{
				text += b;
				num++;
			}
			return text;
		}
		public static byte[] ComputeHmac(string a, byte[] b)
		{
			byte[] result;
			try
			{
				MacEngine mac = new MacEngine();
				// Hyphenated names such as "SHA-256" become the "SHA256" form; any other name
				// reaches w as given.
				bool flag = EncodingHelper.gS(a, "SHA-1");
				if (flag)
				{
					a = "SHA1";
				}
				else
				{
					flag = EncodingHelper.gS(a, "SHA-256");
					if (flag)
					{
						a = "SHA256";
					}
					else
					{
						flag = EncodingHelper.gS(a, "SHA-384");
						if (flag)
						{
							a = "SHA384";
						}
						else
						{
							flag = EncodingHelper.gS(a, "SHA-512");
							if (flag)
							{
								a = "SHA512";
							}
						}
					}
				}
				mac.L(false);
				mac.w(a);
				mac.O(b);
				mac.V();
				result = mac.U();
			}
			catch (Exception ex)
			{
				// Any exception from the engine calls is wrapped, with the original passed in.
				throw new CryptoException(ex);
			}
			return result;
		}
	}
}
