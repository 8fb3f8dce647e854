namespace Syrilix.SharePoint
{
    using Microsoft.SharePoint.Client;
    using System;
    using System.Linq;

    /// <summary>
    /// Takes care about choice values transformation. In certain cases SharePoint choice items are not equal to actual
    /// values. So when we create the term store we need to make sure that items corresponds to each other.
    /// </summary>
    internal class ChoiceReplacementField : TypedReplacementFieldDefinition<string>
    {
        #region Fields
        private readonly Field _field;
        /// <summary>
        /// _values is matched to fieldChoice.Choices by position; both arrays must be in the same
        /// order.
        /// </summary>
        private readonly string[] _values;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates an instance of choice field replacement with matching array.
        /// </summary>
        /// <param name="field">The <see cref="FieldChoice"/> where choices going to be used.</param>
        /// <param name="values">The values that represents actual state of choices in C# object.</param>
        public ChoiceReplacementField(Field field, string[] values)
        {
            _field = field;
            _values = values;
        }
        #endregion 

        #region Overrides of TypedReplacementFieldDefinition<string>
        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        public override string Name { get { return _field.InternalName; } }

        /// <summary>
        /// Converts the value to SharePoint.
        /// </summary>
        /// <param name="value">The value C# object representation.</param>
        /// <returns>Current value taken from sharepoint choice field.</returns>
        protected override object ConvertToSharePoint(object value)
        {
            var fieldChoice = _field as FieldChoice;

            if (fieldChoice == null)
            {
                return value;
            }

            // A value with no match, or one that is not a string, falls back to the first choice,
            // so Choices must not be empty.
            var valueIndex = Array.IndexOf(_values, value as string);

            if (valueIndex == -1 || valueIndex >= fieldChoice.Choices.Length)
            {
                return fieldChoice.Choices[0];
            }

            return fieldChoice.Choices[valueIndex];
        }

        /// <summary>
        /// Converts the value from SharePoint.
        /// </summary>
        /// <param name="listItem">The instance of SharePoint list item containing the field.</param>
        /// <param name="value">The value from SharePoint list.</param>
        /// <returns>The object achieving the value from SharePoint field matching the value.</returns>
        protected override string Convert(SharePointListItemChangeTracker listItem, object value)
        {
            var fieldChoice = _field as FieldChoice;
            // The value argument is ignored; the choice is read straight from the item under Name.
            var choice = listItem.FieldValues[Name] as string;

            if (fieldChoice == null)
            {
                return choice;
            }

            var valueIndex = fieldChoice.Choices.ToList().IndexOf(choice);
            
            // A stored choice with no match, or past the end of _values, is returned as is rather than mapped.
            if(valueIndex == -1 || valueIndex >= _values.Length)
            {
                return choice;
            }

            return _values[valueIndex];
        }
        #endregion
    }
}
