namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Describes a field of an entity.
    /// </summary>
    public interface IFieldDefinition
    {
        /// <summary>
        /// Field name suitable for user consumption.
        /// For instance, it is safe to use this property for display purposes.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Data type of the field.
        /// </summary>
        string DataTypeName { get; }

        /// <summary>
        /// A name meant for display.
        /// </summary>
        string DisplayName { get; }

        string ToString();
    }
}
