using System.Collections;
using System.Linq;
using System.Text;

namespace Syrilix.Common
{
    /// <summary>
    /// Conditional appending: <c>builder.If(condition).Append(...)</c> appends only when the condition holds
    /// (otherwise the chained appends go to a builder that is thrown away).
    /// </summary>
    internal static class StringBuilderExtender
    {
        public static StringBuilder If(this StringBuilder builder, bool condition)
        {
            return condition ? builder : new StringBuilder();
        }

        public static StringBuilder IfNotEmpty(this StringBuilder builder, string value)
        {
            return builder.If(!string.IsNullOrEmpty(value));
        }

        public static StringBuilder IfNotEmpty(this StringBuilder builder, IEnumerable values)
        {
            return builder.If(values != null && values.Cast<object>().Any());
        }

        /// <summary>Appends the items separated by ", ".</summary>
        public static StringBuilder AppendList(this StringBuilder builder, IEnumerable values)
        {
            return builder.Append(string.Join(", ", values.Cast<object>()));
        }
    }
}
