/*
 * Base for the LDAP command classes. Each command sets czh, creates a ConnectionStringBuilder with
 * itself as host, then calls Connect, Bind, its operation, CheckResult and Unbind. Connect turns
 * the request settings into connection options and resets per-operation state. The public On*
 * methods of the IEntryWriterHost passed into each builder record failures in lastError and the
 * outcome in succeeded instead of throwing. CheckResult is where a recorded error or a bad result
 * code becomes an exception. Search entries gather in currentResult and are pushed to the context,
 * or queued in pendingResults once a ranged attribute appears.
 */
using System;

namespace ActiveDirectoryProvider.Settings
{
	internal class LdapCommandBase : LdapSessionBase, IEntryWriterHost
	{
		#region Vars

		/// <summary>
		/// Both flags are set by Connect from FriendlyGUID and FriendlySID. In HandleSearchEntry
		/// they keep BASE64-marked attributes ending in guid or sid on the e(i) value instead of
		/// the Bi conversion.
		/// </summary>
		private bool friendlyGuid;
		private bool friendlySid;
		/// <summary>
		/// Becomes true once a ranged attribute is seen. From then on PushPendingResult queues
		/// entries in pendingResults instead of pushing them, and FlushPendingResults later pushes
		/// the queue.
		/// </summary>
		internal bool deferPush;
		/// <summary>
		/// Connect clears it; when true, OnSearchResult sends entries to HandleRangeEntry rather
		/// than HandleSearchEntry.
		/// </summary>
		internal bool isRangeFetch;
		/// <summary>
		/// The entry being built, mapping attribute name to values, with dn stored as a one-value
		/// list. It is handed off only when the next entry starts, so the final entry is still held
		/// here after the last OnSearchResult.
		/// </summary>
		internal KeyValueMap<string, ItemList<string>> currentResult;
		internal ItemList<KeyValueMap<string, ItemList<string>>> pendingResults;
		/// <summary>
		/// Open ranged attributes. HandleRangeEntry always works on the last one and removes it
		/// when its final chunk arrives.
		/// </summary>
		internal ItemList<RangeFetchState> rangeStates;

		/// <summary>
		/// Set by SetResultStatus from result events and, in some commands, directly when q() is 0.
		/// Result codes 9 and 10 also leave it true.
		/// </summary>
		internal bool succeeded;
		/// <summary>
		/// Filled by HandleSearchEntry during an authenticate operation. Once it is filled, Connect
		/// binds with this DN instead of authdn.
		/// </summary>
		internal string foundUserDn;
		internal string operationName;
		/// <summary>
		/// Holds the code:description text of the first referral (code 9 or 10), written by
		/// SetResultStatus or CheckResult and added to each pushed result.
		/// </summary>
		internal string referralInfo;
		/// <summary>
		/// The search entry cap. 0 means no limit, because both checks also require sizeLimit != 0;
		/// entryCount counts the entries accepted so far.
		/// </summary>
		internal int sizeLimit;
		internal int entryCount;

		internal string logFile;
		internal int verbosity;

		/// <summary>
		/// PushResults looks up each attribute by its lower-cased name here to pick delimited,
		/// BYCOLUMN or the default HASH. base64Attributes marks, by lower-cased name, the
		/// attributes whose value is BASE64.
		/// </summary>
		internal JsonObject pushFormats;
		internal JsonObject base64Attributes;

		/// <summary>
		/// Failures recorded by the event handlers and push methods, which do not throw out of the
		/// connection call. The next CheckResult throws it.
		/// </summary>
		internal ConnectorException lastError;
		public ConnectionStringBuilder connection;

		/// <summary>
		/// True at the start of each page, so that the first entry of the page logs a page header;
		/// OnSearchPage sets it again.
		/// </summary>
		internal bool newPage = true;
		internal ScratchBuffer scratchBuffer = new ScratchBuffer();
		internal TextBuilder logBuilder = new TextBuilder();
		/// <summary>
		/// Connect overwrites this from the connection capability flag, and Log writes nothing
		/// while it is false.
		/// </summary>
		protected internal bool loggingEnabled = true;
		#endregion

		/// <summary>
		/// Must run before Bind on each new ConnectionStringBuilder. It clears collection state and
		/// lastError so nothing carries over from an earlier operation on this object, then applies
		/// the request settings. Throws for an unknown AuthMechanism or, through ResolveSslMode, an
		/// unknown SSLMode.
		/// </summary>
		protected internal void Connect(string operation)
		{
			deferPush = false;
			isRangeFetch = false;
			currentResult = null;
			pendingResults = new ItemList<KeyValueMap<string, ItemList<string>>>();
			rangeStates = new ItemList<RangeFetchState>();
			loggingEnabled = ((CapabilityConnection)czh.Ea("connection")).Oq(ConnectionFlags.F);
			lastError = null;
			if (!StringUtilities.og(czh.rK("logfile")))
			{
				logFile = czh.rK("logfile");
			}
			verbosity = StringUtilities.UN(czh.rK("verbosity"), 0);
			connection.XK(ResolveSslMode());
			string authMechanism = StringUtilities.UH(czh.rK("authmechanism"), "SIMPLE");
			// SIMPLE maps to 0, DIGESTMD5 to 1 and NEGOTIATE to 2. Any other value throws before
			// the remaining options are applied.
			if (SubstringUtil.d(authMechanism, "SIMPLE"))
			{
				connection.U(0);
			}
			else
			{
				if (SubstringUtil.d(authMechanism, "DIGESTMD5"))
				{
					connection.U(1);
				}
				else if (SubstringUtil.d(authMechanism, "NEGOTIATE"))
				{
					connection.U(2);
				}
				else
				{
					throw new ConnectorException("Auth Mechanism Exception", "Invalid AuthMechanism [" + authMechanism + "] specified.");
				}
			}
			connection.Xi("UseNTLMv2=true");
			connection.Xr(czh.rK("server"));
			if (StringUtilities.Uo(czh.rK("UseDefaultDC"), false))
			{
				connection.Xi("UseDefaultDC=true");
			}
			connection.Xe(StringUtilities.UN(czh.rK("port"), 389));
			connection.XU(StringUtilities.UN(czh.rK("timeout"), 60));
			if (!StringUtilities.og(czh.rK("UseInternalSecurityAPI")) && StringUtilities.Uo(czh.rK("UseInternalSecurityAPI"), false))
			{
				connection.Xi("UseInternalSecurityAPI=" + czh.rK("UseInternalSecurityAPI"));
			}
			connection.Xi("SynchronizeEvents=false");
			// Credential choice: setpassword uses the admin pair. Otherwise a DN found by
			// BindAsUser's lookup takes precedence over authdn, and either is paired with the
			// request's password.
			if (operation.Equals("setpassword"))
			{
				connection.T(czh.rK("admindn"));
				connection.C(czh.rK("adminpassword"));
			}
			else if (!StringUtilities.og(foundUserDn))
			{
				connection.T(foundUserDn);
				connection.C(czh.rK("password"));
			}
			else
			{
				connection.T(czh.rK("authdn"));
				connection.C(czh.rK("password"));
			}
			connection.q(StringUtilities.UN(czh.rK("version"), 2));
			if (StringUtilities.Uo(czh.rK("FriendlyGUID"), false))
			{
				connection.Xi("FriendlyGUID=True");
				this.friendlyGuid = true;
			}
			if (StringUtilities.Uo(czh.rK("FriendlySID"), false))
			{
				connection.Xi("FriendlySID=True");
				friendlySid = true;
			}
			ConfigureFirewall(connection);
			// Each internalconfig entry is handed to Xi after every other Xi call in this method.
			if (czh.rB("internalconfig") > 0)
			{
				int count = czh.rB("internalconfig");
				for (int i = 0; i < count; i++)
				{
					connection.Xi(czh.QK("internalconfig", i));
				}
			}
		}

		/// <summary>
		/// Returns at once when the og check on firewall_server holds. firewall_user and
		/// firewall_password are applied together. firewall_type maps none, tunnel, socks4 and
		/// socks5 to 0 through 3; any other value leaves O uncalled.
		/// </summary>
		private void ConfigureFirewall(ConnectionStringBuilder builder)
		{
			string firewallServer = czh.rK("firewall_server");
			if (StringUtilities.og(firewallServer))
			{
				return;
			}

			builder.m();
			builder.A(firewallServer);
			builder.Y(StringUtilities.UN(czh.rK("firewall_port"), 0));

			string firewallUser = czh.rK("firewall_user");
			if (!StringUtilities.og(firewallUser))
			{
				builder.l(firewallUser);
				builder.V(czh.rK("firewall_password"));
			}

			string firewallType = czh.rK("firewall_type");
			if (StringUtilities.UX(firewallType, "none"))
			{
				builder.O(0);
			}
			else if (StringUtilities.UX(firewallType, "tunnel"))
			{
				builder.O(1);
			}
			else if (StringUtilities.UX(firewallType, "socks4"))
			{
				builder.O(2);
			}
			else if (StringUtilities.UX(firewallType, "socks5"))
			{
				builder.O(3);
			}
		}

		/// <summary>
		/// CheckResult runs right after oN, so a failure recorded by the handlers during the bind,
		/// or a bad result code, is thrown here rather than surfacing in a later step.
		/// </summary>
		protected internal void Bind()
		{
			Log("LDAP Bind Attempt: Host='" + connection.C() + "' Port='" + connection.d() + "' ", 3, true, false, true);
			connection.oN();
			CheckResult();
		}

		/// <summary>
		/// Follows the same pattern as Bind: a disconnection error recorded during oj is thrown by
		/// the CheckResult that follows it.
		/// </summary>
		protected internal void Unbind()
		{
			Log("LDAP Unbind Attempt: Host='" + connection.C() + "' Port='" + connection.d() + "' ", 3, true, false, true);
			connection.oj();
			CheckResult();
		}

		/// <summary>
		/// Port 636 is checked first and returns 1 whatever sslmode holds, so explicit with port
		/// 636 still gives 1. Otherwise the lower-cased sslmode decides: explicit gives 2, implicit
		/// 1 and none 3, and any other value throws.
		/// </summary>
		protected internal int ResolveSslMode()
		{
			string sslMode = StringUtilities.UH(czh.rK("sslmode"), "NONE");
			string port = czh.rK("port");
			if (port != null && !port.Equals("") && port.Equals("636"))
			{
				return 1;
			}
			if (sslMode.ToLower().Equals("explicit"))
			{
				return 2;
			}
			if (sslMode.ToLower().Equals("implicit"))
			{
				return 1;
			}
			if (sslMode.ToLower().Equals("none"))
			{
				return 3;
			}
			throw new ConnectorException("SSL Mode Exception", "Invalid SSLMode [" + sslMode + "] specified.");
		}

		/// <summary>
		/// A lastError left by a handler is thrown first, after calling oj when P() is true.
		/// Otherwise any code other than 0, 9 and 10 builds an error and throws it the same way.
		/// Codes 9 and 10 count as referrals: the first one is stored in referralInfo and emitted
		/// with each W(i) URL, and later ones are not repeated. lastError stays set, so a later
		/// CheckResult on this object throws it again.
		/// </summary>
		protected internal void CheckResult()
		{
			if (lastError != null)
			{
				if (connection.P())
				{
					connection.oj();
				}
				throw lastError;
			}

			if (connection.q() != 0)
			{
				if (connection.q() != 9 && connection.q() != 10)
				{
					lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "Status of last server result: {0}. Last result description: {1}", new object[]
					{
						connection.q(), connection.R()
					});
					if (connection.P())
					{
						connection.oj();
					}
					throw lastError;
				}
				if (StringUtilities.og(referralInfo))
				{
					referralInfo = StringUtilities.os(connection.q()) + ":" + connection.R();
					czh.Qn("referral:Exception", referralInfo);
					for (int i = 0; i < connection.W(); i++)
					{
						czh.Qn("referral:URLs#", connection.W(i));
					}
					czh.xE();
				}
			}
		}

		/// <summary>
		/// Three gates must pass: the og check on logFile must fail, loggingEnabled must be true,
		/// and level must be at most verbosity. Messages with flush false build up in logBuilder
		/// and are written with the next flushed one. With verbosity 3, a search entry's DN text
		/// (level 3, unflushed) is buffered, but its level-4 values and the level-4 flush are
		/// dropped, so the DN waits for the next level-3 flush.
		/// </summary>
		protected internal void Log(string message, int level, bool flush, bool newLine, bool appendLine)
		{
			if (!StringUtilities.og(logFile))
			{
				if (loggingEnabled)
				{
					if (level <= verbosity)
					{
						if (newLine)
						{
							logBuilder.nh("\r\n");
						}

						logBuilder.nh(message);

						if (flush)
						{
							LogWriter.q(logFile).A(level, logBuilder.ToString(), null, appendLine);
							logBuilder.A(0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Emits each attribute in the format named for it in pushFormats. HASH, the default,
		/// pushes every value under name#. BYCOLUMN pushes them under name_1, name_2 and so on.
		/// delimited joins them with the Delimiter setting, or ; when that is null. For member =
		/// [a, b] this gives member# twice, member_1 and member_2, or member = a;b.
		/// </summary>
		protected internal void PushResults(KeyValueMap<string, ItemList<string>> results)
		{
			if (results != null)
			{
				JsonIterator iterator = results.O();

				while (iterator.DB())
				{
					string attributeName = (string)iterator.Di();
					ItemList<string> values = results.I(attributeName);
					string format = "HASH";

					if (pushFormats != null && pushFormats.O(attributeName.ToLower()) != null)
					{
						format = (string)pushFormats.O(attributeName.ToLower());
					}

					if (SubstringUtil.d(format, "delimited"))
					{
						TextBuilder builder = new TextBuilder();

						for (int i = 0; i < values.pE(); i++)
						{
							if (builder.e() > 0)
							{
								builder.nh((czh.rK("Delimiter") == null) ? ";" : czh.rK("Delimiter"));
							}
							builder.nh(values.oJ(i));
						}
						czh.Qn(attributeName, builder.ToString());
						continue;
					}

					if (SubstringUtil.d(format, "BYCOLUMN"))
					{
						for (int j = 0; j < values.pE(); j++)
						{
							czh.Qn(string.Concat(attributeName, "_", (j + 1)), values.oJ(j));
						}
						continue;
					}

					for (int k = 0; k < values.pE(); k++)
					{
						czh.Qn(attributeName + "#", values.oJ(k));
					}
				}
			}

			if (!StringUtilities.og(referralInfo))
			{
				czh.Qn("referral:Exception", referralInfo);
			}

			// xE is called only when results.P() is positive or referralInfo is set.
			if ((results != null && results.P() > 0) || !StringUtilities.og(referralInfo))
			{
				czh.xE();
			}
		}

		/// <summary>
		/// Runs inside the search callbacks, so failures are stored in lastError instead of being
		/// thrown, and CheckResult reports them later.
		/// </summary>
		protected internal void PushPendingResult()
		{
			try
			{
				if (deferPush)
				{
					pendingResults.Add(currentResult);
				}
				else
				{
					PushResults(currentResult);
				}
			}
			catch (Exception ex)
			{
				if (ex is ConnectorException)
				{
					lastError = (ConnectorException)ex;
				}
				else
				{
					lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "Error pushing LDAP search result: {0}", new object[]{
						StringUtilities.eL(ex)
					});
				}
			}
		}

		/// <summary>
		/// Pushes the queued entries in the order they were queued, and does nothing unless
		/// deferPush was set. A failing entry does not stop the rest; only the last failure stays
		/// in lastError.
		/// </summary>
		protected internal void FlushPendingResults()
		{
			if (deferPush)
			{
				using (ItemEnumerator<KeyValueMap<string, ItemList<string>>> enumerator = pendingResults.P())
				{
					while (enumerator.MoveNext())
					{
						KeyValueMap<string, ItemList<string>> current = enumerator.Current;
						try
						{
							PushResults(current);
						}
						catch (Exception ex)
						{
							if (ex is ConnectorException)
							{
								lastError = (ConnectorException)ex;
							}
							else
							{
								lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "Error pushing LDAP search result: {0}", new object[]
								{
									StringUtilities.eL(ex)
								});
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a result code to succeeded and lastError. 0 succeeds, and 9 and 10 also succeed but
		/// record referralInfo. Failures are grouped as follows: 16-21 attribute, 34 or 36 naming,
		/// 49 authentication, 48 or 50 security, 51-54 service, and 64-69 or 71 update. Any other
		/// nonzero code, such as 32, only clears succeeded and leaves lastError unchanged.
		/// </summary>
		protected internal void SetResultStatus(int resultCode, string description)
		{
			if (resultCode == 0)
			{
				succeeded = true;
				return;
			}
			if (resultCode == 9 || resultCode == 10)
			{
				succeeded = true;
				Log("Attempting to follow referral: " + StringUtilities.os(resultCode) + ":" + description, 3, true, false, true);
				referralInfo = StringUtilities.os(resultCode) + ":" + description;
				return;
			}
			succeeded = false;
			if (15 < resultCode && resultCode < 22)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Error due to an attribute problem: {1}", new object[]
				{
					resultCode,
					description
				});
				return;
			}
			if ((33 < resultCode && resultCode < 35) || resultCode == 36)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Error due to a naming problem with the DN: {1}", new object[]
				{
					resultCode,
					description
				});
				return;
			}
			// Tested before the 48 to 50 range, so code 49 gets the authentication message rather
			// than the security one.
			if (resultCode == 49)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Error authenticating user {1}", new object[]
				{
					resultCode,
					description
				});
				return;
			}
			if (47 < resultCode && resultCode < 51)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Error due to a security problem: {1}", new object[]
				{
					resultCode,
					description
				});
				return;
			}
			if (50 < resultCode && resultCode < 55)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Error due to a service problem: {1}", new object[]
				{
					resultCode,
					description
				});
				return;
			}
			if ((63 < resultCode && resultCode < 70) || resultCode == 71)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Error due to an update problem: {1}.", new object[]
				{
					resultCode,
					description
				});
			}
		}

		/// <summary>
		/// These connection handlers log the event and, for a nonzero status, record an error in
		/// lastError for the next CheckResult instead of throwing.
		/// </summary>
		public void OnConnected(int statusCode, string description)
		{
			Log(string.Concat(new string[]
			{
				"LDAP Connected: Status='",
				StringUtilities.os(statusCode),
				"' Description='",
				description,
				"'"
			}), 3, true, false, true);
			if (statusCode != 0)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Connection error: {1}. ", new object[]
				{
					statusCode,
					description
				});
			}
		}

		public void OnConnectionStatus(string connectionEvent, int statusCode, string description)
		{
			if (statusCode != 0)
			{
				// The arguments go to the template as {0} event, {1} code and {2} description.
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Connection status error: {2}. Connection event: {1}", new object[]
				{
					connectionEvent,
					statusCode,
					description
				});
			}
		}

		public void OnDisconnected(int statusCode, string description)
		{
			Log("LDAP Disconnected: Status='" + StringUtilities.os(statusCode) + "' Description='" + description + "'", 3, true, false, true);
			if (statusCode != 0)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "LDAP Code: {0}. Disconnection error: {1}", new object[]
				{
					statusCode,
					description
				});
			}
		}

		/// <summary>
		/// AuthenticateCommand never sets succeeded itself, so its reported outcome depends on
		/// result events passing through here to SetResultStatus.
		/// </summary>
		public void OnResult(int messageId, string dn, int resultCode, string description)
		{
			Log(string.Concat(new string[]
			{
				"LDAP Fire Result: messageId='",
				StringUtilities.os(messageId),
				"' DN='",
				dn,
				"' resultCode='",
				StringUtilities.os(resultCode),
				"' Description='",
				description,
				"'"
			}), 3, true, false, true);
			SetResultStatus(resultCode, description);
		}

		/// <summary>
		/// Starting an entry first hands the previous currentResult to PushPendingResult. For
		/// authenticate, only the DN is kept, in foundUserDn. For search, attributes are collected
		/// until sizeLimit is reached. Other operations collect nothing.
		/// </summary>
		private void HandleSearchEntry(int messageId, string dn)
		{
			if (newPage)
			{
				Log("LDAP Search Results: messageId='" + StringUtilities.os(messageId) + "'", 3, true, false, true);
				newPage = false;
			}
			Log("DN='" + dn + "'\t", 3, false, false, false);
			if (currentResult == null)
			{
				currentResult = new KeyValueMap<string, ItemList<string>>();
			}
			else
			{
				PushPendingResult();
				currentResult = new KeyValueMap<string, ItemList<string>>();
			}
			if (SubstringUtil.d(operationName, "authenticate"))
			{
				foundUserDn = dn;
				return;
			}

			if (SubstringUtil.d(operationName, "search"))
			{
				// Once the limit is reached the entry is skipped, but currentResult has already
				// been replaced with an empty map.
				if (entryCount >= sizeLimit && sizeLimit != 0)
				{
					return;
				}

				entryCount++;
				ItemList<string> dnValues = new ItemList<string>();
				dnValues.Add(dn);
				currentResult.A("dn", dnValues);

				string key = "";
				ItemList<string> values = new ItemList<string>();

				// A slot whose X(i) fails the og check starts a new key, after the values gathered
				// so far are stored under the previous key. Every other slot adds its value to the
				// current key, so the values of one attribute end up in one list.
				for (int i = 0; i < connection.F(); i++)
				{
					if (!StringUtilities.og(connection.X(i)))
					{
						if (values.pE() > 0)
						{
							currentResult.A(key, values);
							values = new ItemList<string>();
						}
						key = connection.X(i);
						// For member;range=0-1499, separatorIndex is 6 and dashIndex is 14, the
						// bounds passed to P and V. They give attributeName member and rangeSize 1
						// + 1499 = 1500.
						if (key.Contains(";range="))
						{
							int separatorIndex = key.IndexOf(';');
							int dashIndex = key.IndexOf('-', separatorIndex);
							string attributeName = SubstringUtil.P(key, 0, separatorIndex);
							string rangeEnd = SubstringUtil.V(key, dashIndex + 1);
							int rangeSize = 1 + StringUtilities.UN(rangeEnd, 1499);
							// pendingResults.pE() at this moment is the position currentResult
							// will take when PushPendingResult queues it, since deferPush is now
							// set.
							RangeFetchState item = new RangeFetchState(pendingResults.pE(), dn, attributeName, rangeSize);
							rangeStates.Add(item);
							deferPush = true;
							key = attributeName;
						}
					}
					// A BASE64-marked attribute uses Bi(j(i)), except guid or sid names while the
					// matching Friendly flag is on, which keep e(i) like unmarked attributes.
					if (base64Attributes != null && base64Attributes.O(key.ToLower()) != null && ((string)base64Attributes.O(key.ToLower())).Equals("BASE64"))
					{
						if (friendlyGuid && key.ToLower().EndsWith("guid"))
						{
							values.Add(connection.e(i));
						}
						else
						{
							if (friendlySid && key.ToLower().EndsWith("sid"))
							{
								values.Add(connection.e(i));
							}
							else
							{
								values.Add(StringUtilities.Bi(connection.j(i)));
							}
						}
					}
					else
					{
						values.Add(connection.e(i));
					}

					if (!StringUtilities.og(key))
					{
						Log(key + "='" + connection.e(i) + "'\t", 4, false, false, false);
					}
				}
				Log("", 4, true, false, false);

				// The last attribute's values are stored here, because no later slot triggers the
				// store inside the loop.
				if (values.pE() > 0)
				{
					currentResult.A(key, values);
				}
			}
		}

		/// <summary>
		/// Appends every value of this chunk to the list already stored for the last open range in
		/// the queued entry at ResultIndex. When the first name ends with *, as in
		/// member;range=1500-*, the range is complete and its state is removed.
		/// </summary>
		private void HandleRangeEntry(int messageId, string dn)
		{
			RangeFetchState state = rangeStates.oJ(rangeStates.pE() - 1);
			state.ToRangeAttribute();
			ItemList<string> values = pendingResults.oJ(state.ResultIndex).I(state.AttributeName);
			bool isBase64 = base64Attributes != null && "BASE64".Equals(base64Attributes.O(state.AttributeName));
			for (int i = 0; i < connection.F(); i++)
			{
				if (isBase64)
				{
					values.Add(StringUtilities.Bi(connection.j(i)));
				}
				else
				{
					values.Add(connection.e(i));
				}
			}
			if (connection.X(0).EndsWith("*"))
			{
				rangeStates.Remove(state);
			}
		}

		/// <summary>
		/// Exceptions do not escape the callback: a ConnectorException is kept as it is, anything
		/// else is wrapped, and either one goes into lastError.
		/// </summary>
		public void OnSearchResult(int messageId, string dn)
		{
			try
			{
				if (isRangeFetch)
				{
					HandleRangeEntry(messageId, dn);
				}
				else
				{
					HandleSearchEntry(messageId, dn);
				}
			}
			catch (ConnectorException ex)
			{
				lastError = ex;
			}
			catch (Exception ex2)
			{
				lastError = LdapErrorMessages.CreateException("LDAP Core Exception", "Error parsing LDAP search result: {0}", new object[]
				{
					StringUtilities.eL(ex2)
				});
			}
		}

		public void OnSearchPage(int messageId, string dn, int resultCode, string description, bool[] cancel)
		{
			Log(string.Concat(new string[]
			{
				"LDAP SearchPage: messageId='",
				StringUtilities.os(messageId),
				"' DN='",
				dn,
				"' resultCode='",
				StringUtilities.os(resultCode),
				"' Description='",
				description,
				"'"
			}), 3, true, true, true);

			SetResultStatus(resultCode, description);

			// With sizeLimit 2, cancel[0] is set to true as soon as two entries have been counted.
			if (entryCount >= sizeLimit && sizeLimit != 0)
			{
				cancel[0] = (true);
			}

			// Resetting newPage makes the first entry of the next page log its header.
			newPage = true;
		}

		public void OnSearchComplete(int messageId, string dn, int resultCode, string description)
		{
			Log(string.Concat(new string[]
			{
				"LDAP Search Complete: messageId='",
				StringUtilities.os(messageId),
				"' DN='",
				dn,
				"' resultCode='",
				StringUtilities.os(resultCode),
				"' Description='",
				description,
				"'"
			}), 3, true, true, true);
			SetResultStatus(resultCode, description);
		}

		public void OnExtendedResponse(int messageId, string dn, int resultCode, string description, string responseName, byte[] responseValue)
		{
			Log(string.Concat(new string[]
			{
				"LDAP Extended Response: messageId='",
				StringUtilities.os(messageId),
				"' DN='",
				dn,
				"' resultCode='",
				StringUtilities.os(resultCode),
				"' Description='",
				description,
				"'"
			}), 3, true, false, true);
			SetResultStatus(resultCode, description);
		}

		public void OnBindResult(int messageId, string dn, string description)
		{
		}

		public void OnSearchReferral(int messageId, string referral)
		{
		}

		public void OnCompareResult(int messageId, string description)
		{
		}

		public void OnModifyResult(string first, string second, string third, string fourth, string fifth)
		{
		}

		public void OnAddResult(string first, string second, string third)
		{
		}

		public void OnSchemaEvent(string first, string second, string third, int code, string fifth)
		{
		}
	}
}
