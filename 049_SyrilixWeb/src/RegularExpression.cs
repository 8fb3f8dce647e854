using System;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web {
	/// <summary>
	/// A regular expression which is executed on a string.
	/// </summary>
	public class RegularExpression {
		#region Constants

		/// <summary>
		/// The maximum value length before logging (prevents filling logs with lots of html).
		/// </summary>
		private const int MAX_VALUE_LENGTH_TO_LOG = 50;

		#endregion

		#region Private and Protected Members

		/// <summary>
		/// The regular expression.
		/// </summary>
		private readonly string _pattern;
		/// <summary>
		/// The regex object that will be used to match regular expressions.
		/// </summary>
		private readonly Regex _regex;

		#endregion

		#region Public and Internal Members

		/// <summary>
		/// Gets or sets the name of the rule.
		/// </summary>
		/// <value>
		/// The name of the rule.
		/// </value>
		public string Name { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="RegularExpression"/> class with the specified
		/// name and regular expression.
		/// </summary>
		/// <param name="name">The name of the regular-expression.</param>
		/// <param name="pattern">The regular expression.</param>
		/// <exception cref="System.ArgumentNullException">Exception is thrown when one of the arguments is null or empty.</exception>
		public RegularExpression(string name, string pattern) {
			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentNullException("name");
			}
			if (string.IsNullOrEmpty(pattern)) {
				throw new ArgumentNullException("pattern");
			}
			_pattern = pattern;
			Name = name;
			// The pattern is trimmed here while the untrimmed text is kept for log messages, so
			// surrounding whitespace never takes part in matching. Matching ignores case and lets
			// '.' cross line breaks, which suits multi-line HTML.
			_regex = new Regex(pattern.Trim(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		/// <summary>
		/// Executes the regular expression on the specified string.
		/// </summary>
		/// <param name="value">The value on which the regular expression is executed.</param>
		/// <param name="matchGroup">The matchgroup which should be returned. If null then the value of the first group in the output is returned.</param>
		/// <returns>If an empty string is passed in <c>value</c> then an empty string is returned. If a match group is specified then the value within this matchgroup is returned.
		/// If no match group is specified then a value will be returned as follows: if the regular expression is empty (not only whitespace) then an empty string is returned. If no match is found for the regular
		/// expression, an empty string will be returned. If the expression has subgroups (using the ( and ) characters), the value of the first subgroup will be returned. Otherwise the <em>entire</em> match will be returned.</returns>
		public string Execute(string value, string matchGroup) {
			// A null value throws here before any logging; an empty value is still matched, so a
			// pattern that can match empty text succeeds on it.
			Match match = _regex.Match(value);
			string formattedValue = FormatValue(value);

			if (!match.Success) {
				if (!string.IsNullOrEmpty(matchGroup)) {
					Logger.Write(LoggingLevel.Warning, "The regular-expression '{0}' did not match the value '{1}' while the matchgroup '{2}' has been requested.", _pattern, formattedValue, matchGroup);
					return string.Empty;
				}

				Logger.Write(LoggingLevel.Verbose, "The regular-expression '{0}' did not match the value '{1}'. An empty string will be returned.", _pattern, formattedValue);
				return string.Empty;
			}

			if (string.IsNullOrEmpty(matchGroup)) {
				// Group 0 is the whole match; when the pattern has any capture group, group 1
				// takes precedence. For "id=(\d+)" on "id=42" the result is "42", not "id=42".
				string defaultValue = match.Groups[0].Value;
				if (match.Groups.Count > 1) {
					defaultValue = match.Groups[1].Value;
				}
				Logger.Write(LoggingLevel.Verbose, "Retrieved '{0}' from string '{1}' with regex '{2}'.", FormatValue(defaultValue), formattedValue, _pattern);
				return defaultValue;
			}

			// Group names are compared ignoring case, so "Price" finds a group declared as
			// "price". Numbered groups are found by their number text, such as "1".
			string matchingMatchGroup = _regex.GetGroupNames().FirstOrDefault(x => x.Equals(matchGroup, StringComparison.InvariantCultureIgnoreCase));
			if (string.IsNullOrEmpty(matchingMatchGroup)) {
				Logger.Write(LoggingLevel.Warning, Syrilix_Web_Texts.UnknownMatchGroupErrorMessage, matchGroup, _pattern);
				return string.Empty;
			}
			string value1 = match.Groups[matchingMatchGroup].Value;
			Logger.Write(LoggingLevel.Verbose, "Retrieved '{0}' as '{1}' from string '{2}' with regex '{3}'.", matchGroup, FormatValue(value1), formattedValue, _pattern);
			return value1;
		}

		#endregion
		
		#region Private

		/// <summary>
		/// Formats the provided <paramref name="value"/> in order to log it.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The formatted value.</returns>
		private static string FormatValue(string value) {
			// Line breaks become spaces so a shortened value stays on one log line.
			return value.Shorten(MAX_VALUE_LENGTH_TO_LOG).Replace("\n", " ").Replace("\r", " ");
		}

		#endregion
	}
}
