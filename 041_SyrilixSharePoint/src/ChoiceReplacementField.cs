/*
 * Translates a choice field's values between a local option set and the server field's choices by
 * position: the value at index i in one list maps to index i in the other. ConvertToSharePoint
 * goes from local to server, and Convert reads the item's stored choice and goes from server to
 * local. Non-choice fields pass through unchanged.
 */
using System;
using System.Linq;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class ChoiceReplacementField : TypedReplacementFieldDefinition<string>
    {
        private readonly Field _field;
        private readonly string[] _values;

        public ChoiceReplacementField(Field field, params string[] values)
        {
            _field = field;
            _values = values;
        }

        public override String Name
        {
            get { return _field.InternalName; }
        }

        protected override object ConvertToSharePoint(object value)
        {
            var field = _field as FieldChoice;

            if (field == null)
                return value;

            // With local values {"a","b"} and server choices {"X","Y"}, the value "b" gives idx 1
            // and is sent as "Y".
            int idx = Array.IndexOf(_values, value as String);

            // Values not found in the local option set, or with no matching server choice, fall back
            // to the first server choice rather than failing.
            if (idx == -1 || idx >= field.Choices.Length)
            {
                return field.Choices[0];
            }

            return field.Choices[idx];
        }

        protected override string Convert(SharePointListItemChangeTracker listItem, object value)
        {
            var field = _field as FieldChoice;
            string choice = listItem.FieldValues[Name] as String;

            if (field == null)
                return choice;

            // If the index is missing or past the local values, the raw server text is returned
            // instead of a replacement.
            int idx = field.Choices.ToList().IndexOf(choice);
            if (idx == -1 || idx >= _values.Length)
                return choice;

            return _values[idx];
        }
    }
}
