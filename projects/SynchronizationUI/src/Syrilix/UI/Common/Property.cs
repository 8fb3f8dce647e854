using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Syrilix.UI.Common
{
    /// <summary>
    /// A bindable value: every change raises PropertyChanged with the member's name; a change of Value first asks
    /// the BeforeValueChange handlers, any of which may deny it.
    /// </summary>
    public class Property<T> : IProperty<T>
    {
        private T _value;
        private string _displayName;
        private string _description;
        private bool _isEditable;
        private bool _isVisible;
        private bool _isReadOnly;
        private bool _isLongText;
        private bool _isPassword;
        private bool _showEncryptionOption;
        private bool _isEncrypted;
        private IList<IOption<T>> _options;
        private IList<IOption<string>> _configuration;

        public Property(T value)
            : this(string.Empty, string.Empty, value)
        {
        }

        public Property(string displayName, string description)
            : this(displayName, description, default(T))
        {
        }

        public Property(string displayName, string description, T value, bool isEditable = true, bool isVisible = true, string name = null)
        {
            DisplayName = displayName;
            Description = description;
            Name = name ?? displayName;
            _value = value;
            _isEditable = isEditable;
            _isVisible = isVisible;
            Watch(value, true);
        }

        public Property(string displayName, string description, T value, bool isEditable, bool isVisible,
                        bool showEncryptionOption, bool isEncrypted, bool isPassword)
            : this(displayName, description, value, isEditable, isVisible)
        {
            _showEncryptionOption = showEncryptionOption;
            _isEncrypted = isEncrypted;
            _isPassword = isPassword;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<BeforeValueChangeArgs<T>> BeforeValueChange;

        public string Name { get; }

        public string DisplayName { get => _displayName; set => Set(ref _displayName, value, nameof(DisplayName)); }

        public string Description { get => _description; set => Set(ref _description, value, nameof(Description)); }

        public T Value
        {
            get { return _value; }
            set
            {
                // An empty text is no change of a text that is not set (a bound text box shows both as empty).
                if (EqualityComparer<T>.Default.Equals(_value, value)
                    || typeof(T) == typeof(string) && string.IsNullOrEmpty((object)_value as string) && string.IsNullOrEmpty((object)value as string))
                    return;

                var handler = BeforeValueChange;
                if (handler != null)
                {
                    var args = new BeforeValueChangeArgs<T>(_value, value);
                    handler(args);
                    if (args.ChangeIsDenied)
                    {
                        // Bound controls read the kept value back.
                        OnPropertyChanged(nameof(Value));
                        return;
                    }
                }

                Watch(_value, false);
                _value = value;
                Watch(_value, true);
                OnPropertyChanged(nameof(Value));
            }
        }

        public bool IsEditable { get => _isEditable; set => Set(ref _isEditable, value, nameof(IsEditable)); }

        public bool IsVisible { get => _isVisible; set => Set(ref _isVisible, value, nameof(IsVisible)); }

        public bool IsReadOnly { get => _isReadOnly; set => Set(ref _isReadOnly, value, nameof(IsReadOnly)); }

        public bool IsLongText { get => _isLongText; set => Set(ref _isLongText, value, nameof(IsLongText)); }

        public bool IsPassword { get => _isPassword; set => Set(ref _isPassword, value, nameof(IsPassword)); }

        public bool ShowEncryptionOption { get => _showEncryptionOption; set => Set(ref _showEncryptionOption, value, nameof(ShowEncryptionOption)); }

        public bool IsEncrypted { get => _isEncrypted; set => Set(ref _isEncrypted, value, nameof(IsEncrypted)); }

        public IList<IOption<T>> Options { get => _options; set => Set(ref _options, value, nameof(Options)); }

        public IList<IOption<string>> Configuration { get => _configuration; set => Set(ref _configuration, value, nameof(Configuration)); }

        /// <summary>Parts of the description shown as links: each runs the action or opens the address it holds.</summary>
        public IList<DescriptionLink> DescriptionLinks { get; } = new List<DescriptionLink>();

        public void AddDescriptionLink(int start, int length, Action action)
        {
            DescriptionLinks.Add(new DescriptionLink(start, length, action, null));
            OnPropertyChanged(nameof(DescriptionLinks));
        }

        public void AddDescriptionLink(int start, int length, string url)
        {
            DescriptionLinks.Add(new DescriptionLink(start, length, null, url));
            OnPropertyChanged(nameof(DescriptionLinks));
        }

        public void ClearDescriptionLinks()
        {
            DescriptionLinks.Clear();
            OnPropertyChanged(nameof(DescriptionLinks));
        }

        /// <summary>
        /// Tells the views the value changed inside (e.g. a list's items) though it is the same object: an empty name
        /// (all members), so handlers that act on a new Value only are not run.
        /// </summary>
        public void NotifyChange()
        {
            OnPropertyChanged(string.Empty);
        }

        public override string ToString() => Convert.ToString(_value);

        /// <summary>A value that reports changes of its own members (e.g. a description edited in place) changes the property.</summary>
        private void Watch(T value, bool watch)
        {
            if (!(value is INotifyPropertyChanged notifying))
                return;
            if (watch)
                notifying.PropertyChanged += ValueMemberChanged;
            else
                notifying.PropertyChanged -= ValueMemberChanged;
        }

        private void ValueMemberChanged(object sender, PropertyChangedEventArgs e) => OnPropertyChanged(nameof(Value));

        /// <summary>Raised with PropertyChanged for the bound members: Mono's data binding watches only these events.</summary>
        public event EventHandler ValueChanged, DisplayNameChanged, IsEditableChanged, IsVisibleChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (string.IsNullOrEmpty(propertyName) || propertyName == nameof(Value))
                ValueChanged?.Invoke(this, EventArgs.Empty);
            else if (propertyName == nameof(DisplayName))
                DisplayNameChanged?.Invoke(this, EventArgs.Empty);
            else if (propertyName == nameof(IsEditable))
                IsEditableChanged?.Invoke(this, EventArgs.Empty);
            else if (propertyName == nameof(IsVisible))
                IsVisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Set<TField>(ref TField field, TField value, string propertyName)
        {
            if (EqualityComparer<TField>.Default.Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
