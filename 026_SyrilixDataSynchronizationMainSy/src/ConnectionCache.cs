/*
 * Keeps one live Connection per named connection definition. Each one is built lazily from a
 * definition held by the persistence provider plus that connection's stored history. Get resolves
 * the definition first, then under a lock on the list returns the cached Connection or creates and
 * stores one. Enumeration shows only connections whose definitions still exist in persistence.
 * InvalidateInactiveConnection evicts a cached entry so that the next Get builds a fresh
 * Connection with newly loaded history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.MainSystem.Properties;

namespace Syrilix.Data.Synchronization.MainSystem
{
	internal class ConnectionCache : IEnumerable<Connection>, IEnumerable
	{
		/// <summary>
		/// GetDefinition accepts this name even when no persisted definition carries it.
		/// </summary>
		private const string VALIDATE_ONLY_CONNECTION_NAME = "DALTANIA-ValidationOnly-DALTANIA";

		private readonly IPersistenceProvider _persistenceProvider;

		private readonly ILicense _license;

		private readonly IEntityFactory _entityFactory;

		private readonly ThreadPriority _threadPriority;

		private readonly IList<Connection> _connections = new List<Connection>();

		public ConnectionCache(IPersistenceProvider persistenceProvider, ILicense license, IEntityFactory entityFactory, ThreadPriority threadPriority)
		{
			_persistenceProvider = persistenceProvider;
			_license = license;
			_entityFactory = entityFactory;
			_threadPriority = threadPriority;
		}

		/// <summary>
		/// Get calls this while already holding the lock on _connections. Monitor locks are
		/// re-entrant on the same thread, so the lookup, the creation and the insertion form one
		/// atomic step.
		/// </summary>
		private Connection CreateConnection(IConnectionDefinition connectionDefinition)
		{
			lock (_connections)
			{
				Connection connection = new Connection(connectionDefinition, _persistenceProvider.GetHistory(connectionDefinition.Name), _license, _entityFactory, _threadPriority);
				_connections.Add(connection);
				return connection;
			}
		}

		public IConnectionDefinition GetDefinition(string name, bool createIfNotExits = false)
		{
			IConnectionDefinition connectionDefinition = (from x in _persistenceProvider.Connections
				where x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)
				select x).FirstOrDefault();
			if (connectionDefinition != null)
			{
				return connectionDefinition;
			}
			// With no persisted match, a request to create or a request for the validation-only
			// name returns a new definition named VALIDATE_ONLY_CONNECTION_NAME, whatever name was
			// asked for.
			if (createIfNotExits || name == VALIDATE_ONLY_CONNECTION_NAME)
			{
				return new ConnectionDefinition(VALIDATE_ONLY_CONNECTION_NAME);
			}
			throw ErrorHandling.CreateException<UnknownConnectionDefinitionException>(Resources.UnknownConnectionNameErrorMessage, name);
		}

		public Connection Get(string name, bool createIfNotExists = false)
		{
			IConnectionDefinition connectionDefinition = GetDefinition(name, createIfNotExists);
			lock (_connections)
			{
				// The cache is searched by the resolved definition's name, not the requested one.
				// So every validation-only fallback shares one cached Connection.
				return _connections.FirstOrDefault((Connection x) => x.Name.Equals(connectionDefinition.Name, StringComparison.CurrentCultureIgnoreCase)) ?? CreateConnection(connectionDefinition);
			}
		}

		public bool Exists(string name)
		{
			return (from x in _persistenceProvider.Connections
				where x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)
				select x).FirstOrDefault() != null;
		}

		public IEnumerator<Connection> GetEnumerator()
		{
			lock (_connections)
			{
				// Connections whose definition was deleted from persistence stay in the list but
				// are hidden here. The query is materialised while the lock is held.
				return (from connectionDefinition in _connections
					where Exists(connectionDefinition.Name)
					select connectionDefinition).ToList().GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The name match here is case-sensitive. A connection that ReadExecutionInformation
		/// reports as running is kept unless force is true.
		/// </summary>
		public void InvalidateInactiveConnection(string connectionName, bool force = false)
		{
			lock (_connections)
			{
				Connection connection = _connections.FirstOrDefault((Connection x) => x.Name.Equals(connectionName));
				if (connection != null && (force || !connection.ReadExecutionInformation().IsRunning))
				{
					_connections.Remove(connection);
				}
			}
		}
	}
}
