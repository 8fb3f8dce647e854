/*
 * Flattens an object graph into a dictionary of dotted property paths mapped to strings.
 * ToPropertyDictionary dispatches on the value's type. Dictionaries and class instances recurse
 * with a name prefix that ends in a dot, and scalars, strings, enumerables and value types become
 * single entries. The partial results are merged, and trailing dots are trimmed from the keys.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;

	using Syrilix.Common;

	public static class ObjectExtender
	{
		/// <summary>
		/// Each class property adds two levels, once in ClassToPropertyDictionary and once in its
		/// recursive call, and each dictionary entry adds one, so the limit bounds both deep and
		/// cyclic graphs.
		/// </summary>
		private const int MAX_LEVELS_OF_NESTING = 20;

		public static IDictionary<string, string> ToPropertyDictionary(this object obj)
		{
			return ToPropertyDictionary(obj, 1, string.Empty);
		}

		private static IDictionary<string, string> ToPropertyDictionary(object value, int level, string name)
		{
			if (level > MAX_LEVELS_OF_NESTING)
			{
				throw ErrorHandling.CreateException(
					string.Format("Too many levels of nesting: {0} is the maximum allowed!", MAX_LEVELS_OF_NESTING));
			}

			IDictionary<string, string> dictionary;
			switch (value)
			{
				// A null value yields no entry at all, so null properties are absent from the
				// result rather than mapped to an empty string.
				case null:
					dictionary = new Dictionary<string, string>();
					break;
				// IDictionary is tested before IEnumerable, so dictionaries are expanded by key
				// rather than joined.
				case IDictionary nestedDictionary:
					dictionary = DictionaryToPropertyDictionary(nestedDictionary, level, name);
					break;
				// String comes before IEnumerable so that a string is kept whole instead of being
				// joined character by character.
				case string _:
				case IEnumerable _:
				case DateTime _:
				case IFormattable _:
					dictionary = ToDictionary(value, name);
					break;
				default:
					// Structs that are not IFormattable are not expanded; they are stored using
					// their ToString.
					if (!value.GetType().IsClass)
					{
						dictionary = ToDictionary(value, name);
					}
					else
					{
						dictionary = ClassToPropertyDictionary(value, level + 1, name);
					}

					break;
			}

			// Names are built with a trailing dot, so "Address.City." becomes the key
			// "Address.City", and a scalar at the top level gets the key "".
			return dictionary.ToDictionary(x => x.Key.Trim('.'), x => x.Value);
		}

		private static IDictionary<string, string> ClassToPropertyDictionary(object value, int level, string name)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();

			foreach (PropertyInfo propertyInfo in value.GetType().GetProperties())
			{
				// Indexers are skipped because they cannot be read without arguments.
				if (propertyInfo.GetIndexParameters().Length != 0)
				{
					continue;
				}

				object obj = propertyInfo.GetValue(value);
				IDictionary<string, string> propertyDictionary = ToPropertyDictionary(obj, level + 1, name + propertyInfo.Name + ".");
				dictionary = Merge(dictionary, propertyDictionary);
			}

			return dictionary;
		}

		private static IDictionary<string, string> DictionaryToPropertyDictionary(
			IDictionary dictionary,
			int level,
			string name)
		{
			IEnumerable<IDictionary<string, string>> entryDictionaries = dictionary.Keys.Cast<object>().Select(
				x => ToPropertyDictionary(dictionary[x], level + 1, string.Format("{0}{1}.", name, x)));

			return Merge(entryDictionaries);
		}

		private static Dictionary<string, string> Merge(IEnumerable<IDictionary<string, string>> dictionaries)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (IDictionary<string, string> item in dictionaries)
			{
				dictionary = Merge(dictionary, item);
			}

			return dictionary;
		}

		private static Dictionary<string, string> Merge(Dictionary<string, string> dict1, IDictionary<string, string> dict2)
		{
			// Union removes identical pairs, but two different values under the same key make
			// ToDictionary throw ArgumentException.
			return dict1.Union(dict2).ToDictionary(pair => pair.Key, pair => pair.Value);
		}

		private static IDictionary<string, string> ToDictionary(object value, string name)
		{
			return new Dictionary<string, string> { { name, ToString(value) } };
		}

		private static string ToString(object value)
		{
			switch (value)
			{
				case null:
					return string.Empty;
				case string str:
					return str;
				case IEnumerable enumerable:
					return string.Join(",", enumerable.Cast<object>().Select(x => x.ToString()).ToArray());
				case DateTime dateTime:
					// Dates are converted to UTC and written in the round-trip "o" format.
					return dateTime.ToUniversalTime().ToString("o");
				case IFormattable formattable:
					// Numbers and other formattables use en-US formatting, so the output does not
					// depend on the machine's culture.
					return formattable.ToString((string)null, new CultureInfo("en-US"));
				default:
					return value.ToString();
			}
		}
	}
}
