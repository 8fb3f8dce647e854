using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// One choice of a property: the text shown and the value it stands for.
    /// </summary>
    public interface IOption<T>
    {
        string DisplayName { get; set; }

        T Value { get; set; }
    }

    public class Option<T> : IOption<T>
    {
        public string DisplayName { get; set; }

        public T Value { get; set; }

        public override string ToString() => DisplayName;

        /// <summary>One option per value of the enumeration T, shown by its name.</summary>
        public static IList<IOption<T>> FromEnum()
        {
            return Enum.GetValues(typeof(T)).Cast<T>()
                       .Select(value => (IOption<T>)new Option<T> { DisplayName = value.ToString(), Value = value })
                       .ToList();
        }
    }
}
