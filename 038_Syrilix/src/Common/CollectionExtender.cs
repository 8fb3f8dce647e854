using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Syrilix.Common
{
    /// <summary>
    /// Provides extensions for the <see cref="IEnumerable{T}"/> class.
    /// </summary>
    internal static class CollectionExtender
    {
        /// <summary>
        /// Determines whether the specified collection is null or empty.
        /// </summary>
        /// <typeparam name="T">Type of items in the <see cref="IEnumerable{T}"/>.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// An <see cref="Boolean" /> indicating whether the provided collection is null or empty.
        /// </returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            // A null collection counts as empty instead of throwing, unlike most other members
            // here.
            if (collection == null)
            {
                return true;
            }

            // Any advances the enumerator, so a single-pass sequence loses its first item after
            // this check.
            return !collection.Any();
        }

        /// <summary>
        /// Converts an <see cref="IEnumerator{T}" /> returning T to an <see cref="IEnumerable{T}" /> returning T.
        /// </summary>
        /// <typeparam name="T">Type that should be returned by the <see cref="IEnumerable{T}" />.</typeparam>
        /// <param name="enumerator">The enumerator.</param>
        /// <returns>
        /// An <see cref="IEnumerable{T}" /> that can be used within a foreach.
        /// </returns>
        public static IEnumerable<T> ToIEnumerable<T>(this IEnumerator<T> enumerator)
        {
            // Consumes the given enumerator; it is neither reset nor disposed, so the result can
            // be walked only once.
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;
            }
        }

        /// <summary>
        /// Converts an <see cref="IEnumerable{}"/> of <see cref="string"/> into a human-readable phrase.
        /// I.e. ["a", "b", "c", "d"] would return "a, b, c and d".
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>
        /// A human-readable <see langword="string" />.
        /// </returns>
        public static string ToHumanReadable(params string[] values)
        {
            return values.ToHumanReadable();
        }

        /// <summary>
        /// Splits a human-readable phrase back into its individual entries.
        /// I.e. "a, b, c and d" would return ["a", "b", "c", "d"].
        /// </summary>
        /// <param name="phrase">The phrase.</param>
        /// <returns>
        /// The individual, trimmed entries of the phrase.
        /// </returns>
        public static IEnumerable<string> FromHumanReadable(this string phrase)
        {
            // Only whole words "and" and "or" become commas, so "a, b and c" yields three entries,
            // while "band" stays intact. Empty entries are not removed: "a,, b" gives "a", "",
            // "b".
            return Regex.Replace(phrase, @"\band\b", ",")
                .Then(x => Regex.Replace(x, @"\bor\b", ","))
                .Split(',')
                .Select(x => x.Trim());
        }

        /// <summary>
        /// Concatenates all entries from the <see cref="IEnumerable{T}"/> into a human-readable phrase.
        /// I.e. ["a", "b", "c", "d"] would return "a, b, c and d".
        /// </summary>
        /// <param name="value">The values.</param>
        /// <returns>
        /// A human-readable, concatenated <see cref="string"/>.
        /// </returns>
        public static string ToHumanReadable<T>(this IEnumerable<T> value)
        {
            return value.ToHumanReadable(JoinWord.And);
        }

        /// <summary>
        /// Concatenates all entries from the <see cref="IEnumerable{T}"/> separated by the given delimiter.
        /// </summary>
        /// <param name="value">The values.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns>
        /// A concatenated <see cref="string" />.
        /// </returns>
        public static string ConcatToString<T>(this IEnumerable<T> value, string delimiter)
        {
            // An empty sequence returns an empty string.
            var stringBuilder = new StringBuilder();

            foreach (T currentValue in value)
            {
                stringBuilder.Append(currentValue);
                stringBuilder.Append(delimiter);
            }

            // Only the final delimiter is removed. For ["a","b"] with "; " the builder holds "a;
            // b; " of length 6, so lastIndex 4 cuts the trailing "; ".
            int lastIndex = stringBuilder.Length - delimiter.Length;

            // When lastIndex is zero or negative nothing is trimmed, so a single empty value
            // followed by the delimiter leaves the delimiter in the result.
            if (lastIndex > 0)
            {
                stringBuilder.Remove(lastIndex, delimiter.Length);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Concatenates all entries from the <see cref="IEnumerable{T}" /> into a human-readable phrase.
        /// I.e. ["a", "b", "c", "d"] would return "a, b, c and d".
        /// </summary>
        /// <param name="value">The values.</param>
        /// <param name="joinWord">The word to use for joining the last two entries together, default being "and".</param>
        /// <returns>
        /// A human-readable, concatenated <see cref="string" />.
        /// </returns>
        public static string ToHumanReadable<T>(this IEnumerable<T> value, JoinWord joinWord)
        {
            ErrorHandling.CheckForNull(nameof(value), value);

            // Null items and items whose text is empty are dropped before formatting, so they
            // neither appear in the phrase nor add separators.
            object[] array = value.Where(x => !ReferenceEquals(x, null))
            .Select(x => x.ToString())
            .Where(x => !string.IsNullOrEmpty(x))
            .Cast<object>().ToArray();

            // Builds placeholders such as "{0}, {1}, {2}" so that the values themselves are never
            // parsed as format strings and braces in them survive.
            string formatString = array.Select((element, index) => "{" + index + "}").Concat(", ");

            // Locates the last separator, the one between the final two entries. With a single
            // entry there is no separator, and the value is returned as is.
            int lastIndex = formatString.LastIndexOf(", ", StringComparison.CurrentCulture);

            if (lastIndex != -1)
            {
                string joinWordString = ", ";
                // For "{0}, {1}, {2}" this leaves "{0}, {1}{2}", and the join word goes back in at
                // the same index.
                formatString = formatString.Remove(lastIndex, ", ".Length);

                if (joinWord == JoinWord.Or)
                {
                    joinWordString = " or";
                }

                // With neither Or nor And, the separator restored is ", " plus a space, which
                // gives two spaces before the last entry.
                if (joinWord == JoinWord.And)
                {
                    joinWordString = " and";
                }

                // The inserted text is the join word followed by a space, so "{0}, {1}{2}" becomes
                // "{0}, {1} and {2}".
                formatString = formatString.Insert(lastIndex, string.Format("{0} ", joinWordString));
            }

            return string.Format(formatString, array);
        }

        /// <summary>
        /// Converts this collection into a lazy, repeatable one that can handle an arbitrary amount of items in its enumerator.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// An <see cref="IEnumerable{T}" /> with precached items.
        /// </returns>
        public static IEnumerable<T> AsLazyRepeatable<T>(this IEnumerable<T> collection)
        {
            // The enumerator is taken right away, so the source is read once, lazily, through that
            // single enumerator instead of once per enumeration.
            return new LazyRepeatableEnumerable<T>(collection.GetEnumerator());
        }

        /// <summary>
        /// Returns a cloned <see cref="IEnumerable{T}" /> providing all but the last item.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// A cloned <see cref="IEnumerable{T}" /> providing all but the last item.
        /// </returns>
        public static IEnumerable<T> RemoveLast<T>(this IEnumerable<T> collection)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);
            // Materialized first so that Count and Take do not enumerate the source twice; an
            // empty input gives Take(-1), which returns nothing.
            collection = collection.ToArray();

            return collection.Take(collection.Count() - 1);
        }

        /// <summary>
        /// Returns a cloned <see cref="IEnumerable{T}" /> providing all items but the first one.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// A cloned <see cref="IEnumerable{T}" /> providing all items but the first one.
        /// </returns>
        public static IEnumerable<T> RemoveFirst<T>(this IEnumerable<T> collection)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);
            // Materialized at once, so later changes to the source do not show in the result; an
            // empty input yields an empty result.
            collection = collection.ToArray();

            return collection.Skip(1);
        }

        /// <summary>
        /// Sums up all TimeSpan instances in the collection using the selector given.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="func">The function.</param>
        /// <returns>
        /// A <see cref="TimeSpan" /> containing the sum of all values.
        /// </returns>
        public static TimeSpan Sum<T>(this IEnumerable<T> collection, Func<T, TimeSpan> func)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);
            ErrorHandling.CheckForNull(nameof(func), func);

            // Zero ticks is the starting value, so an empty collection sums to TimeSpan.Zero;
            // adding TimeSpans that exceed their range throws OverflowException.
            TimeSpan identity = new TimeSpan(0L);

            return collection.Select(func).Aggregate(identity, (current, timeSpan) => current + timeSpan);
        }

        /// <summary>
        /// Returns a <see cref="string" /> representing the concatenation of all values in this <see cref="IEnumerable{T}" /> separated by the delimiter, excluding the trailing delimiter.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="collection">The enumerable collection.</param>
        /// <param name="delimiter">The delimiter to use between values.</param>
        /// <returns>
        /// A <see cref="string" /> representing the concatenation of all values in this <see cref="IEnumerable{T}" /> separated by the delimiter, excluding the trailing delimiter.
        /// </returns>
        public static string ToString<T>(this IEnumerable<T> collection, char delimiter)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);

            // Any starts one enumeration and the loop below starts another, so the source is read
            // twice.
            if (!collection.Any())
            {
                return string.Empty;
            }

            StringBuilder stringBuilder = new StringBuilder();

            foreach (T currentValue in collection)
            {
                stringBuilder.Append(currentValue);
                stringBuilder.Append(delimiter);
            }

            // TrimEnd removes every trailing delimiter, including ones that belong to the last
            // value's own text, so ["a,", "b,"] with ',' gives "a,,b".
            return stringBuilder.ToString().TrimEnd(delimiter);
        }

        /// <summary>
        /// Constructs a string based on all the objects within the collection
        /// by concatenating results from the provided <paramref name="stringSelector"/>.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="collection">The collection containing multiple objects.</param>
        /// <param name="stringSelector">The method used for converting each T into a string.</param>
        /// <returns>
        /// A string containing the concatenated version of all strings provided by <paramref name="stringSelector"/>.
        /// </returns>
        public static string CollectString<T>(this IEnumerable<T> collection, Func<T, string> stringSelector)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);

            // A null selector is not checked and fails only once there is at least one item.
            // Repeated string concatenation copies the text again for every item.
            return collection.Aggregate(string.Empty, (currentString, currentItem) => currentString + stringSelector(currentItem));
        }

        /// <summary>
        /// Returns the last x items of this collection.
        /// </summary>
        /// <typeparam name="T">Type of the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="count">The number of items to select from the end.</param>
        /// <returns>
        /// A new enumerable containing the last x items of this collection.
        /// </returns>
        public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> collection, int count)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);

            // Materialized so that Count and Skip share one enumeration. A count larger than the
            // collection returns everything, and a count of zero or below returns nothing.
            collection = collection.ToList();

            return collection.Skip(Math.Max(0, collection.Count() - count));
        }

        /// <summary>
        /// Takes chunks of elements from the given source.
        /// </summary>
        /// <typeparam name="T">Type of collection elements.</typeparam>
        /// <param name="source">Elements to take chunks from.</param>
        /// <param name="size">Number of elements per chunk.</param>
        /// <returns>Chunked sequence.</returns>
        public static IEnumerable<IEnumerable<T>> TakeChunks<T>(this IEnumerable<T> source, int size)
        {
            // The size is not validated: zero or a negative value fails here or never completes a
            // chunk. Chunks are produced lazily as the source is read.
            var elementsInChunk = new List<T>(size);

            foreach (T currentElement in source)
            {
                elementsInChunk.Add(currentElement);

                if (elementsInChunk.Count != size)
                {
                    continue;
                }

                // A new list is created after each yield, so chunks already handed out are not
                // changed by later reads.
                yield return elementsInChunk;

                elementsInChunk = new List<T>(size);
            }

            // The final chunk may be shorter than size; an empty source yields no chunks at all.
            if (elementsInChunk.Count > 0)
            {
                yield return elementsInChunk;
            }
        }

        /// <summary>
        /// Defines a method that may be executed on all entries within an <see cref="IEnumerable{T}"/>.
        /// </summary>
        /// <typeparam name="T">The type in the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="operation">The operation.</param>
        public static void ForAll<T>(this IEnumerable<T> collection, Action<T> operation)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);
            ErrorHandling.CheckForNull(nameof(operation), operation);

            foreach (T currentItem in collection)
            {
                operation(currentItem);
            }
        }

        /// <summary>
        /// Defines a method that may be executed on all entries within a non-generic <see cref="ICollection"/>.
        /// </summary>
        /// <typeparam name="T">The type in the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="operation">The operation.</param>
        public static void ForAll<T>(this ICollection collection, Action<T> operation)
        {
            ErrorHandling.CheckForNull(nameof(collection), collection);
            ErrorHandling.CheckForNull(nameof(operation), operation);

            foreach (object currentItem in collection)
            {
                // Every item is cast to T, so a single element of another type throws
                // InvalidCastException partway through the operation.
                operation((T) currentItem);
            }
        }
    }
}
