/*
 * Exposes an IProperty<T> value as an untyped object and relays the property's change events that
 * name Value.
 */
using System.ComponentModel;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
	internal class ComboBoxPropertyWrapper<T> : INotifyPropertyChanged
	{
		private readonly IProperty<T> _property;

		public ComboBoxPropertyWrapper(IProperty<T> property)
		{
			_property = property;
			property.PropertyChanged += OnPropertyChanged;
		}

		public object Value
		{
			get => _property.Value;
			// The cast throws if the assigned object is not a T.
			set => _property.Value = (T) value;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) 
		{
			if (PropertyChanged == null) return;
			if (e.PropertyName != nameof(Value)) return;
			// The original sender is forwarded, not this wrapper.
			PropertyChanged(sender, e);
		}
	}
}
