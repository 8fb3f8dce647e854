namespace Syrilix.SharePoint
{
    using System;
    

    /// <summary>
    /// The percent of completeness field is being normalized from 0-100 to 0-1 range.
    /// </summary>
    internal class PercentCompleteField : TypedReplacementFieldDefinition<int>
    {
        #region Overrides of TypedReplacementFieldDefinition<int>

        /// <summary>
        /// Gets the name of the field: PercentComplete.
        /// </summary>
        public override string Name { get { return "PercentComplete"; } }

        /// <summary>
        /// Converts back from [0;100] to [0,1.]
        /// </summary>
        /// <param name="value">The value achieved from typed object.</param>
        /// <returns>The value normalized for SharePoint list</returns>
        protected override object ConvertToSharePoint(object value)
        {
            // Divides by 100, so 75 is stored as 0.75.
            return System.Convert.ToDouble(value) / 100d;
        }

        /// <summary>
        /// Converts the value from [0;1] to [0:100].  
        /// </summary>
        /// <param name="listItem">The list item to read value from.</param>
        /// <param name="value">>The value acquired from SharePoint normalized.</param>
        /// <returns>The value normalized from  [0;1] to [0:100]</returns>
        protected override int Convert(SharePointListItemChangeTracker listItem, object value)
        {
            // Floor truncates, so 0.756 becomes 75 and not 76. The cast requires the stored value
            // to be a boxed double.
            return (int)System.Math.Floor((decimal)(double)value * 100m);
        }
        #endregion
    }
}
