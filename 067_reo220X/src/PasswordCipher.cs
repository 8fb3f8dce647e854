/*
 * Pads a password of at most 16 characters to exactly 16 with spaces and runs data through a tHW
 * object in two directions. Encrypt passes it the padded password as bytes from pH.Rx and the raw
 * data, calls K, and returns pH.Hc of E's result. Decrypt passes it the padded password string and
 * pH.Hv of the given string, calls x, and returns E's bytes. Because of the padding, "abc" and
 * "abc" followed by spaces give the same padded password.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Management;

namespace reo220X
{
	internal class PasswordCipher
	{
        private static tHa sharedInstance = new tHa();
		public static string Encrypt(string password, byte[] data)
		{
			tHW texasHoldem;
			byte[] buffer;
			byte[] array;
			string text;
			
			// Length counts chars, so a password of more than 16 characters is rejected before any
			// tHW work starts.
			if (password.Length > 16)
			{
				throw new Exception("The password of encrypt should be less than 16 bit.");
			}
			if (password.Length < 16)
			{
				// For example, "secret" (6 chars) gains 10 spaces to reach 16.
				password = PasswordCipher.PadRight(password, ' ', 16);
			}
			try
			{
				texasHoldem = new tHW();
				buffer = pH.Rx(password, "utf-8");
				texasHoldem.U(buffer, 0, buffer.Length);
				texasHoldem.w(1);
				texasHoldem.g(0);
				texasHoldem.H(data);
				texasHoldem.K();
				array = texasHoldem.E();
				text = pH.Hc(array);
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to decrypt value: " + ex.Message);
			}
			return text;
		}
		public static byte[] Decrypt(string password, string hexValue)
		{
			tHW texasHoldem;
			byte[] array;
			byte[] array2;
			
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
				texasHoldem = new tHW();
				// Both methods call w(1) and g(0), but here those calls come before the password
				// is supplied, and the password goes in as a string through J rather than as
				// bytes.
				texasHoldem.w(1);
				texasHoldem.g(0);
				texasHoldem.J(password);
				texasHoldem.H(pH.Hv(hexValue));
				texasHoldem.x();
				array = texasHoldem.E();
				array2 = array;
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to decrypt value: " + ex.Message);
			}
			return array2;
		}
		public static string PadRight(string value, char padChar, int totalLength)
		{
			string text = value;
			// Adds one padChar per pass, so ("abc", ' ', 5) gives "abc  ". A value already at or
			// past totalLength is returned unchanged.
			for (int current = value.Length; current < totalLength; current++)
			{
				text += padChar;
			}
			return text;
		}
		public PasswordCipher()
		{
		}
	}
}
