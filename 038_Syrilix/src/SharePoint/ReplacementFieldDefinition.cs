namespace Syrilix.SharePoint
{
    using Microsoft.SharePoint.Client;

    /// <summary>
    /// Base class for fields which replace the value of an existing SharePoint field.
    /// </summary>
    internal abstract class ReplacementFieldDefinition : FieldDefinition
    {
        #region Properties
        /// <summary>
        /// Gets a value indicating whether the field is virtual or not.
        /// </summary>
        public sealed override bool IsVirtual
        {
            // Sealed so that every replacement field counts as a real SharePoint field.
            get { return false; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Check if SharePoint field is loaded for the given list item.
        /// </summary>
        /// <param name="listItem">List item containing field and values.</param>
        /// <returns><value>True</value> if field is present.</returns>
        public override bool IsLoaded(ListItem listItem)
        {
            // For replacement fields Name is the SharePoint internal name, so it is also the key
            // in FieldValues.
            return listItem.FieldValues.ContainsKey(Name);
        }
        #endregion
    }
}
