/*
 * Adds server failover and cloud node discovery around the base data access calls, and passes each
 * of them on through the base class. The constructor reads the connection properties once and
 * decides the mode. With a comma in Server it keeps a ring of servers. In cloud mode it looks up a
 * reachable node and stores it in the _activeServer and _activePort properties. Any setup error is
 * kept in initError rather than thrown, and every public override throws it before doing any work.
 * GetTables, GetColumns and ExecuteQuery share the same retry loop, which moves _activeServer
 * around the ring and records where the last success happened.
 */
using EvdeFen.Sql;
using System;

namespace Couchbase.Provider {
	internal class FailoverDataAccess : ProxyIDataAccess {
		/// <summary>
		/// Kept so that failover can rewrite _activeServer and _activePort on the same connection
		/// the base class uses.
		/// </summary>
		private IDataConnection connection;

		/// <summary>
		/// When set, node lookup picks Analytics addresses instead of N1QL ones, and pass-through
		/// parameter binding turns on backslash escapes.
		/// </summary>
		private bool useAnalytics;

		private bool allowJsonParameters;

		private bool validateJsonParameters;

		/// <summary>
		/// True when the Server value contains a comma; only then is servers filled and a failed
		/// call retried on other servers.
		/// </summary>
		private bool multipleServers;

		private string[] servers;

		/// <summary>
		/// Index of the server that last served a call successfully; a failover loop stops when it
		/// gets back to this index.
		/// </summary>
		private int activeIndex;

		/// <summary>
		/// Index of the server now being tried; error texts and WrapServerError name
		/// servers[currentIndex], so it must point at the failing server when they run.
		/// </summary>
		private int currentIndex;

		/// <summary>
		/// Passes the failure text out of TryTestConnection, which can only return a bool, into the
		/// loop's error report.
		/// </summary>
		private string lastTestError;

		/// <summary>
		/// Set when setup fails and rethrown by every public override, so a bad configuration shows
		/// up on first use instead of in the constructor.
		/// </summary>
		private Exception initError;

		/// <summary>
		/// Every exception from reading properties or resolving a cloud node is caught and stored
		/// in initError, so construction itself does not fail on bad settings.
		/// </summary>
		public FailoverDataAccess(IDataConnection connection, IDataAccess inner)
			: base(connection, inner)
		{
			this.connection = connection;
			initError = null;
			string server = StringUtils.nI(connection.GetConnectionProperty("Server"), "");

			try
			{
				allowJsonParameters = StringUtils.nR(connection.GetConnectionProperty("AllowJSONParameters"), false);
				validateJsonParameters = StringUtils.nR(connection.GetConnectionProperty("ValidateJSONParameters"), false);
				useAnalytics = StringUtils.nY(connection.GetConnectionProperty("CouchbaseService"), "Analytics");
				multipleServers = server.Contains(",");
				bool flag = StringUtils.nY(connection.GetConnectionProperty("ConnectionMode"), "cloud");
				// Cloud mode with several servers is refused, because the cloud path resolves a
				// single node by itself.
				bool flag2 = flag && multipleServers;

				if (flag2)
				{
					initError = new CouchbaseException("Couchbase", "Multiple servers cannot be used with Cloud connections");
				}
				else if (multipleServers)
				{
					servers = StringUtils.Ms(server, ',');
					activeIndex = 0;
					currentIndex = 0;
					// Failover starts at the first server, with activeIndex and currentIndex both
					// at 0.
					connection.SetConnectionProperty("_activeServer", servers[0]);
				}
				else if (flag)
				{
					try
					{
						// Cloud resolution runs only for a single Server value; its failure is
						// wrapped with a message naming the cloud connection and kept in
						// initError.
						ResolveCloudServer(server);
					}
					catch (Exception ex)
					{
						initError = new CouchbaseException("Couchbase", "Failed to get cloud connection: " + StringUtils.mp(ex), ex);
					}
				}
			}
			catch (Exception ex2)
			{
				initError = ex2;
			}
		}

		/// <summary>
		/// Tries each candidate from the lookup in turn: connect, authenticate, list the cluster
		/// nodes and select the bucket. It stops at the first candidate that reports a node with an
		/// address for the chosen service. Success stores _activeServer and _activePort; otherwise
		/// it throws the error it kept.
		/// </summary>
		private void ResolveCloudServer(string server)
		{
			bool useSsl = StringUtils.nR(connection.GetConnectionProperty("UseSSL"), false);

			if (server.StartsWith("https://"))
			{
				server = FamilyHelpers.s(server, 8);
				useSsl = true;
			}
			else if (server.StartsWith("http://"))
			{
				server = FamilyHelpers.s(server, 7);
			}

			string dnsServer = connection.GetConnectionProperty("DNSServer");
			bool flag = StringUtils.Oj(dnsServer);

			if (flag)
			{
				throw new CouchbaseException("Couchbase", "A DNSServer must be provided when making a Cloud connection");
			}

			ItemList<string> serverList;

			try
			{
				// Any lookup failure is rethrown as a CouchbaseException carrying only the failure
				// text.
				serverList = SrvResolver.LookupServers(server, useSsl, dnsServer);
			}
			catch (Exception ex)
			{
				throw new CouchbaseException("Couchbase", StringUtils.mp(ex));
			}

			bool flag2 = serverList.Rl() == 0;

			if (flag2)
			{
				throw new CouchbaseException("Couchbase", "Could not find any cloud nodes. Please check your Server setting.");
			}

			string nodeHost = null;
			string nodePort = null;
			// The cast throws InvalidCastException when the connection is not a NativeConnection;
			// that happens outside the per-candidate try, so it stops the whole resolution.
			string agent = ((NativeConnection)(object)connection).fe();
			ILogger logger;
			logger = connection.GetLogger();
			Exception ex2 = null;
			ListEnumerator<string> serverEnumerator = serverList.U();

			try
			{
				while (serverEnumerator.MoveNext())
				{
					string current = serverEnumerator.Current;
					CloudConnection cloudConnection = null;
					string[] array = StringUtils.Ms(current, ':');
					try
					{
						cloudConnection = new CloudConnection(agent, logger);
						cloudConnection.Connect(array[0], StringUtils.ns(array[1], -1), useSsl, connection);
						// Clearing after a successful Connect lets an error from a later stage on
						// this candidate replace an earlier candidate's connect failure.
						ex2 = null;
						cloudConnection.Authenticate(connection);
						ItemList<CloudNode> nodes = cloudConnection.GetClusterNodes();
						string[] array2 = FindNodeAddress(nodes, useSsl);
						// SelectBucket runs before the address check, so a bucket failure drops
						// this candidate even when it found a node.
						cloudConnection.SelectBucket();

						if (array2 != null)
						{
							nodeHost = array2[0];
							nodePort = array2[1];
							break;
						}

						ex2 = new CouchbaseException("Couchbase", "Could not find any nodes configured for " + (useAnalytics ? "Analytics" : "N1QL"));
					}
					catch (Exception ex3)
					{
						// Only the first error since the last successful Connect is kept. For
						// example, if candidate 1 fails to connect and candidate 2 fails to
						// connect, the error from candidate 1 is reported.
						bool flag3 = ex2 == null;

						if (flag3)
						{
							ex2 = ex3;
						}
					}
					finally
					{
						// Each probe connection is closed, including the one that succeeded,
						// because only the node's host and port are kept.
						cloudConnection?.Disconnect();
					}
				}
			}
			finally
			{
				if (serverEnumerator != null)
				{
					((IDisposable)serverEnumerator).Dispose();
				}
			}

			bool flag4 = !StringUtils.Oj(nodeHost);

			if (flag4)
			{
				string text3 = (useSsl ? "https://" : "http://");
				// The scheme follows the final SSL choice. The node's Name becomes the host, and
				// the second element from FindNodeAddress becomes _activePort.
				connection.SetConnectionProperty("_activeServer", text3 + nodeHost);
				connection.SetConnectionProperty("_activePort", nodePort);
			}
			else
			{
				bool flag5 = ex2 != null;

				if (flag5)
				{
					// This is the kept error, for example the "Could not find any nodes configured
					// for N1QL" message when a candidate connected but no node had an address.
					throw ex2;
				}

				throw new CouchbaseException("Couchbase", "Could not retrieve cloud connection information for unknown reason");
			}
		}

		/// <summary>
		/// Returns {Name, address} for the first node that has an address for the selected service
		/// (Analytics or N1QL) in the selected SSL mode, or null when no node has one.
		/// </summary>
		private string[] FindNodeAddress(ItemList<CloudNode> nodes, bool useSsl)
		{
			ListEnumerator<CloudNode> nodeEnumerator = nodes.U();

			try
			{
				while (nodeEnumerator.MoveNext())
				{
					CloudNode current = nodeEnumerator.Current;
					string text;

					if (useAnalytics)
					{
						text = useSsl ? current.AnalyticsSslAddress : current.AnalyticsAddress;
					}
					else
					{
						text = useSsl ? current.N1qlSslAddress : current.N1qlAddress;
					}

					bool flag = !StringUtils.Oj(text);

					if (flag)
					{
						string[] address = new string[2]
						{
							current.Name,
							text
						};

						return address;
					}
				}
			}
			finally
			{
				if (nodeEnumerator != null)
				{
					((IDisposable)nodeEnumerator).Dispose();
				}
			}

			return null;
		}

		private bool IsFailoverError(Exception exception)
		{
			bool result;

			// A match decides that the error is a server-side or network failure worth retrying
			// elsewhere. The first three patterns match anywhere in the text, one must match
			// exactly, and the rest must start the text, including HTTP 502, 503 and 504.
			string text = StringUtils.mp(exception);
			bool flag = text.Contains("Timeout.");

			if (flag)
			{
				result = true;
			}
			else
			{
				flag = text.Contains("No connection could be made because the target machine actively refused it");
				if (flag)
				{
					result = true;
				}
				else
				{
					flag = text.Contains("Invalid JSON markup");
					if (flag)
					{
						result = true;
					}
					else
					{
						flag = text.Equals("Action impossible while not connected.");
						if (flag)
						{
							result = true;
						}
						else
						{
							flag = text.StartsWith("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond");
							if (flag)
							{
								result = true;
							}
							else
							{
								flag = text.StartsWith("Connection failed: An existing connection was forcibly closed");
								if (flag)
								{
									result = true;
								}
								else
								{
									flag = text.StartsWith("Connection Closed");
									if (flag)
									{
										result = true;
									}
									else
									{
										flag = text.StartsWith("HTTP protocol error. 504");
										if (flag)
										{
											result = true;
										}
										else
										{
											flag = text.StartsWith("HTTP protocol error. 502");
											if (flag)
											{
												result = true;
											}
											else
											{
												flag = text.StartsWith("HTTP protocol error. 503");
												result = ((!flag) ? false : true);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Any error outside the failover list is rethrown unwrapped, so it escapes the caller's
		/// retry loop at once.
		/// </summary>
		private bool TryTestConnection()
		{
			try
			{
				base.TestConnection();

				return true;
			}
			catch (Exception ex)
			{
				bool flag = IsFailoverError(ex);

				if (!flag)
				{
					throw ex;
				}

				lastTestError = StringUtils.mp(ex);

				return false;
			}
		}

		private void AdvanceServer()
		{
			// Starts the next server after the one that last worked, wrapping around, and empties
			// ServerSupportsPrettyProperty before the switch.
			currentIndex = (activeIndex + 1) % servers.Length;
			connection.SetConnectionProperty(CouchbaseContext.ServerSupportsPrettyProperty, "");
		}

		private Exception WrapServerError(Exception exception)
		{
			// Keeps the original exception as the inner exception and puts the server name in
			// front of its text.
			Exception ex = new Exception("When connected to server " + servers[currentIndex] + ": " + StringUtils.mp(exception), exception);

			return ex;
		}

		/// <summary>
		/// The first attempt uses whichever server _activeServer already holds. A failure on a
		/// single server is rethrown as is. A non-failover failure on multiple servers is wrapped
		/// with the server name, and a failover failure starts the ring walk.
		/// </summary>
		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes)
		{
			PathBuilder errors;
			TableInfo[] tables;
			bool flag = initError != null;

			if (flag)
			{
				throw initError;
			}

			TableInfo[] result;

			try
			{
				result = base.GetTables(catalog, schema, table, tableTypes);

				return result;
			}
			catch (Exception ex)
			{
				flag = multipleServers;

				if (!flag)
				{
					throw ex;
				}

				flag = IsFailoverError(ex);

				if (!flag)
				{
					throw WrapServerError(ex);
				}

				errors = new PathBuilder();
				errors.Ml("\n").Ml(servers[currentIndex]).Ml(": ")
					.Ml(StringUtils.mp(ex));
				AdvanceServer();

				// Each server is tried at most once. For example, with servers A, B and C,
				// activeIndex 0 and a failure on A, the loop tries B and then C, and exits when
				// currentIndex wraps back to 0.
				while (currentIndex != activeIndex)
				{
					connection.SetConnectionProperty("_activeServer", servers[currentIndex]);

					// A server whose connection test fails is skipped without running the call,
					// and the test error is recorded under that server's name.
					if (TryTestConnection())
					{
						try
						{
							tables = base.GetTables(catalog, schema, table, tableTypes);
							// The server that answered becomes the new home, so the next call
							// starts there.
							activeIndex = currentIndex;

							return tables;
						}
						catch (Exception ex2)
						{
							flag = IsFailoverError(ex2);

							if (!flag)
							{
								throw WrapServerError(ex2);
							}

							errors.Ml("\n").Ml(servers[currentIndex]).Ml(": ")
								.Ml(StringUtils.mp(ex2));
						}
					}
					else
					{
						errors.Ml("\n").Ml(servers[currentIndex]).Ml(": In connection test: ")
							.Ml(lastTestError);
					}

					// Plain modulo stepping is used here; the pretty property is emptied only on
					// the first advance.
					currentIndex = (currentIndex + 1) % servers.Length;
				}

				// The report lists every server tried with its own error on its own line, and the
				// first failure is attached as the inner exception.
				throw new CouchbaseException("Couchbase", "Could not get tables, all servers failed: " + errors.ToString(), ex);
			}
		}

		/// <summary>
		/// Follows the same failover steps as GetTables, with GetColumns as the repeated call.
		/// </summary>
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			PathBuilder errors;
			ColumnInfo[] columns;
			bool flag = initError != null;

			if (flag)
			{
				throw initError;
			}

			ColumnInfo[] result;

			try
			{
				result = base.GetColumns(catalog, schema, table);

				return result;
			}
			catch (Exception ex)
			{
				flag = multipleServers;

				if (!flag)
				{
					throw ex;
				}

				flag = IsFailoverError(ex);

				if (!flag)
				{
					throw WrapServerError(ex);
				}

				errors = new PathBuilder();
				errors.Ml("\n").Ml(servers[currentIndex]).Ml(": ")
					.Ml(StringUtils.mp(ex));
				AdvanceServer();

				while (currentIndex != activeIndex)
				{
					connection.SetConnectionProperty("_activeServer", servers[currentIndex]);

					if (TryTestConnection())
					{
						try
						{
							columns = base.GetColumns(catalog, schema, table);
							activeIndex = currentIndex;

							return columns;
						}
						catch (Exception ex2)
						{
							flag = IsFailoverError(ex2);

							if (!flag)
							{
								throw WrapServerError(ex2);
							}

							errors.Ml("\n").Ml(servers[currentIndex]).Ml(": ")
								.Ml(StringUtils.mp(ex2));
						}
					}
					else
					{
						errors.Ml("\n").Ml(servers[currentIndex]).Ml(": In connection test: ")
							.Ml(lastTestError);
					}

					currentIndex = (currentIndex + 1) % servers.Length;
				}

				throw new CouchbaseException("Couchbase", "Could not get columns, all servers failed: " + errors.ToString(), ex);
			}
		}

		/// <summary>
		/// Pass-through queries are rewritten with their parameters bound before the first attempt.
		/// After that, the same failover steps as GetTables apply.
		/// </summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int maxRows)
		{
			PathBuilder errors;
			IResultSet resultSet;
			bool flag = initError != null;

			if (flag)
			{
				throw initError;
			}

			SQLQuery query = statement.GetQuery();
			flag = statement.GetQueryPassThrough();

			if (flag)
			{
				string @string = query.GetQuery().GetOriginal();
				ParameterBinder binder = new ParameterBinder(@string, parameters);
				// Quoting follows AllowJSONParameters, validation follows ValidateJSONParameters,
				// and backslash escaping is on only for Analytics.
				binder.SetQuoteStrings(allowJsonParameters);
				binder.SetJsonValidation(validateJsonParameters);
				binder.SetBackslashEscapes(useAnalytics);
				@string = binder.Rewrite();
				SqlPassThroughStatement passThroughStatement = new SqlPassThroughStatement(new SqlTokenizer(@string), (Dialect)null);
				SqlParser parser = new SqlParser(@string, passThroughStatement, StatementType.UNPARSED);
				query = new SQLQuery(parser, query.GetCommandType(), query.GetQueryId(), query.GetBatchId());
				// Storing the rebuilt unparsed query on the statement means every retry sends the
				// same bound text. The command type, query id and batch id carry over from the
				// original query.
				statement.SetQuery(query);
			}

			try
			{
				resultSet = base.ExecuteQuery(statement, parameters, maxRows);

				return resultSet;
			}
			catch (Exception ex)
			{
				flag = multipleServers;

				if (!flag)
				{
					throw ex;
				}

				flag = IsFailoverError(ex);

				if (!flag)
				{
					throw WrapServerError(ex);
				}

				errors = new PathBuilder();
				errors.Ml("\n").Ml(servers[currentIndex]).Ml(": ")
					.Ml(StringUtils.mp(ex));
				AdvanceServer();

				while (currentIndex != activeIndex)
				{
					connection.SetConnectionProperty("_activeServer", servers[currentIndex]);

					if (TryTestConnection())
					{
						try
						{
							IResultSet resultSet2 = base.ExecuteQuery(statement, parameters, maxRows);
							activeIndex = currentIndex;

							return resultSet2;
						}
						catch (Exception ex2)
						{
							flag = IsFailoverError(ex2);

							if (!flag)
							{
								throw WrapServerError(ex2);
							}

							errors.Ml("\n").Ml(servers[currentIndex]).Ml(": ")
								.Ml(StringUtils.mp(ex2));
						}
					}
					else
					{
						errors.Ml("\n").Ml(servers[currentIndex]).Ml(": In connection test: ")
							.Ml(lastTestError);
					}

					currentIndex = (currentIndex + 1) % servers.Length;
				}

				throw new CouchbaseException("Couchbase", "Could not execute query, all servers failed: " + errors.ToString(), ex);
			}
		}

		/// <summary>
		/// Surfaces a stored setup error first, so a connection test reports the configuration
		/// problem rather than a network result.
		/// </summary>
		public override void TestConnection()
		{
			bool flag = initError != null;

			if (flag)
			{
				throw initError;
			}

			base.TestConnection();
		}
	}
}
