namespace App.Caching
{
	/// <summary>
	/// Writes and reads a number as length bytes of a buffer: h and gw with the most significant byte first,
	/// w and gS with the least significant byte first.
	/// </summary>
	internal static class ByteConverter
	{
		public static void h(long value, byte[] buffer, int offset, int length)
		{
			for (int i = length - 1; i >= 0; i--, value >>= 8)
			{
				buffer[offset + i] = (byte) value;
			}
		}

		public static long gw(byte[] buffer, int offset, int length)
		{
			long value = 0;
			for (int i = 0; i < length; i++)
			{
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}

		public static void w(long value, byte[] buffer, int offset, int length)
		{
			for (int i = 0; i < length; i++, value >>= 8)
			{
				buffer[offset + i] = (byte) value;
			}
		}

		public static long gS(byte[] buffer, int offset, int length)
		{
			long value = 0;
			for (int i = length - 1; i >= 0; i--)
			{
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}
	}
}
