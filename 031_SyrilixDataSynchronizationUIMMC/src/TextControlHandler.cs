/*
 * Control factory handler for string properties that have no options, building a text box bound to
 * the property's Value. Long text gets a multiline, scrollable box with Ctrl+A select-all, and
 * password properties mask their input. Key presses are dropped when the character is in the
 * prohibited set read from the property's configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Syrilix.Common;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    internal class TextControlHandler : BaseControlFactoryHandler
    {
        private IEnumerable<char> _prohibitedChars;

        private const int MULTILINE_TEXTBOX_HEIGHT = 90;

        /// <summary>
        /// String properties that carry Options are refused here.
        /// </summary>
        public override bool CanHandle<T>(IProperty<T> property) => typeof(T) == typeof(string) && property.Options.IsNullOrEmpty();

        protected override Control InternalCreateControl<T>(IProperty<T> property)
        {
            var textbox = new TextBox();

            if (property.IsLongText)
            {
                textbox.Multiline = true;
                textbox.Height = MULTILINE_TEXTBOX_HEIGHT;
                textbox.ScrollBars = ScrollBars.Both;
                textbox.ShortcutsEnabled = true;
                // Removing before adding keeps the handler from being attached twice to the same
                // box.
                textbox.KeyDown -= textBox_KeyDown;
                textbox.KeyDown += textBox_KeyDown;
            }

            textbox.KeyPress -= textBox_KeyPress;
            textbox.KeyPress += textBox_KeyPress;
            if (property.IsPassword)
            {
                textbox.UseSystemPasswordChar = true;
            }

            // Read from the configuration entry named ProhibitedChars. It is null when there is no
            // configuration or no such entry, and then no key is blocked.
            _prohibitedChars = property.Configuration?.FirstOrDefault(x => x.DisplayName == "ProhibitedChars")?.Value;

            textbox.DataBindings.Add("Text", property, 
                "Value", false, DataSourceUpdateMode.OnPropertyChanged);
            return textbox;
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (_prohibitedChars?.Contains(e.KeyChar) == true)
            {
                // Marking the event handled keeps the typed character out of the box.
                e.Handled = true;
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                ((TextBox)sender).SelectAll();
            }
        }
    }
}
