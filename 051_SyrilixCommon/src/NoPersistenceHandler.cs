namespace Syrilix.Common
{
    /// <summary>
    /// Empty <see cref="IPersistenceHandler"/> implementation that always returns default values.
    /// </summary>
    public class NoPersistenceHandler : IPersistenceHandler
    {
        /// <see cref="IPersistenceHandler.Save"/>
        public void Save(object value)
        {
        }

        /// <see cref="IPersistenceHandler.Load&lt;T&gt;"/>
        public T Load<T>(T defaultValue)
        {
            // Nothing is ever stored, so Load always returns the default passed in.
            return defaultValue;
        }
    }
}
