using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Web {
	/// <summary>
	/// A regex-based transformation.
	/// </summary>
	public class RegularExpressionTransformation : IValueTransformation {
		#region Private and Protected Members

		/// <summary>
		/// The regular expressions which can be used for transformations.
		/// </summary>
		private readonly IEnumerable<RegularExpression> _regularExpressions;

		#endregion

		#region Public and Internal Members

		/// <summary>
		/// Initializes a new instance of the <see cref="RegularExpressionTransformation"/> class with the specified regular expressions.
		/// </summary>
		/// <param name="regularExpressions">The regular expressions.</param>
		public RegularExpressionTransformation(IEnumerable<RegularExpression> regularExpressions) {
			_regularExpressions = regularExpressions;
		}

		#endregion

		#region IValueTransformation Implementation

		/// <summary>
		/// Gets the token for this transformation.
		/// </summary>
		/// <value>
		/// The token.
		/// </value>
		public string Token {
			get { return ":"; }
		}

		/// <summary>
		/// Transforms the input with the regular expression of the specified name.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="regexName">Name of the regex.</param>
		/// <returns></returns>
		public string Transform(string input, string regexName) {
			ErrorHandling.CheckForNull("input", input);
			if (string.IsNullOrEmpty(regexName)) {
				throw new ArgumentNullException("regexName");
			}

			string matchGroup;
			string newRegexName = GetRegexNameAndMatchGroup(regexName, out matchGroup);
			// The lookup uses the name with any ".group" suffix removed. Names compare with case,
			// unlike match group names.
			if (_regularExpressions.All(x => x.Name != newRegexName)) {
				throw new ArgumentException(string.Format(Syrilix_Web_Texts.RegularExpressionNotFound, newRegexName));
			}
			// With duplicate names only the first expression in the sequence is used.
			string value = _regularExpressions.Where(x => x.Name == newRegexName).Select(x => x).First().Execute(input, matchGroup);
			return value;
		}

		#endregion

		#region Private

		private static string GetRegexNameAndMatchGroup(string regexName, out string matchGroup) {
			// "price.amount" gives expression "price" and group "amount". Empty pieces are
			// dropped, so "price." keeps the whole text "price." as the name with no group, and
			// more than one dot is rejected.
			string[] arguments = regexName.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			if (arguments.Length > 2) {
				throw new ArgumentException(string.Format(Syrilix_Web_Texts.InvalidRegularExpressionName), regexName);
			}
			string result = regexName;
			matchGroup = string.Empty;
			if (arguments.Length == 2) {
				result = arguments[0];
				matchGroup = arguments[1];
			}
			return result;
		}

		#endregion

	}
}
