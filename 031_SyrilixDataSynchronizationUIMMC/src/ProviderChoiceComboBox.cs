/*
 * Presents a provider choice as a searchable combo box bound two ways to an IProperty, with a
 * small hint line and a tags line shown beneath it. Changes to the property reload the option list
 * and select the matching option. A committed or changed selection is written back to the
 * property. Typing filters the options case-insensitively against each provider's invariant name,
 * description and tags, and opens the drop-down. Closing the drop-down on text that names no
 * listed option puts the property's current selection back.
 */
#region
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syrilix.UI.Common;
#endregion

namespace Syrilix.Data.Synchronization.UI.MMC
{
    public class ProviderChoiceComboBox : UserControl
    {
        /// <summary>
        /// Must also implement INotifyPropertyChanged, or the cast in the constructor throws
        /// InvalidCastException.
        /// </summary>
        private readonly IProperty<ProviderChoiceViewModel> _property;
        private readonly ComboBox _comboBox;
        private readonly Label _tagLabel;
        private readonly Label _hintLabel;

        public ProviderChoiceComboBox(IProperty<ProviderChoiceViewModel> property)
        {
            Size = new Size(300, 80);

            var outerPanel = new Panel
            {
                Dock = DockStyle.Fill,
                AutoSize = false,
                Padding = new Padding(-3, 7, 0, -3),
                ForeColor = Color.DimGray
            };

            // Placed at fixed offsets inside the panel (hint at Top 5, tags at Top 20) rather than
            // docked.
            _hintLabel = new Label
            {
                Dock = DockStyle.None,
                AutoSize = false,
                Padding = new Padding(0, 0, 0, 0),
                ForeColor = Color.DimGray,
                Text = string.Empty,
                Top = 5,
                Width = 300,
                Height = 15
            };

            _hintLabel.Font = new Font(_hintLabel.Font.FontFamily, 6.5f);
            outerPanel.Controls.Add(_hintLabel);

            _tagLabel = new Label
            {
                Dock = DockStyle.None,
                AutoSize = false,
                ForeColor = Color.DimGray,
                Top = 20,
                Height = 45,
                Width = 300
            };

            outerPanel.Controls.Add(_tagLabel);
            Controls.Add(outerPanel);

            _comboBox = new ComboBox
            {
                Dock = DockStyle.Top,
            };

            Controls.Add(_comboBox);

            _property = property;
            ((INotifyPropertyChanged)_property).PropertyChanged += Property_OnPropertyChanged;

            // With Sorted on, the list is ordered by the DisplayName text, wherever UpdateItems
            // adds an item.
            _comboBox.Sorted = true;
            _comboBox.DisplayMember = "DisplayName";
            _comboBox.ValueMember = "Value";

            _comboBox.SelectedValueChanged += OnSelectedValueChanged;
            _comboBox.SelectionChangeCommitted += OnSelectionChangeCommitted;
            _comboBox.TextUpdate += OnTextUpdate;
            _comboBox.DropDownClosed += ComboBoxOnDropDownClosed;
        }

        private void ComboBoxOnDropDownClosed(object sender, EventArgs e)
        {
            // Text that names no listed option is treated as an abandoned search, so the bound
            // value is restored; otherwise the list is refreshed for the chosen name.
            if (_comboBox.Items.Cast<IOption<ProviderChoiceViewModel>>().ToArray().All(x => x.DisplayName != CurrentText))
            {
                WritePropertyToControl();
            }
            else
            {
                UpdateItems();
            }
        }

        private string CurrentText
        {
            get
            {
                try
                {
                    return _comboBox.Text;
                }
                catch (ArgumentException)
                {
                }
                // If reading Text throws ArgumentException, the first item is selected and the
                // text counts as empty.
                _comboBox.SelectedIndex = 0;
                return string.Empty;
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Fills the list and selects the bound value once the control is placed in a parent.
            WritePropertyToControl();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            ((INotifyPropertyChanged)_property).PropertyChanged -= Property_OnPropertyChanged;
            _comboBox.SelectedValueChanged -= OnSelectedValueChanged;
            _comboBox.SelectionChangeCommitted -= OnSelectionChangeCommitted;
            _comboBox.TextUpdate -= OnTextUpdate;
            _comboBox.DropDownClosed -= ComboBoxOnDropDownClosed;
        }

        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            WriteControlToProperty();
        }

        private void Property_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WritePropertyToControl();
        }

        private void OnSelectionChangeCommitted(object sender, EventArgs e)
        {
            WriteControlToProperty();
        }

        private void OnTextUpdate(object sender, EventArgs e)
        {
            UpdateItems();
            ShowDropDown();
        }

        private void ShowDropDown()
        {
            if (_comboBox.DroppedDown)
            {
                return;
            }

            _comboBox.DroppedDown = true;
            Cursor.Current = Cursors.Default;
        }

        private void UpdateItems()
        {
            // With no items at all, the selection is cleared before filtering.
            if (_comboBox.Items.Cast<object>().Any() == false)
            {
                _comboBox.SelectedIndex = -1;
            }

            UpdateItems(CurrentText);
        }

        private void UpdateItems(string text)
        {
            var currentItems = _comboBox.Items.Cast<IOption<ProviderChoiceViewModel>>().ToArray();
            IEnumerable<IOption<ProviderChoiceViewModel>>
                items = _property.Options;

            // Filtering is skipped when the text exactly equals a listed display name, so a
            // settled selection shows every option. The check reads CurrentText, not the text
            // argument. With an empty argument, filtering keeps only options with at least one
            // non-null searchable field.
            if (currentItems.All(x => x.DisplayName != CurrentText))
            {
                items = items.Where(x => ItemMatchesTextInput(x, text));
            }

            // The list is patched in place rather than rebuilt, so options present both before and
            // after are not removed and re-added.
            foreach (var item in currentItems)
            {
                if (items.Contains(item) == false)
                {
                    _comboBox.Items.Remove(item);
                }
            }

            foreach (var item in items)
            {
                if (currentItems.Contains(item) == false)
                {
                    _comboBox.Items.Add(item);
                }
            }
        }

        private ProviderChoiceViewModel CurrentProvider
            => (_comboBox.SelectedItem as IOption<ProviderChoiceViewModel>)?.Value;

        private void WritePropertyToControl()
        {
            UpdateItems(string.Empty);

            // Returns before touching the labels when the selection already matches, which also
            // ends any round trip from WriteControlToProperty.
            if (AreEqual(CurrentProvider, _property.Value))
            {
                return;
            }

            // Selects null when no option's value equals the property value.
            _comboBox.SelectedItem = _property.Options.FirstOrDefault(x => AreEqual(x.Value, _property.Value));
            RefreshTagsAndHint();
        }

        private void RefreshTagsAndHint()
        {
            // With nothing selected the labels keep their previous text.
            if (CurrentProvider is null)
            {
                return;
            }

            // Empty Tags gives no text. Null Tags gives "Tags: " alone, since null?.Length is not
            // 0. Tags {"a","b"} gives "Tags: a, b".
            _tagLabel.Text = CurrentProvider?.Tags?.Length == 0
                ? string.Empty
                : "Tags: " + string.Join(", ", CurrentProvider.Tags ?? new string[0]);
            // The hint is read from the property value, which WritePropertyToControl and
            // WriteControlToProperty have set to match the selection before calling here.
            _hintLabel.Text = _property.Value.HintToShow;
        }

        private void WriteControlToProperty()
        {
            // A null selection is never written, so clearing the box leaves the property
            // unchanged.
            if (!(CurrentProvider is null) && AreEqual(CurrentProvider, _property.Value) == false)
            {
                _property.Value = CurrentProvider;
                RefreshTagsAndHint();
            }
        }

        /// <summary>
        /// Null-safe equality: two nulls are equal, and otherwise the first value's Equals decides.
        /// </summary>
        private static bool AreEqual(object value1, object value2) =>
            value1 is null ? value2 is null : value1.Equals(value2);

        private static bool ItemMatchesTextInput(
            IOption<ProviderChoiceViewModel> option,
            string text)
        {
            var provider = option.Value;
            var stuff = new List<string> { provider.InvariantName, provider.Description };
            if (provider.Tags != null)
            {
                stuff.AddRange(provider.Tags.Where(x => x != null));
            }
            // Both sides are lower-cased for a case-insensitive substring match. An empty text
            // matches any option with a non-null field, e.g. "sql" matches a description
            // containing "SQL".
            return stuff.Any(x => x != null && x.ToLower().Contains(text.ToLower()));
        }
    }
}
