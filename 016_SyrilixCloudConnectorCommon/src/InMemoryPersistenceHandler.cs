/*
 * Holds one saved object in memory; Load casts it to T, or returns the given default when nothing
 * or null was saved.
 */
using Syrilix.Common;

namespace Syrilix.CloudConnector.Common
{
	public class InMemoryPersistenceHandler : IPersistenceHandler
	{
		private object _value;

		public void Save(object value)
		{
			_value = value;
		}

		public T Load<T>(T defaultValue)
		{
			return (T)(_value ?? defaultValue);
		}
	}
}
