/*
 * Edits one integer property as either a "disabled" value or a threshold typed into a numeric box,
 * with two radio buttons choosing between them. Bind takes the property and reads its range,
 * disabled value, labels and starting threshold from the property's configuration options. It then
 * sets the controls from those values. User changes flow from the radio and numeric handlers into
 * the property through RefreshControlStates, and property changes flow back into the controls
 * through a PropertyChanged handler. Both paths unhook the control handlers first and rehook them
 * afterwards, so setting one side does not re-enter the other.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Syrilix.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    public partial class ThresholdControl : UserControl, IBindableControl
    {
        /// <summary>
        /// Stays false until Bind has finished, so the numeric handlers ignore events raised while
        /// the control is being set up.
        /// </summary>
        private bool _initialized;
        private IProperty<int> _property;
        private int _maxValue;
        private int _minValue;
        /// <summary>
        /// Property value that stands for the disabled choice; rbDisabled is kept checked whenever
        /// the property holds it.
        /// </summary>
        private int _disabledValue;
        private string _disabledText;
        private string _enabledText;
        private string _thresholdUnitText;
        /// <summary>
        /// Threshold given to the property when the user switches from the disabled choice to the
        /// enabled one.
        /// </summary>
        private int _tresholdInitialValue;

        public ThresholdControl()
        {
            InitializeComponent();
        }

        public void Bind(object source)
        {
            // The rest of Bind dereferences _property, so source must implement IProperty<int>.
            _property = source as IProperty<int>;
            // A value of zero or below leaves the designer's starting value of 1 in the box.
            if (_property.Value > 0)
            {
                nUpDownThreshold.Value = _property.Value;
            }

            // Every option is required: a missing option, or an int option whose text does not
            // parse, throws and ends Bind.
            _maxValue = SetConfigurationValue<int>("MaxValue");
            _minValue = SetConfigurationValue<int>("MinValue");
            _disabledValue = SetConfigurationValue<int>("DisabledValue");
            _disabledText = SetConfigurationValue<string>("DisabledText");
            _enabledText = SetConfigurationValue<string>("EnabledText");
            _thresholdUnitText = SetConfigurationValue<string>("ThresholdUnitText");
            _tresholdInitialValue = SetConfigurationValue<int>("ThresholdInitialValue");
            SetInitialControlStates();

            // Mirrors outside changes into the controls. With a disabled value of 0, a new value
            // of 0 checks rbDisabled and blanks the box, 5 checks rbEnabled and shows 5, and -2
            // leaves the radio buttons as they were.
            _property.PropertyChanged += (sender, args) =>
            {
                DisableEvents();
                if (_property.Value == _disabledValue)
                {
                    rbDisabled.Checked = true;
                    nUpDownThreshold.Text = string.Empty;
                }
                else if (_property.Value >= 0)
                {
                    rbEnabled.Checked = true;
                    nUpDownThreshold.Text = _property.Value.ToString(CultureInfo.CurrentCulture);
                    nUpDownThreshold.Value = _property.Value;
                }

                nUpDownThreshold.Enabled = rbEnabled.Checked;
                EnableEvents();
            };
            _initialized = true;
        }

        private T SetConfigurationValue<T>(string optionName)
        {
            // Takes the first option whose DisplayName matches exactly.
            foreach (IOption<string> op in _property.Configuration)
            {
                if (op.DisplayName != optionName)
                {
                    continue;
                }

                if (typeof(T) == typeof(int))
                {
                    int value;
                    if (!int.TryParse(op.Value, out value))
                    {
                        throw ErrorHandling.CreateException("Value of option " +
                                                              op.DisplayName +
                                                              "' for property #" +
                                                              _property.Name +
                                                              "' must be of type integer.");
                    }

                    return (T)(object)value;
                }

                // For any T other than int or string, a matching option is passed over, so the
                // call ends in the not-configured exception.
                if (typeof(T) == typeof(string))
                {
                    return (T)(object)op.Value;
                }
            }

            throw ErrorHandling.CreateException("Option " +
                                                  optionName +
                                                  " has not been configured for property '" + _property.Name + "'.");
        }

        public void Activate()
        {
        }

        /// <summary>
        /// When it is necessary to update the properties we temporarily disable
        /// the other event handlers otherwise loop will occur.
        /// The events are restored after the updates have happened.
        /// </summary>
        private void EnableEvents()
        {
            rbDisabled.CheckedChanged += rbDisabled_CheckedChanged;
            rbEnabled.CheckedChanged += rbEnabled_CheckedChanged;
            nUpDownThreshold.KeyUp += nUpDownThreshold_KeyUp;
            nUpDownThreshold.ValueChanged += nUpDownThreshold_ValueChanged;
        }

        /// <summary>
        /// When it is necessary to update the properties we temporarily disable
        /// the other event handlers otherwise loop will occur.
        /// </summary>
        private void DisableEvents()
        {
            // Removing a handler that is not subscribed has no effect, so the first call, made
            // before any EnableEvents, is harmless.
            rbDisabled.CheckedChanged -= rbDisabled_CheckedChanged;
            rbEnabled.CheckedChanged -= rbEnabled_CheckedChanged;
            nUpDownThreshold.KeyUp -= nUpDownThreshold_KeyUp;
            nUpDownThreshold.ValueChanged -= nUpDownThreshold_ValueChanged;
        }

        private void SetInitialControlStates()
        {
            nUpDownThreshold.Maximum = _maxValue;
            nUpDownThreshold.Minimum = _minValue;
            // Only the disabled button is set here: the designer already checks rbEnabled, and
            // checking one button in the panel unchecks the other.
            rbDisabled.Checked = (_property.Value == _disabledValue);
            rbDisabled.Text = _disabledText;
            rbEnabled.Text = _enabledText;
            label1.Text = _thresholdUnitText;
            RefreshControlStates();
        }

        private void RefreshControlStates()
        {
            // Works out the property from the radio buttons. With a disabled value of 0 and an
            // initial value of 3, checking rbDisabled sets the property to 0 and blanks the box.
            // Checking rbEnabled while the property is 0 sets both the box and the property to 3.
            // Any other state keeps the property as it is.
            DisableEvents();
            if (rbDisabled.Checked)
            {
                _property.Value = _disabledValue;
            }
            else if (_property.Value == _disabledValue)
            {
                nUpDownThreshold.Value = _tresholdInitialValue;
                _property.Value = _tresholdInitialValue;
                nUpDownThreshold.Text = _tresholdInitialValue.ToString();
            }

            // Also catches a typed or initial threshold equal to the disabled value and switches
            // the control back to the disabled choice.
            if (_property.Value == _disabledValue)
            {
                rbDisabled.Checked = true;
                nUpDownThreshold.Text = string.Empty;
            }

            // The box can be edited only in the enabled state.
            nUpDownThreshold.Enabled = rbEnabled.Checked;
            EnableEvents();
        }

        private void rbDisabled_CheckedChanged(object sender, EventArgs e)
        {
            RefreshControlStates();
        }

        private void rbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            RefreshControlStates();
        }

        private void nUpDownThreshold_KeyUp(object sender, KeyEventArgs e)
        {
            if (!_initialized)
            {
                return;
            }

            // Pushes the value on each key release as well as on ValueChanged; the int cast drops
            // any fraction.
            _property.Value = (int)nUpDownThreshold.Value;
            RefreshControlStates();
        }

        private void nUpDownThreshold_ValueChanged(object sender, EventArgs e)
        {
            if (!_initialized)
            {
                return;
            }

            _property.Value = (int)nUpDownThreshold.Value;
            RefreshControlStates();
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            base.OnBindingContextChanged(e);
            // Reapplies the range, texts and radio state each time the binding context changes.
            SetInitialControlStates();
        }
    }
}
