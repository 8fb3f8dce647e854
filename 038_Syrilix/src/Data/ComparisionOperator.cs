/*
 * Represents the comparison operators as eight shared instances, created once and exposed through
 * static properties. Parse maps operator text case-insensitively to one of them and accepts
 * aliases such as "==", "!=", "=>" and "=<". Any other text throws an error that lists
 * VALID_OPERATORS. ToString, Equals and GetHashCode all work on the canonical text, so "!=" parses
 * to NotEqual, whose text is "<>".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class ComparisionOperator : SyntaxTreeElement
	{
		private readonly string _stringValue;

		/// <summary>
		/// Each operator is quoted for error messages, for example "'&gt;='". The aliases "=&gt;"
		/// and "=&lt;" are accepted by Parse but not listed here.
		/// </summary>
		public static readonly IEnumerable<string> VALID_OPERATORS =
			new string[] { "<", ">", "=", "==", ">=", "<=", "<>", "!=", "Like", "In" }.Select(x => string.Format("'{0}'", x));

		public static ComparisionOperator Parse(string operatorString)
		{
			// Lower-casing lets "LIKE", "Like" and "like" all match, while the symbol operators
			// are unaffected.
			switch (operatorString.ToLower())
			{
				case ">":
					return Greater;
				case "<":
					return Lower;
				case "=":
				case "==":
					return Equal;
				case "<>":
				case "!=":
					return NotEqual;
				case "=>":
				case ">=":
					return GreaterOrEqual;
				case "=<":
				case "<=":
					return LowerOrEqual;
				case "like":
					return Like;
				case "in":
					return In;
			}

			// Reached for any text that no case matches, including the empty string.
			throw Syrilix.Common.ErrorHandling.CreateException(
				"The value '{0}' is not a valid operator. Valid operators are {1}",
				operatorString,
				VALID_OPERATORS.ToHumanReadable(JoinWord.Or));
		}

		private static readonly ComparisionOperator _equal;
		private static readonly ComparisionOperator _notEqual;
		private static readonly ComparisionOperator _greater;
		private static readonly ComparisionOperator _lower;
		private static readonly ComparisionOperator _greaterOrEual;
		private static readonly ComparisionOperator _lowerOrEqual;
		private static readonly ComparisionOperator _like;
		private static readonly ComparisionOperator _in;

		public static ComparisionOperator Equal { get { return _equal; } }

		public static ComparisionOperator NotEqual { get { return _notEqual; } }

		public static ComparisionOperator Greater { get { return _greater; } }

		public static ComparisionOperator Lower { get { return _lower; } }

		public static ComparisionOperator GreaterOrEqual { get { return _greaterOrEual; } }

		public static ComparisionOperator LowerOrEqual { get { return _lowerOrEqual; } }

		public static ComparisionOperator In { get { return _in; } }

		public static ComparisionOperator Like { get { return _like; } }

		/// <summary>
		/// The static constructor runs before any static member is first used, so Parse and the
		/// properties always see initialised instances.
		/// </summary>
		static ComparisionOperator()
		{
			_equal = new ComparisionOperator("=");
			_notEqual = new ComparisionOperator("<>");

			_greater = new ComparisionOperator(">");
			_lower = new ComparisionOperator("<");
			_greaterOrEual = new ComparisionOperator(">=");
			_lowerOrEqual = new ComparisionOperator("<=");
			_like = new ComparisionOperator("LIKE");
			_in = new ComparisionOperator("IN");
		}

		/// <summary>
		/// The constructor is private, so only the static constructor creates instances. Callers
		/// obtain them through Parse or the properties.
		/// </summary>
		private ComparisionOperator(string stringValue)
		{
			_stringValue = stringValue;
		}

		public override string ToString()
		{
			return _stringValue;
		}

		public override bool Equals(object obj)
		{
			// The type must match exactly. Equality is then ordinal on the canonical text, so two
			// instances with the same text are equal.
			if (obj == null || GetType() != obj.GetType())
				return false;

			return (((ComparisionOperator)obj)._stringValue.Equals(_stringValue));
		}

		public override int GetHashCode()
		{
			return _stringValue.GetHashCode();
		}
	}
}
