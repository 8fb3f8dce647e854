namespace PostgresDriver
{
	/// <summary>
	/// Calculate a query buffer length.
	/// </summary>
	internal class BatchSplitter
	{
		private int maxLength;
		private static int[] checkpoints = new int[] {100, 500, 1000};
		/// <summary>
		/// The database charset.
		/// </summary>
		private string charset;

		/// <summary>
		/// The limit is in bytes and the charset is used to measure the encoded size of the query
		/// text.
		/// </summary>
		public BatchSplitter(int max, string charSet)
		{
			maxLength = max;
			charset = charSet;
		}

		/// <summary>
		/// Rechecks the limit only at value indexes 100, 500 and 1000, scaling it down by how much
		/// the encoded text exceeds its character length.
		/// </summary>
		public int AdjustLimit(SqlBuilder2 b, int idx)
		{
			int result = maxLength;
			bool use_default = false;

			for (int i = 0; i < checkpoints.Length; i++)
			{
				int len = checkpoints[i];
				if (idx == len)
				{
					use_default = true;
					break;
				}
			}
			if (use_default)
			{
				byte[] bytes = System.Text.Encoding.GetEncoding(charset).GetBytes(b.ToString());
				// For example 1200 bytes for 1000 characters gives a ratio of 0.2, so a limit of
				// 8192 becomes 6553.
				float ratio = ((float)(bytes.Length - b.r()) / b.r());
				// in case of charSet is single byte
				// we will not change max length
				if (ratio > 0)
				{
					result = (int)(result - (result * ratio));
				}
			}
			return result;
		}
	}
}
