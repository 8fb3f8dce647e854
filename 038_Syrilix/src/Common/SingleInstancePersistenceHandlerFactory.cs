/*
 * Factory that ignores the requested name and hands the same handler instance to every caller, so
 * all names share one store.
 */
namespace Syrilix.Common
{
	internal class SingleInstancePersistenceHandlerFactory : IPersistenceHandlerFactory
	{
		private readonly IPersistenceHandler _persistenceHandler;

		public SingleInstancePersistenceHandlerFactory(IPersistenceHandler persistenceHandler)
		{
			_persistenceHandler = persistenceHandler;
		}

		public IPersistenceHandler Create(string name)
		{
			return _persistenceHandler;
		}
	}
}
