using System.Text.RegularExpressions;

namespace rxo240o {
	/// <summary>
	/// A compiled pattern of part 068: d(text) gives the matcher PatternMatcher over the text.
	/// </summary>
	internal class CompiledPattern {
		private readonly Regex regex;

		public CompiledPattern(string pattern) {
			regex = new Regex(pattern);
		}

		public PatternMatcher d(string text) {
			return new PatternMatcher(regex.Match(text ?? ""));
		}
	}

	/// <summary>
	/// A matcher of CompiledPattern: y() tells whether the current match succeeded, m(group) reads a group of it,
	/// V() moves to the next match and tells whether there is one.
	/// </summary>
	internal class PatternMatcher {
		private Match match;

		public PatternMatcher(Match first) {
			match = first;
		}

		public bool y() {
			return match.Success;
		}

		public string m(int group) {
			Group g = match.Groups[group];
			return g.Success ? g.Value : null;
		}

		public bool V() {
			match = match.NextMatch();
			return match.Success;
		}
	}
}
