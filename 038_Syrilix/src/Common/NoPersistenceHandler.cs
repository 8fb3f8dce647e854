/*
 * Persistence handler that drops every save and always loads the default supplied by the caller.
 */
namespace Syrilix.Common
{
	internal class NoPersistenceHandler : IPersistenceHandler
	{
		public void Save(object value)
		{
		}

		public T Load<T>(T defaultValue)
		{
			return defaultValue;
		}
	}
}
