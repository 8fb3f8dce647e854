/*
 * Builds count phrases with a plain "s" plural and an optional verb: CreatePhrase(2, "file", "is",
 * "are") gives "2 files are", a count of 1 gives "1 file is", and 0 or negative counts take the
 * plural.
 */
namespace Syrilix.Common
{
	internal static class PhrasingUtility
	{
		public static string CreatePhrase(int count, string phrase)
		{
			return CreatePhrase(count, phrase, string.Empty, string.Empty);
		}

		public static string CreatePhrase(int count, string phrase, string verbSingle, string verbPlural)
		{
			string text = "s";
			string text2 = verbPlural;
			if (count == 1)
			{
				text = string.Empty;
				text2 = verbSingle;
			}
			if (!string.IsNullOrEmpty(text2))
			{
				text2 = " " + text2;
			}
			return string.Format("{0} {1}{2}{3}", new object[4] { count, phrase, text, text2 });
		}
	}
}
