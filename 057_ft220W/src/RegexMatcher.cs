/*
 * Turns integer flag bits into RegexOptions once, then tests each input against the stored
 * pattern.
 */
namespace ft220W
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Internal implementation.
    /// </summary>
    internal class RegexMatcher
    {
		private RegexOptions options = RegexOptions.None;
		private string pattern = "";

		public RegexMatcher(string regex, int flags)
		{
			// Bit 1 takes precedence over bit 2: flags 3 gives Singleline only, and flags 6 gives
			// Multiline plus IgnoreCase.
			if ((flags & 1) == 1)
			{
				options |= RegexOptions.Singleline;
			}
			else if ((flags & 2) == 2)
			{
				options |= RegexOptions.Multiline;
			}
			if ((flags & 4) == 4)
			{
				options |= RegexOptions.IgnoreCase;
			}
			options |= RegexOptions.CultureInvariant;
			pattern = regex;
		}

		public bool IsMatch(string input)
		{
			return Regex.IsMatch(input, pattern, options);
		}
	}
}
