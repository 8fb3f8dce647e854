/*
 * Provides three IWildcardOperand implementations. The first is a constant pattern handled through
 * a WildcardConfiguration, the second is a table field whose current text is matched literally,
 * and the third wraps another operand and keeps the results of its first calls. Each method
 * receives the DataRow being evaluated, and only the field operand reads it.
 */
using System.Data;
using System.Text.RegularExpressions;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class CachingWildcardOperand : IWildcardOperand
	{
		private readonly IWildcardOperand _innerWildcardOperand;

		private string _value;
		private Regex _regex;
		private Regex _caseSensitiveRegex;

		public CachingWildcardOperand(IWildcardOperand innerWildcardOperand)
		{
			_innerWildcardOperand = innerWildcardOperand;
		}

		public bool ContainsWildcards
		{
			get { return _innerWildcardOperand.ContainsWildcards; }
		}

		public string GetValue(DataRow row)
		{
			// Caching ignores the row: once a non-empty value is stored, every later row gets it
			// back. A null or empty result is fetched again on each call.
			if (string.IsNullOrEmpty(_value))
			{
				_value = _innerWildcardOperand.GetValue(row);
			}

			return _value;
		}

		public Regex CreateRegex(DataRow row, bool isCaseSensitive)
		{
			if (isCaseSensitive)
			{
				// One regex is kept per case mode, each built from the row of its first request.
				return _caseSensitiveRegex ??
					(_caseSensitiveRegex = _innerWildcardOperand.CreateRegex(row, true));
			}

			return _regex ??
				(_regex = _innerWildcardOperand.CreateRegex(row, false));
		}
	}

	internal class ConstantValueWildcardOperand : IWildcardOperand
	{
		private readonly string _value;
		private readonly WildcardConfiguration _wildcardConfiguration;

		public ConstantValueWildcardOperand(
			string value, WildcardConfiguration wildcardConfiguration)
		{
			_value = value;
			_wildcardConfiguration = wildcardConfiguration;
		}

		public bool ContainsWildcards
		{
			get
			{
				return _wildcardConfiguration.ContainsWildcards(_value);
			}
		}

		public string GetValue(DataRow row)
		{
			// Example with '*' and '?' wildcards: 'ab*c?' becomes 'abac'. Match-all wildcards turn
			// into 'a', match-one wildcards are removed, and escaped wildcards become literal
			// symbols.
			string valueReplacedWithAll = _wildcardConfiguration.ReplaceMatchAllWildcard(_value, "a");
			string valueReplacedWithOne = _wildcardConfiguration.ReplaceMatchOneWildcard(valueReplacedWithAll, "");

			return valueReplacedWithOne;
		}

		public Regex CreateRegex(DataRow row, bool isCaseSensitive)
		{
			// The row is unused; the regex depends only on the constant pattern and the case mode.
			return _wildcardConfiguration.CreateRegex(_value, isCaseSensitive);
		}
	}

	internal class TableFieldWildcardOperand : IWildcardOperand
	{
		private readonly string _fieldName;

		public TableFieldWildcardOperand(string fieldName)
		{
			_fieldName = fieldName;
		}

		public bool ContainsWildcards
		{
			// Field contents are never treated as wildcards.
			get { return false; }
		}

		public string GetValue(DataRow row)
		{
			// The column is checked first so that a missing column is reported with the field
			// name.
			if (!row.Table.Columns.Contains(_fieldName))
			{
				throw ErrorHandling.CreateException("The field '{0}' could not be found!", _fieldName);
			}

			// A null cell gives an empty string, and a DBNull cell also gives an empty string
			// through ToString.
			return (row[_fieldName] ?? string.Empty).ToString();
		}

		public Regex CreateRegex(DataRow row, bool isCaseSensitive)
		{
			// The field text is fully escaped, so characters such as '*' or '.' in the data match
			// only themselves, and the anchors require an exact whole-value match.
			string escapedValue = Regex.Escape(GetValue(row));

			RegexOptions options = RegexOptions.IgnoreCase;
			if (isCaseSensitive)
			{
				options = RegexOptions.None;
			}

			return new Regex("^" + escapedValue + "$", RegexOptions.Compiled | options);
		}
	}
}
