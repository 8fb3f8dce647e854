namespace dno220X
{
	using System;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using EvdeFen.NetSuite;
	using EvdeFen.Sql;
	using DUK;
	using FT;
	using YKY;
	using YL;
	using OO000;
	
	/// <summary>
	/// Contains the logic for connecting to NetSuite.
	/// </summary>
	internal class SessionPool
	{
		
		/// <summary>
		/// The session database.
		/// </summary>
		private fyu sessionDatabase = null;
		
		/// <summary>
		/// The connection mode.
		/// </summary>
		private string connectionMode = "live";
		
		/// <summary>
		/// Creates an instance of the SessionPool class.
		/// </summary>
		/// <param name="connection">A <see cref="GA" />.</param>
		public SessionPool(GA connection)
		{
			// The session store is keyed by the connection identity; with no identity there is no
			// pool and the field stays null.
			string connectionId;
			string cacheLocation;
			bool check;

			try
			{
				connectionId = Bqq.W(connection);
				cacheLocation = connection.GetConnectionProperty(Bnw.LI);
				check = xG.AI(connectionId);
				if (!check)
				{
					check = !xG.AI(cacheLocation);
					if (!check)
					{
						this.sessionDatabase = fyu.g(connectionId, System.IO.Path.GetTempPath(), uA.jR(connection));
					}
					else
					{
						this.sessionDatabase = fyu.g(connectionId, cacheLocation, uA.jR(connection));
					}
				}
			}
			catch (System.Exception)
			{
				// Any failure opening the configured store falls back to the default store instead
				// of failing the connection.
				this.sessionDatabase = fyu.n();
			}
			// A null store at this point is reported as a credentials problem, since no identity
			// could be derived for the pool.
			check = (this.sessionDatabase == null);
			if (check)
			{
				throw BnT.O("", "Specify the user, password, and account Id to authenticate to NetSuite. Otherwise, specify the account Id and Token credentials to authenticate.");
			}
		}
		
		/// <summary>
		/// Purges all the sessions that are not in use.
		/// </summary>
		/// <param name="command">The <see cref="qAx" />.</param>
		/// <param name="properties">The <see cref="qKl" />.</param>
		public void F(qAx command, qKl properties)
		{
			GA connection;
			string connectionId;
			
			int purged;
			qKl sessions;
			int sessionCount, index;

			// Every session operation below is a no-op when there is no store.
			bool check;
			check = (this.sessionDatabase == null);
			if (check)
			{
				return;
			}
			connection = (GA)command.DI("connection");
			connectionId = Bqq.W(connection);
			try
			{
				purged = 0;
				// Each read-modify-write of the session entry happens between x() and F(); F()
				// sits in finally so the store is released even when a call throws.
				this.sessionDatabase.x();
				sessions = this.sessionDatabase.i(connectionId);
				check = (sessions != null);
				if (check)
				{
					// Slots are keyed by suffix, as in "sessionid0", "inuse0", and so on up to
					// sessioncount - 1.
					sessionCount = xG.AS(sessions.sY("sessioncount"));
					for (index = 0; index < sessionCount; index++)
					{
						// Only slots with a stored id and inuse exactly "false" are purged; slots
						// in use or with no inuse value are left alone.
						check = !xG.AI(sessions.sY("sessionid" + index)) && "false".Equals(sessions.sY("inuse" + index));
						if (check)
						{
							// The service-side logout runs before the slot's keys are removed, so
							// the id is still readable when it is cleared.
							this.ClearSession(command, properties, sessions.sY("sessionid" + index));
							sessions.sX("sessionid" + index);
							sessions.sX("sessiontimeoutinminutes" + index);
							sessions.sX("inuse" + index);
							sessions.sX("sessionlastmodified" + index);
							purged = purged + 1;
						}
					}
					// This compares the purged count with sessioncount; when it holds,
					// sessioncount becomes "-1", which makes GetSessionProperties rebuild the
					// entry on its next read.
					check = (purged > sessionCount) && (purged > 0);
					if (check)
					{
						sessions.HD("sessioncount", "-1");
					}
					this.sessionDatabase.O(connectionId, sessions);
				}
			}
			catch (Ew ex)
			{
				throw ex;
			}
			finally
			{
				this.sessionDatabase.F();
			}
		}
		
		/// <summary>
		/// Purge a connection from the session database.
		/// </summary>
		/// <param name="sessionId">The session id.</param>
		/// <param name="command">The command.</param>
		/// <param name="connection">The <see cref="GA" />.</param>
		/// <param name="properties">The <see cref="qKl" />.</param>
		public void T(string sessionId, qAx command, GA connection, qKl properties)
		{
			string connectionId;
			qKl sessions;
			int sessionCount, index;

			bool check;
			check = (this.sessionDatabase == null);
			if (check)
			{
				return;
			}
			// An empty session id means nothing was handed out, so there is nothing to release.
			check = xG.AI(sessionId);
			if (!check)
			{
				try
				{
					connectionId = Bqq.W(connection);
					this.sessionDatabase.x();
					sessions = this.sessionDatabase.i(connectionId);
					check = (sessions != null);
					if (check)
					{
						// The loop bound comes from the connection's configured count, not the
						// stored sessioncount, so slots beyond that count are not scanned.
						sessionCount = Bqq.i(command, connection, properties);
						for (index = 0; index < sessionCount; index++)
						{
							check = sessionId.Equals(sessions.sY("sessionid" + index));
							if (check)
							{
								// The slot's stored id becomes the connection id and the slot is
								// marked free. Every slot holding this id is changed, not just the
								// first.
								sessions.HD("sessionid" + index, connectionId);
								sessions.HD("inuse" + index, "false");
							}
						}
						this.sessionDatabase.O(connectionId, sessions);
					}
				}
				catch (Ew ex)
				{
					throw ex;
				}
				finally
				{
					this.sessionDatabase.F();
				}
			}
		}
		
		/// <summary>
		/// Return a connection back to the session database.
		/// </summary>
		/// <param name="sessionId">The session identifier.</param>
		/// <param name="command">The <see cref="qAx" />.</param>
		/// <param name="connection">The <see cref="GA" />.</param>
		/// <param name="properties">The properties.</param>
		public void i(string sessionId, qAx command, GA connection, qKl properties)
		{
			string connectionId;
			qKl sessions;
			int sessionCount, index;

			bool check;
			check = (this.sessionDatabase == null);
			if (check)
			{
				return;
			}
			check = xG.AI(sessionId);
			if (!check)
			{
				try
				{
					connectionId = Bqq.W(connection);
					this.sessionDatabase.x();
					sessions = this.sessionDatabase.i(connectionId);
					check = (sessions != null);
					if (check)
					{
						sessionCount = Bqq.i(command, connection, properties);
						// Unlike T, this keeps the stored id so the same session can be handed out
						// again. It stops at the first matching slot.
						for (index = 0; index < sessionCount; index++)
						{
							check = sessionId.Equals(sessions.sY("sessionid" + index));
							if (check)
							{
								sessions.HD("inuse" + index, "false");
								break;
							}
						}
						this.sessionDatabase.O(connectionId, sessions);
					}
				}
				catch (Ew ex)
				{
					throw ex;
				}
				finally
				{
					this.sessionDatabase.F();
				}
			}
		}
		
		/// <summary>
		/// Gets the properties that store the session information.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="connectionId">The connection id.</param>
		/// <param name="count">The count of connections to obtain.</param>
		/// <param name="db">The <see cref="fyu" />.</param>
		static private qKl GetSessionProperties(qAx command, string connectionId, int count, fyu db)
		{
			qKl sessions;
			bool check;

			check = (db == null);
			if (check)
			{
				return null;
			}
			sessions = db.i(connectionId);
			// A missing entry, or one whose sessioncount is "-1", is replaced by a fresh property
			// set holding only the count and is written back at once. Every slot key in it starts
			// out absent.
			check = sessions == null || sessions.sY("sessioncount").Equals("-1");
			if (check)
			{
				sessions = command.Da();
				sessions.HD("sessioncount", "" + count);
				db.O(connectionId, sessions);
			}
			return sessions;
		}
		
		/// <summary>
		/// Gets a valid session id and holds a NetSuite connection.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="properties">The properties.</param>
		public string U(qAx command, qKl properties)
		{
			GA connection;
			string sessionId, connectionId;
			bool userPassMode;
			qKl sessions;
			double percentTimeOut, percentTimeOutToStart;
			int timeout;
			SessionInfo session;
			bool failed, locked;
			int expiryComparison;
			System.DateTime now, expiry;
			bool changed;
			
			bool check;
			check = (this.sessionDatabase == null);
			if (check)
			{
				return "";
			}
			
			connection = (GA)command.DI("connection");
			sessionId = "";
			// The pool size, identity and auth mode are read once up front and passed down to the
			// lookup helpers.
			int connectionCount = Bqq.i(command, connection, properties);
			connectionId = Bqq.W(connection);
			userPassMode = Bqq.j(connection, properties);
			sessions = null;
			
			check = xG.AI(connectionId);
			if (!check)
			{
				// Both percentages default to 10 minutes. A value is used only when the property
				// is set and passes xG.AJ.
				percentTimeOut = 10;
				percentTimeOutToStart = 10;
				check = xG.AI(connection.GetConnectionProperty(Bnw.LQ));
				if (!check)
				{
					check = !xG.AJ(connection.GetConnectionProperty(Bnw.LQ));
					if (!check)
					{
						percentTimeOut = xG.Q(connection.GetConnectionProperty(Bnw.LQ), percentTimeOut);
					}
				}
				check = xG.AI(connection.GetConnectionProperty(Bnw.Lt));
				if (!check)
				{
					check = !xG.AJ(connection.GetConnectionProperty(Bnw.Lt));
					if (!check)
					{
						percentTimeOutToStart = xG.Q(connection.GetConnectionProperty(Bnw.Lt), percentTimeOutToStart);
						
						// A zero start window would make FindSessionIndex reclaim busy slots
						// immediately, so 0 falls back to 10.
						check = (percentTimeOutToStart == 0);
						
						if (check)
						{
							percentTimeOutToStart = 10;
						}
						
					}
					
				}
				// -1 means "wait without limit" in FindSession; any Timeout at or below zero has
				// the same effect.
				timeout = -1;
				check = xG.AI(connection.GetConnectionProperty("Timeout"));
				if (!check)
				{
					timeout = xG.AS(connection.GetConnectionProperty("Timeout"));
				}
				session = SessionPool.FindSession(command, connectionId, timeout, connectionCount, this.sessionDatabase, userPassMode, percentTimeOut, percentTimeOutToStart);
				failed = false;
				locked = false;
				
				try
				{
					
					// The comparison stays -1 (treated as expired) unless the slot holds a real
					// session id with a stored expiry. A slot whose id equals the connection id is
					// always treated as expired.
					expiryComparison = -1;
					check = xG.AI(connectionId) || !connectionId.Equals(session.Y);
					if (!check)
					{
						expiryComparison = -1;
					}
					else
					{
						check = (session.F > -1);
						if (check)
						{
							expiry = new System.DateTime(session.F);
							now = System.DateTime.Now;
							expiryComparison = expiry.CompareTo(now);
						}
					}
					// A new login happens only in user/password mode when the slot's session is
					// expired or is a sessionlock placeholder. In any other mode the login branch
					// is skipped.
					check = (expiryComparison >= 1) && (xG.AI(session.Y) || !session.Y.StartsWith("sessionlock")) || !userPassMode;
					if (!check)
					{
						// A real, outdated session is logged out on the service before it is
						// replaced; a placeholder equal to the connection id needs no logout.
						check = session.Y.Equals(connectionId);
						if (!check)
						{
							this.ClearSession(command, properties, session.Y);
						}
						session.Y = this.GetNewSession(command, properties, percentTimeOut, connectionId, connectionCount, session.D);
						check = xG.AI(session.Y);
						if (check)
						{
							throw BnT.O("500", "Unable to obtain a valid session from NetSuite.");
						}
						// The new session's expiry is set percentTimeOut minutes from now. For
						// example, with the default of 10 that is now + 10 × 600,000,000 ticks.
						session.F = SessionPool.g(percentTimeOut);
						
						try
						{
							// The slot is written back under the store lock so other connections
							// see it as in use with the new id and expiry.
							this.sessionDatabase.x();
							sessions = this.sessionDatabase.i(connectionId);
							sessions.HD("inuse" + session.D, "true");
							sessions.HD("sessionid" + session.D, session.Y);
							sessions.HD("sessiontimeoutinminutes" + session.D, "" + session.F);
							sessions.HD("sessionlastmodified" + session.D, "" + SessionPool.g(0));
							this.sessionDatabase.O(connectionId, sessions);
						}
						finally
						{
							this.sessionDatabase.F();
						}
					}
					else
					{
						// Outside user/password mode, a real session left in the slot is logged
						// out and the slot is given a sessionlock placeholder. The placeholder is
						// removed again in the finally block.
						check = userPassMode || xG.AI(session.Y) || session.Y.StartsWith("sessionlock");
						if (!check)
						{
							this.ClearSession(command, properties, session.Y);
							session.Y = "sessionlock" + session.D;
							locked = true;
						}
					}
					sessionId = session.Y;
				}
				catch (Ew ex)
				{
					// The flag lets the finally block free the slot when obtaining a session
					// failed.
					failed = true;
					throw ex;
				}
				finally
				{
					try
					{
						this.sessionDatabase.x();
						sessions = this.sessionDatabase.i(connectionId);
						changed = false;
						
						// A slot still holding the bare connection id, or one that was just
						// placeholder-locked, has its keys deleted. FindSessionIndex
						// re-initialises such a slot on a later call.
						check = !locked && !connectionId.Equals(sessions.sY("sessionid" + session.D));
						if (!check)
						{
							changed = true;
							sessions.sX("sessionid" + session.D);
							sessions.sX("sessiontimeoutinminutes" + session.D);
							sessions.sX("inuse" + session.D);
							sessions.sX("sessionlastmodified" + session.D);
						}
						else
						{
							// After a failure, a slot still marked in use is set back to "false"
							// so it is not held until the start window expires.
							check = failed;
							if (check)
							{
								check = !"true".Equals(sessions.sY("inuse" + session.D));
								if (!check)
								{
									changed = true;
									sessions.HD("inuse" + session.D, "false");
								}
							}
						}
						// The store is written only when this cleanup changed something.
						check = !changed;
						if (!check)
						{
							this.sessionDatabase.O(connectionId, sessions);
						}
					}
					finally
					{
						this.sessionDatabase.F();
					}
				}
			}
			return sessionId;
		}

		/// <summary>
		/// Finds a session.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="connectionId">The connection id.</param>
		/// <param name="timeout">The time in seconds to wait for a session.</param>
		/// <param name="connectionCount">The connection count.</param>
		/// <param name="db">The db.</param>
		/// <param name="userPassMode">if set to <c>true</c> [user pass mode].</param>
		/// <param name="percentTimeOut">The percent time out.</param>
		/// <param name="percentTimeOutToStart">The percent time out to start.</param>
		static private SessionInfo FindSession(qAx command, string connectionId, int timeout, int connectionCount, fyu db, bool userPassMode, double percentTimeOut, double percentTimeOutToStart)
		{
			long deadline;
			SessionInfo session, result;

			bool check;
			check = (db == null);
			if (check)
			{
				return null;
			}
			// The deadline is in the units of qTr.e() and is timeout seconds ahead. For example, a
			// Timeout of 30 gives qTr.e() + 30,000.
			deadline = (long)(-1);
			check = timeout <= 0;
			if (!check)
			{
				deadline = qTr.e() + (timeout * 1000);
			}
			session = null;
			while (true)
			{
				check = deadline > -1 && deadline < qTr.e();
				if (check)
				{
					throw BnT.O("500", "The connection has timed out attempting to find a valid connection to NetSuite.");
				}
				try
				{
					// The lock is taken for each attempt and released before the 500 ms sleep, so
					// other connections can free slots while this one waits.
					db.x();
					session = SessionPool.ReserveSession(connectionId, command, connectionCount, db, userPassMode, percentTimeOut, percentTimeOutToStart);
					check = session != null;
					if (check)
					{
						break;
					}
				}
				catch (Ew ex)
				{
					throw ex;
				}
				finally
				{
					db.F();
				}
				try
				{
					System.Threading.Thread.Sleep(500);
				}
				catch (System.Exception)
				{
					
				}
			}
			result = session;
			return result;
		}
		
		/// <summary>
		/// Reserves a session from the session database.
		/// </summary>
		/// <param name="connectionId">The connection id.</param>
		/// <param name="command">The command.</param>
		/// <param name="count">The max number of possible sessions.</param>
		/// <param name="db">The db.</param>
		/// <param name="userPassMode">If the connection is configured for user and password authentication.</param>
		/// <param name="percentTimeOut">The percent timeout, the amount of time before a connection will expire.</param>
		/// <param name="percentTimeOutToStart">The percent timeout to start, the number of minutes before a connection
		/// can be reused.</param>
		static private SessionInfo ReserveSession(string connectionId, qAx command, int count, fyu db, bool userPassMode, double percentTimeOut, double percentTimeOutToStart)
		{
			SessionInfo session;
			qKl sessions;
			int index;
			SessionInfo result;

			bool check;
			check = (db == null);
			if (check)
			{
				return null;
			}
			session = null;
			// Reading the properties may create and persist a fresh entry when none exists or
			// sessioncount is "-1".
			sessions = SessionPool.GetSessionProperties(command, connectionId, count, db);
			index = SessionPool.FindSessionIndex(command, connectionId, count, sessions, userPassMode, percentTimeOut, percentTimeOutToStart);
			// FindSessionIndex returns slot 0 when nothing is free, so the inuse check here
			// decides whether a slot was really reserved. A null return makes FindSession retry.
			check = !"false".Equals(sessions.sY("inuse" + index));
			if (!check)
			{
				// Missing expiry and last-modified values parse as 0.
				session = new SessionInfo(sessions.sY("sessionid" + index), xG.RP(sessions.sY("sessiontimeoutinminutes" + index), (long)0), xG.RP(sessions.sY("sessionlastmodified" + index), (long)0), true, index);
				sessions.HD("inuse" + index, "true");
				session.U = SessionPool.g(0);
				// A slot with no stored id gets the connection id in user/password mode, otherwise
				// a sessionlock placeholder, so U knows to start a new login for it.
				check = (session.Y == null);
				if (check)
				{
					session.Y = (userPassMode) ? connectionId : "sessionlock" + index;
					sessions.HD("sessionid" + index, session.Y);
				}
				sessions.HD("sessionlastmodified" + index, xG.AQ(session.U));
				db.O(connectionId, sessions);
			}
			result = session;
			return result;
		}
		
		/// <summary>
		/// Finds a session in the session cache file.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="connectionId">The connection id.</param>
		/// <param name="maxOfSessions">The max possible number of sessions.</param>
		/// <param name="connectionProperties">The connectionProperties.</param>
		/// <param name="userPassMode">If the connection is configured for user and password authentication.</param>
		/// <param name="percentTimeOut">The percent timeout, the amount of time before a connection will expire.</param>
		/// <param name="percentTimeOutToStart">The percent timeout to start, the number of minutes before a connection
		/// can be reused.</param>
		static private int FindSessionIndex(qAx command, string connectionId, int maxOfSessions, qKl connectionProperties, bool userPassMode, double percentTimeOut, double percentTimeOutToStart)
		{
			int result, index;
			bool available;
			long lastModified;
			int found;
			
			bool check;
			result = 0;
			// At least one slot is always scanned, even when the configured count is 0 or
			// negative.
			check = (maxOfSessions <= 1);
			if (check)
			{
				maxOfSessions = 1;
			}
			index = 0;
			
			while (index < maxOfSessions)
			{
				available = false;
				check = "false".Equals(connectionProperties.sY("inuse" + index));
				if (check)
				{
					available = true;
				}
				else
				{
					// A busy slot is reclaimed once its last-modified time is more than
					// percentTimeOutToStart minutes old. A slot with no stored time (0) is never
					// reclaimed.
					lastModified = xG.RP(connectionProperties.sY("sessionlastmodified" + index), (long)0);
					check = (lastModified == 0) || !(lastModified + SessionPool.j(percentTimeOutToStart) < SessionPool.g(0));
					if (!check)
					{
						connectionProperties.HD("sessionlastmodified" + index, "" + SessionPool.g(0));
						connectionProperties.HD("inuse" + index, "false");
						available = true;
					}
				}
				check = !available;
				if (!check)
				{
					result = index;
					break;
				}
				// A slot with no inuse value has never been used; it is initialised as free with a
				// fresh expiry and chosen.
				check = xG.AI(connectionProperties.sY("inuse" + index));
				if (check)
				{
					result = index;
					connectionProperties.HD("sessionid" + index, (userPassMode) ? connectionId : "sessionlock" + index);
					connectionProperties.HD("sessiontimeoutinminutes" + index, "" + SessionPool.g(percentTimeOut));
					connectionProperties.HD("inuse" + index, "false");
					connectionProperties.HD("sessionlastmodified" + index, "" + SessionPool.g(0));
					break;
				}
				index++;
			}
			// Returns 0 when no slot is free, so callers must check inuse on the returned slot.
			found = result;
			return found;
		}
		
		/// <summary>
		/// Gets a new session from NetSuite by calling the login web service.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="connectionProperties">The connection Properties.</param>
		/// <param name="percentTimeOut">The percent timeout.</param>
		/// <param name="connectionId">The connection Id.</param>
		/// <param name="connectionCount">The connection Count.</param>
		/// <param name="sessionIndex">The session's index.</param>
		private string GetNewSession(qAx command, qKl connectionProperties, double percentTimeOut, string connectionId, int connectionCount, int sessionIndex)
		{
			qKl[] responses;
			string sessionId;
			qKl response;
			string cookies;
			bool found;
			qKl sessions;
			string storedId;
			int index;
			
			bool check;
			check = (this.sessionDatabase == null);
			if (check)
			{
				return "";
			}
			// Outside "live" mode no login call is made; a single synthetic response with a
			// generated cookie is used instead.
			check = this.connectionMode.Equals("live");
			if (!check)
			{
				responses = new qKl[1];
				responses[0] = command.Da();
				responses[0].HD("cookies", "JSESSIONID=" + xG.e() + "; NS_VER=2019.2.0;");
			}
			else
			{
				responses = command.Xm((IProviderOperation)new LoginOperation(), connectionProperties);
			}
			sessionId = "";
			check = responses.Length > 0;
			if (!check)
			{
				return sessionId;
			}
			response = responses[0];

			// When the response has an error code, its cookies value is returned if present,
			// otherwise an empty string.
			check = xG.AI(response.sY("errorcode"));
			if (!check)
			{
				check = xG.AI(response.sY("cookies"));
				if (!check)
				{
					sessionId = response.sY("cookies");
				}
				return sessionId;
			}
			cookies = response.sY("cookies");
			found = false;
			try
			{
				this.sessionDatabase.x();
				sessions = SessionPool.GetSessionProperties(command, connectionId, connectionCount, this.sessionDatabase);
				// The service may hand back a session this pool already holds. If that session is
				// free it is taken and marked in use; if it is busy the result stays empty.
				for (index = 0; index < connectionCount; index++)
				{
					storedId = sessions.sY("sessionid" + index);
					check = !cookies.Equals(storedId);
					if (!check)
					{
						found = true;
						check = "true".Equals(sessions.sY("inuse" + index));
						if (!check)
						{
							sessions.HD("inuse" + index, "true");
							this.sessionDatabase.O(connectionId, sessions);
							sessionId = storedId;
						}
						break;
					}
				}
			}
			finally
			{
				this.sessionDatabase.F();
			}
			check = found && xG.AI(sessionId);
			if (!check)
			{
				return cookies;
			}
			// When the returned session is already in the pool and in use, the code waits 5 seconds, logs
			// that session out and logs in again without the cookies. The second result is used
			// only if it has cookies and no error code.
			try
			{
				System.Threading.Thread.Sleep(5000);
			}
			catch (System.Exception)
			{
				
			}
			this.ClearSession(command, connectionProperties, cookies);
			connectionProperties.sX("cookies");
			responses = command.Xm((IProviderOperation)new LoginOperation(), connectionProperties);
			check = responses.Length > 0 && !xG.AI(responses[0].sY("cookies")) && xG.AI(responses[0].sY("errorcode"));
			if (!check)
			{
				return sessionId;
			}
			sessionId = responses[0].sY("cookies");
			return sessionId;
		}
		
		/// <summary>
		/// Clears the session.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="connectionProperties">The connection properties.</param>
		/// <param name="sessionId">The session id.</param>
		private void ClearSession(qAx command, qKl connectionProperties, string sessionId)
		{
			// Placeholders never reached the service, and in non-live mode there is nothing to log
			// out.
			bool check = sessionId.StartsWith("sessionlock") || !this.connectionMode.Equals("live");
			if (!check)
			{
				connectionProperties.HD("cookies", sessionId);
				command.Xm((IProviderOperation)new LogoutOperation(), connectionProperties);
			}
		}
		
		/// <summary>
		/// Converts a number of minutes to ticks.
		/// </summary>
		/// <param name="percentTimeOut">The percent timeout, the amount of time before a connection will expire.</param>
		static public long j(double percentTimeOut)
		{
			// One minute is 600,000,000 ticks (60 s × 10,000,000). For example, 10 minutes gives
			// 6,000,000,000 ticks.
			long ticks = (long)(percentTimeOut * (long)600000000);
			return ticks;
		}
		
		/// <summary>
		/// Gets the current time in ticks, offset by the given number of minutes.
		/// </summary>
		/// <param name="percentTimeOutToStart">The timeout count.</param>
		static public long g(double percentTimeOutToStart)
		{
			long ticks = (long)0;
			long result;
			// Zero or a negative offset returns the current time with no offset added.
			bool check = (percentTimeOutToStart > 0);
			if (!check)
			{
				ticks = (long)System.DateTime.Now.Ticks;
			}
			else
			{
				ticks = System.DateTime.Now.Ticks + SessionPool.j(percentTimeOutToStart);
			}
			result = ticks;
			return result;
		}
	}
}
