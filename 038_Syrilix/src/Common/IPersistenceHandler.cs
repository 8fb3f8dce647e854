namespace Syrilix.Common
{
    /// <summary>
    /// Saves and loads values to and from the persistence store.
    /// </summary>
    public interface IPersistenceHandler
    {
        /// <summary>
        /// Saves the given value.
        /// </summary>
        /// <param name="value">The value to save.</param>
        void Save(object value);

        /// <summary>
        /// Loads a value.
        /// </summary>
        /// <typeparam name="T">The type of the default value.</typeparam>
        /// <param name="defaultValue">The value to return if there is no value to be loaded.</param>
        T Load<T>(T defaultValue);
    }
}
