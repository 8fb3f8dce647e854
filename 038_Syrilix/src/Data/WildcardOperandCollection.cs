/*
 * Combines several wildcard operands into one regex that matches when any of them matches. It
 * always reports wildcards and has no single value, so GetValue always throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class WildcardOperandCollection : IWildcardOperand
	{
		private readonly IEnumerable<IWildcardOperand> _wildcardOperands;

		public WildcardOperandCollection(IEnumerable<IWildcardOperand> wildcardOperands)
		{
			_wildcardOperands = wildcardOperands;
		}

		public bool ContainsWildcards
		{
			get
			{
				return true;
			}
		}

		public string GetValue(DataRow row)
		{
			throw ErrorHandling.CreateException(
				"GetValue is not supported for operand-collections!");
		}

		public Regex CreateRegex(DataRow row, bool isCaseSensitive)
		{
			var builder = new StringBuilder();
			// The item regexes are joined by "|", so "^a$" and "^b.*$" give "^a$|^b.*$" once the
			// trailing separator is trimmed. An empty collection gives an empty pattern, which
			// matches any text.
			var regexes = _wildcardOperands.Select(x => x.CreateRegex(row, isCaseSensitive).ToString());
			foreach (var regex in regexes)
			{
				builder.Append(regex);
				builder.Append("|");
			}

			// ToString keeps only an item regex's pattern, so case handling comes from this option
			// alone.
			var options = RegexOptions.IgnoreCase;
			if (isCaseSensitive)
			{
				options = RegexOptions.None;
			}

			return new Regex(builder.ToString().TrimEnd('|'), RegexOptions.Compiled | options);
		}
	}
}
