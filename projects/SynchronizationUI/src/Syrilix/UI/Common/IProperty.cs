using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// A value a view shows and edits, with its texts, states and choices; views bind to its members by name.
    /// </summary>
    public interface IProperty<T> : INotifyPropertyChanged
    {
        event Action<BeforeValueChangeArgs<T>> BeforeValueChange;

        string Name { get; }

        string DisplayName { get; set; }

        string Description { get; set; }

        T Value { get; set; }

        bool IsEditable { get; set; }

        bool IsVisible { get; set; }

        bool IsReadOnly { get; set; }

        bool IsLongText { get; set; }

        bool IsPassword { get; set; }

        bool ShowEncryptionOption { get; set; }

        bool IsEncrypted { get; set; }

        IList<IOption<T>> Options { get; set; }

        IList<IOption<string>> Configuration { get; set; }

        IList<DescriptionLink> DescriptionLinks { get; }

        void NotifyChange();
    }

    /// <summary>A link over part of a property's description.</summary>
    public class DescriptionLink
    {
        public DescriptionLink(int start, int length, Action action, string url)
        {
            Start = start;
            Length = length;
            Action = action;
            Url = url;
        }

        public int Start { get; }

        public int Length { get; }

        public Action Action { get; }

        public string Url { get; }
    }
}
