/*
 * Turns a parsed SQL statement on a directory table into LDAP search, add, modify, rename or
 * delete requests and runs them through the command context. LdapQuery.Execute takes the
 * connection and parsed query from the context and builds an LdapQueryBuilder. ProcessRequest then
 * loads per-column formats and picks a handler by action, with LdapQuery receiving rows. OnResult
 * splits each entry's DN, gathers referral URLs into Referrals and may expand HASH columns into
 * several rows, after which ProcessRequest may re-enter itself per unfollowed referral.
 * LdapStoredProcedure maps an Operation name to a command, LdapAddEntry sends numbered attribute
 * entries as one add, and LdapAddMembersToGroup writes member DNs through an UPDATE on Group.
 */
using System;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>
	/// State here spans every recursive ProcessRequest pass of one Execute. ReferralUrl and
	/// Referrals carry referrals found by OnResult into the next pass. The column lists and
	/// EncodingTable, filled by LoadColumnFormats, steer how values are sent and read back.
	/// </summary>
	internal class LdapQuery : ICommand, ChangeTracker {
		protected internal ICommandContext Context;
		protected internal String Delimiter;
		protected internal String ReferralUrl;
		protected internal bool FollowReferrals = false;
		/// <summary>
		/// Running row number used in the Id prefix of rows produced by ExpandHashRows; OnResult
		/// sets it to 0 before expanding each entry, so Ids restart at 1|dn for every entry.
		/// </summary>
		protected internal int EntryCount = 0;
		protected internal PropertyBag RequestAttributes = null;
		protected internal EvdeFen.Sql.SqlParser QueryParser = null;
		protected internal CapabilityConnection Connection = null;
		protected internal LdapQueryBuilder Translator = null;
		protected internal bool SupportsEnhancedSql = false;
		/// <summary>
		/// Full names of columns whose dataFormat is splitDataByRow; their values are fanned out by
		/// ExpandHashRows into one row per value combination.
		/// </summary>
		protected internal ItemList<string> HashColumns = new ItemList<string>();
		/// <summary>
		/// Base names of splitDataByCol columns, i.e. the column name before its last underscore,
		/// so phone_1 and phone_2 both add phone.
		/// </summary>
		protected internal ItemList<string> ByColumnNames = new ItemList<string>();
		protected internal ItemList<string> DelimitedColumns = new ItemList<string>();
		/// <summary>
		/// Referrals in order of discovery. Referral equality compares URLs, so IndexOf and
		/// Contains find entries by URL. The first pass adds a root entry that is already marked
		/// followed.
		/// </summary>
		protected internal ItemList<Referral> Referrals = new ItemList<Referral>();
		protected internal TableMetadata TableColumns = null;
		protected internal EvdeFen.Sql.StatementType StatementKind = EvdeFen.Sql.StatementType.UNKNOWN;
		/// <summary>
		/// Maps lowercased column or base names to UTF8 or BASE64; RegisterEncoding fills it, and
		/// the Get and modify paths copy it into encoding entries.
		/// </summary>
		protected internal JsonObject EncodingTable = new JsonObject();
		protected internal bool LogEnabled = true;
		public String GetPrefix() {
			return "";
		}
		/// <summary>
		/// The translator is built before TableColumns is fetched and before ProcessRequest runs,
		/// so a statement of an unsupported kind fails before any directory call.
		/// </summary>
		public void Execute(ICommandContext context) {
			Context = context;
			Connection = (CapabilityConnection)Context.Ea("connection");
			QueryParser = (EvdeFen.Sql.SqlParser)Context.Ea("query");
			// An existing RequestAttributes bag is kept, so values already placed in it survive
			// and the context input is merged on top.
			if(RequestAttributes == null) {
				RequestAttributes = Context.xr();
			}
			RequestAttributes.Ef(Context.xf());
			LogEnabled = Connection.Oq(ConnectionFlags.F);
			SupportsEnhancedSql = Connection.tn("SupportEnhancedSQL", true);
            InitializeTranslator(StringUtilities.UH(RequestAttributes.Ew("delimiter"), ";"));
			TableColumns = ConnectionHelper.s(Context, QueryParser.GetStatement().GetTableName());
            ProcessRequest(context, RequestAttributes);
        }
        /// <summary>
        /// Leaves Translator null when there is no parser or the statement is a stored procedure.
        /// Otherwise only INSERT, UPDATE, SELECT and DELETE get a builder, and any other kind
        /// throws. The Get, Post and Merge paths use Translator later.
        /// </summary>
        void InitializeTranslator(string delimiter) {
			if(QueryParser != null && !QueryParser.IsStoredProcedure()) {
				this.StatementKind = QueryParser.GetStatementType();
				if(StatementKind.Equals(EvdeFen.Sql.StatementType.INSERT) || StatementKind.Equals(EvdeFen.Sql.StatementType.UPDATE) || StatementKind.Equals(EvdeFen.Sql.StatementType.SELECT) || StatementKind.Equals(EvdeFen.Sql.StatementType.DELETE)) {
					Translator = new LdapQueryBuilder(QueryParser.GetStatement(), new TableMetadata(GetColumnInfo()), StatementKind, delimiter);
				} else {
					throw LdapErrorMessages.CreateException("InvalidStatement", "Only get, post, merge, and delete are valid actions.");
				}
			}
        }
        /// <summary>
        /// Fills the request for one directory pass and runs the chosen handler, with this object
        /// receiving rows. It then calls itself with rows@next set to a referral URL while
        /// ReferralUrl is set or Referrals holds an unfollowed entry. Each recursion follows one
        /// referral, so call depth grows with the number of referrals found.
        /// </summary>
        protected internal void ProcessRequest(ICommandContext context, PropertyBag request) {
			ICommand handler;
            string action;
			String baseDn = "";
			String server = "";
			// Captured at entry because it tells whether this pass was started for a referral,
			// which later decides whether a handler failure is only logged. ReferralUrl is cleared
			// further down, so it must be read first.
			bool followingReferral = !StringUtilities.og(this.ReferralUrl);
			LdapOptionsMapper.MapConnectionProperties(context, request);
			this.FollowReferrals = StringUtilities.Uo(request.Ew("FollowReferrals"), false);
			action = request.Ew("action");
            LoadColumnFormats(request);
			Delimiter = StringUtilities.UH(request.Ew("delimiter"), ";");
            string logFile = request.Ew("logfile");
            string nextUrl = request.Ew("rows@next");
			if(!StringUtilities.og(nextUrl)) {
                // Without FollowReferrals the pass stops here, and the referral is only logged
                // when a log file is configured and logging is enabled.
                if(!this.FollowReferrals) {
                    if(!StringUtilities.og(logFile) && LogEnabled) {
                        LogWriter.q(logFile).P(1, StringUtilities.NQ("The LDAP server returned the following referral. To follow referrals automatically, set FollowRedirects=TRUE in the connection string. REF: {0}", this.ReferralUrl));
                    }
                    return;
                }
				// The matching referral is marked followed and ReferralUrl cleared, so the checks
				// at the end of this pass do not pick the same URL again.
				Referral referral = new Referral(this.ReferralUrl);
                int index = this.Referrals.IndexOf(referral);
				if(index >= 0) {
					this.Referrals.oJ(index).SetFollowed(true);
					this.ReferralUrl = "";
				}
				int hostStart = 0;
				int hostEnd = 0;
                if(nextUrl.Contains("ldap://")) {
					hostStart = nextUrl.IndexOf("ldap://") + 7;
                } else if(nextUrl.Contains("ldaps://")) {
					hostStart = nextUrl.IndexOf("ldaps://") + 8;
                } else {
                    throw LdapErrorMessages.CreateException("ADO Exception", "The LDAP referral could not be followed.");
                }
				nextUrl = SubstringUtil.V(nextUrl, hostStart);
				int colon = nextUrl.IndexOf(":");
				int slash = nextUrl.IndexOf("/");
				int space = nextUrl.IndexOf(" ");
				// The host ends at the first colon if there is one, else at the first slash, else
				// at the first space, else at the end of the text.
				if(colon >= 0) {
					hostEnd = colon;
                } else if(slash >= 0) {
					hostEnd = nextUrl.IndexOf("/");
                } else if(space >= 0) {
					hostEnd = space;
                } else {
					hostEnd = nextUrl.Length;
                }
				request.ww("server", SubstringUtil.P(nextUrl, 0, hostEnd).Trim());
				// A port is set only when a colon exists; it runs to the slash, else to the space,
				// else to the end.
				if(colon >= 0) {
					if(slash >= 0) {
						request.ww("port", SubstringUtil.P(nextUrl, colon + 1, slash).Trim());
                    } else if(space >= 0) {
						request.ww("port", SubstringUtil.P(nextUrl, colon + 1, space).Trim());
                    } else {
						request.ww("port", SubstringUtil.V(nextUrl, colon + 1).Trim());
                    }
				}
				// The base DN runs from just after the slash to the first space, or to the end.
				if(slash >= 0) {
					if(space >= 0) {
						request.ww("basedn", SubstringUtil.P(nextUrl, slash + 1, space).Trim());
                    } else {
						request.ww("basedn", SubstringUtil.V(nextUrl, slash + 1).Trim());
                    }
				}
			}
            // Each character of the server value is tested with fm, then fj, then against the
            // characters . - : [ and ]. A character rejected by all of these throws, and the
            // message names the whole server value.
            if(!StringUtilities.og(request.Ew("server"))) {
				server = request.Ew("server");
				for(int i = 0; i < server.Length; i++) {
					char ch = server[i];
					if(!StringUtilities.fm(ch)) {
						if(!StringUtilities.fj(ch + "") && ch != '.' && ch != '-' && ch != ':' && ch != '[' && ch != ']') {
							throw LdapErrorMessages.CreateException("ADO Exception", "Server name or IP invalid: {0}. You can also use the Port and BaseDN connection properties to specify the LDAP directory.", server);
						}
					}
				}
            }
            // dn is taken from a DN criterion first, and an ID criterion overrides it below. Ids
            // built by OnResult have the form N|DN, so only the part after the first | is kept:
            // 3|CN=a,DC=b gives CN=a,DC=b.
            if(!StringUtilities.og(ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "DN"))) {
                request.ww("dn", ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "DN"));
            }
            if(!StringUtilities.og(ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "ID"))) {
                string id = ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "ID");
                if(id != null && id.IndexOf("|") != -1) {
                    id = SubstringUtil.V(id, id.IndexOf("|") + 1);
                }
                request.ww("dn", id);
            } else if(StringUtilities.og(ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "DN"))) {
                baseDn = LdapUtils.StripServerFromDn(StringUtilities.UH(request.Ew("baseDN"), ""), request.Ew("Server"));
                request.ww("dn", baseDn);
            }
            if(action.Equals("Get")) {
                PrepareSearchAttributes();
                // When the translator reports an incomplete filter, the search is rooted at the
                // base DN instead of at any ID or DN criterion.
                if(!Translator.IsFilterComplete()) {
                    baseDn = LdapUtils.StripServerFromDn(StringUtilities.UH(request.Ew("baseDN"), ""), request.Ew("Server"));
                    request.ww("dn", baseDn);
                }
                // A filter criterion is written after PrepareSearchAttributes has run, so it is
                // the filter sent with the search.
                String filter = ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "filter");
                if(!StringUtilities.og(filter)) {
                    request.ww("filter", filter);
                }
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = this.QueryParser.GetStatement().GetColumns();
                request.Ev("limitAttributes");
                request.Ev("pushDataFormat");
                request.Ev("pushDataFormatCol");
                request.Ev("encodingCol");
                request.Ev("encodingType");
				// One limitAttributes#, one pushDataFormat# and one pushDataFormatCol# entry are
				// written per selected column, in step. A * column hands over to
				// AddAllColumnAttributes and ends the loop, so columns listed after it add nothing
				// here.
				for(int i = 0; i < columns.Size(); i++) {
					String columnName = columns.Get(i).GetColumnName().Trim();
					if(SubstringUtil.d(columnName, "*")) {
                        AddAllColumnAttributes(request);
						break;
					} else {
                        request.ww("limitAttributes#", columnName);
                        // HASH wins over BYCOLUMN when a name is in both lists, and a name in
                        // neither list is DELIMITED.
                        if(this.ContainsName(HashColumns, columnName)) {
                            request.ww("pushDataFormat#", "HASH");
                            request.ww("pushDataFormatCol#", columnName);
                        } else if(this.ContainsName(ByColumnNames, columnName)) {
                            request.ww("pushDataFormat#", "BYCOLUMN");
                            request.ww("pushDataFormatCol#", columnName);
                        } else {
                            request.ww("pushDataFormat#", "DELIMITED");
                            request.ww("pushDataFormatCol#", columnName);
                        }
                    }
                }
                // Every EncodingTable key is sent as an encodingCol#/encodingType# pair, not only
                // the keys of the selected columns.
                for(JsonIterator it = this.EncodingTable.X(); it.DB();) {
                    string column = (string)it.Di();
                    request.ww("encodingCol#", column);
                    request.ww("encodingType#", (string)this.EncodingTable.O(column));
                }
                handler = new LdapSearchOperation();
            } else if(action.Equals("Post")) {
				// Insert: the builder's column/value operands become ADD modification entries for
				// LdapAddEntry.
				ItemList<LdapQueryBuilder.FilterOperand> operands = Translator.PrepareInsert(request);
                BuildModifications(request, "ADD", operands);
                handler = new LdapAddEntry();
            } else if(action.Equals("Merge")) {
                // An update needs an ID criterion. An update naming rdn alone becomes a rename,
                // with the first operand's text as newrdn. rdn together with other columns throws,
                // and any other update becomes REPLACE modifications.
                if(!StringUtilities.og(ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "ID"))) {
					ItemList<LdapQueryBuilder.FilterOperand> operands = Translator.GetInsertColumns();
					EvdeFen.Sql.SqlCollection<string> updateColumns = QueryParser.GetUpdate().GetColumnNames();
					if(updateColumns != null && StringUtilities.fB(updateColumns.ToArray(typeof(string[])), "rdn", true)) {
						if(updateColumns.Count > 1) {
                            throw LdapErrorMessages.CreateException("ADO Exception", "When modifying the RDN, other attributes cannot be updated.");
						}
						String newRdn = StringUtilities.UH(operands.oJ(0).Text, null);
                        request.ww("newrdn", newRdn);
                        handler = new ModifyRdnCommand();
                    } else {
                        BuildModifications(request, "REPLACE", operands);
                        handler = new ModifyEntryCommand();
                    }
                } else {
                    throw LdapErrorMessages.CreateException("ADO Exception", "You must specify the Id of the item you wish to modify.");
                }
            } else if(action.Equals("Delete")) {
                if(!StringUtilities.og(ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "ID"))) {
                    handler = new DeleteEntryCommand();
                } else {
                    throw LdapErrorMessages.CreateException("ADO Exception", "You must specify the Id of the entry you wish to delete.");
                }
            } else {
                throw LdapErrorMessages.CreateException("ADO Exception", "Only get, post, merge, and delete are valid actions.");
            }
            if(Referrals.pE() == 0) {
                String sslMode = Connection.tn("UseSSL", false) ? "EXPLICIT" : "NONE";
                request.ww("SSLMode", sslMode);
                String port = request.Ew("port");
                bool secure = false;
                if(!StringUtilities.og(port) && port.Equals("636") || sslMode.Equals("EXPLICIT")) {
                    secure = true;
                }
                Referral rootReferral = new Referral("ldap" + (secure ? "s" : "") + "://" + server + "/" + baseDn);
                rootReferral.SetFollowed(true);
                Referrals.Add(rootReferral);
            }
            try {
                context.tw(handler, request, this, context.xr());
            } catch(ConnectorException ex) {
                // Messages starting with Timeout always propagate. During a referral pass any
                // other failure is logged and ReferralUrl cleared, and the remaining referrals are
                // still chased. On the first pass, a Get with SupportEnhancedSQL rethrows LDAP
                // Code: 49 or 52, the listed connection errors and the integrity-check error. Any
                // other error there is logged, and the method returns without chasing referrals.
                // Every other handler rethrows.
                string message = ex.GetMessageText();
                if(message.StartsWith("Timeout")) {
                    throw ex;
                } else if(followingReferral) {
                    this.ReferralUrl = "";
                    if(!StringUtilities.og(logFile) && LogEnabled) {
                        LogWriter.q(logFile).P(1, StringUtilities.NQ("Error following referral: {0}", StringUtilities.eL(ex)));
                    }
                } else {
                    if(SupportsEnhancedSql && handler is LdapSearchOperation) {
                        if(message.StartsWith("LDAP Code: 49") || message.StartsWith("LDAP Code: 52")) {
                            throw ex;
                        } else if(message.Contains("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond") || message.Contains("No connection could be made because the target machine actively refused it") || message.Contains("Connection refused") || message.Contains("A socket operation was attempted to an unreachable network") || message.Contains("No such host is known") || message.Contains("System error:")) {
                            throw ex;
                        } else if(message.Contains("The server requires binds to turn on integrity checking if SSL\\TLS are not already active on the connection")) {
                            throw ex;
                        } else {
                            if(!StringUtilities.og(logFile) && LogEnabled) {
                                LogWriter.q(logFile).P(1, StringUtilities.NQ("Error when executing query: {0}", StringUtilities.eL(ex)));
                            }
                            return;
                        }
                    } else {
                        throw ex;
                    }
                }
            }
            // With a log file and a Verbosity above 3, each referral's URL and followed flag are
            // written as a single status message.
            if(!StringUtilities.og(logFile) && StringUtilities.UN(request.Ew("Verbosity"), 1) > 3) {
                TextBuilder status = new TextBuilder();
                using (ItemEnumerator<Referral> e = Referrals.P()) {
                    while (e.MoveNext()) {
                        Referral item = e.get_Current();
                        status.nh("URL: " + item.GetUrl() + "  -  IsFollowed: " + item.IsFollowed() + "\r\n");
                    }
                }
                LogWriter.q(logFile).P(4, StringUtilities.NQ("Referral status: \r\n{0}", status.ToString()));
            }
            // ReferralUrl here was set by CollectReferrals while rows came in. It is passed as
            // rows@next, so the next pass parses it as a referral.
            if(!StringUtilities.og(this.ReferralUrl)) {
                request.ww("rows@next", this.ReferralUrl);
                ProcessRequest(context, request);
                return;
            }
            // Otherwise the earliest unfollowed referral in the list is chased; when none is left,
            // the recursion unwinds.
            int pending = this.FindUnfollowedReferral();
			if(pending >= 0) {
                this.ReferralUrl = Referrals.oJ(pending).GetUrl();
                request.ww("rows@next", this.ReferralUrl);
                ProcessRequest(context, request);
				return;
			}
			return;
        }
		/// <summary>
		/// Writes the sort order, filter and size limit from the translator into RequestAttributes.
		/// The translator's filter is used only when the statement has no filter criterion.
		/// SizeLimit is set only for a positive LIMIT, and only when the translator skipped no part
		/// of the filter.
		/// </summary>
		public void PrepareSearchAttributes() {
			int limit = QueryParser.GetSelect().GetLimit();
            String filter = ConnectionHelper.z(QueryParser.GetStatement().GetCriteria(), "filter");
			Translator.BuildSelectFilter(SupportsEnhancedSql);
			if(!StringUtilities.og(Translator.GetOrderBy())) {
				RequestAttributes.ww("sortattributes", Translator.GetOrderBy());
			}
			if(StringUtilities.og(filter) && !StringUtilities.og(Translator.GetFilter())) {
				RequestAttributes.ww("filter", Translator.GetFilter());
			}
			if(!Translator.HasSkippedFilter() && limit > 0) {
				RequestAttributes.ww("SizeLimit", limit + "");
			}
        }
		public void OnResult(PropertyBag row) {
			foreach (String text in row.xB()) {
				if(TableColumns.d(text) && TableColumns.H(text).GetDataType() == 6) {
					if(row.Ew(text).Equals("0") || row.Ew(text).Equals(long.MaxValue + "")) {
						row.ww(text, null);
					}
				}
			}
			if(!StringUtilities.og(row.Ew("@affectedrows"))) {
				Context.Qn("@affectedrows", row.Ew("@affectedrows"));
				Context.xE();
				return;
			}
			String text2 = StringUtilities.UH(row.Ew("dn"), "");
			if(StringUtilities.og(text2) && !StringUtilities.og(row.Ew("referral:Exception"))) {
				CollectReferrals(row);
				return;
			}
			String R = "";
			String baseDN = "";
			// The DN is split at its first unescaped comma: CN=Smith\, J,OU=x,DC=y gives rdn
			// CN=Smith, J and baseDN OU=x,DC=y. A DN without any comma becomes the rdn, and baseDN
			// stays empty.
			if(text2.Contains(",")) {
				string[] array = SplitRdn(text2);
				R = array[0];
				baseDN = array[1];
			} else {
				R = text2;
			}
			row.ww("baseDN", baseDN);
			row.ww("rdn", R);
			row.ww("DN", text2);
			// Entries that also carry a referral exception record their referrals and expose the
			// pending referral URL as rows@next on the row.
			if(!StringUtilities.og(row.Ew("referral:Exception"))) {
				CollectReferrals(row);
				row.ww("rows@next", this.ReferralUrl);
			}
			if(!StringUtilities.og(text2)) {
				// Without HASH columns, or when no HASH column has a count above zero, the entry
				// is emitted once with the Id 1|DN.
				if(HashColumns.pE() > 0) {
					var list = new ItemList<int>();
					bool flag = true;
					// list records row.EL for each HASH column, in HashColumns order; these values
					// become the per-column bounds in ExpandHashRows.
					for (int i = 0; i < HashColumns.pE(); i++) {
						list.Add(row.EL(this.HashColumns.oJ(i)));
						if(list.oJ(i) > 0) {
							flag = false;
						}
					}
					if(flag) {
                        row.ww("Id", string.Concat(1, "|", row.Ew("DN")));
						StringUtilities.fk(row, Context.xu(), false);
						Context.xE();
						return;
					}
					// list2 starts every HASH column's position at 0, and the row is copied into a
					// fresh bag from Context.xr for ExpandHashRows to read from.
					var list2 = new ItemList<int>();
					for (int i = 0; i < HashColumns.pE(); i++) {
						list2.Add(0);
					}
					PropertyBag copy = Context.xr();
					StringUtilities.fk(row, copy, false);
                    this.EntryCount = 0;
					ExpandHashRows(copy, HashColumns, list2, list, 0);
				} else {
                    row.ww("Id", string.Concat(1, "|", row.Ew("DN")));
					StringUtilities.fk(row, Context.xu(), false);
					Context.xE();
					return;
				}
			}
        }
        /// <summary>
        /// Emits one row per combination of HASH column positions, recursing once per column.
        /// original holds each column's current position, and max holds the bounds from OnResult.
        /// The i == 0 clause makes a column with bound 0 still yield one pass. With two HASH
        /// columns of bounds 2 and 3, six rows are emitted, the last column varying fastest, with
        /// Ids 1|dn to 6|dn.
        /// </summary>
        void ExpandHashRows(PropertyBag row, ItemList<String> list, ItemList<int> original, ItemList<int> max, Int32 index) {
			if(index >= original.pE()) {
				return;
			}
            int num = index;
			index++;
			for (int i = 0; i < max.oJ(num) || i == 0; i++) {
				original.F(num, i);
				if(index == original.pE()) {
					PropertyBag target = Context.xu();
					StringUtilities.fk(row, target, false);
					for (int j = 0; j < original.pE(); j++) {
						// Each HASH column in the emitted row gets the value that row.wQ returns
						// for that column at its current position.
						target.ww(list.oJ(j), row.wQ(list.oJ(j), original.oJ(j)));
					}
                    this.EntryCount++;
					target.ww("Id", string.Concat(this.EntryCount, "|", row.Ew("dn")));
					Context.xE();
				} else {
					ExpandHashRows(row, list, original, max, index);
				}
			}
        }
        /// <summary>
        /// Returns the index of the first referral not yet followed, or -1 when every referral is
        /// followed or the list is empty.
        /// </summary>
        Int32 FindUnfollowedReferral() {
			for (Int32 i = 0; i < Referrals.pE(); i++) {
				if(!Referrals.oJ(i).IsFollowed()) {
					return i;
				}
			}
			return -1;
        }
        void CollectReferrals(PropertyBag row) {
			Int32 i = row.EL("referral:urls");
			if(i == 0) {
				foreach (string line in StringUtilities.fQ(row.Ew("referral:exception"), true, "\n")) {
					if(line.IndexOf("ldap://") > -1 || line.IndexOf("ldaps://") > -1) {
						this.AddReferral(line);
					}
				}
			} else {
				for (Int32 j = 0; j < i; j++) {
					this.AddReferral(row.wQ("referral:urls", j));
				}
			}
			Int32 num = 0;
			while (num < Referrals.pE()) {
				if(!Referrals.oJ(num).IsFollowed()) {
                    this.ReferralUrl = Referrals.oJ(num).GetUrl();
					return;
				} else {
                    this.ReferralUrl = "";
					num++;
				}
			}
        }
        /// <summary>
        /// Duplicates by URL are ignored, so a referral that was already followed keeps its flag.
        /// </summary>
        void AddReferral(string text) {
			Referral item = new Referral(text);
			if(!Referrals.Contains(item)) {
				Referrals.Add(item);
			}
        }
        /// <summary>
        /// Turns column/value operands into numbered attrModOp#, attrType#, attrEncoding#,
        /// attrValue# and pushDataFormat# entries. BYCOLUMN values are gathered per base name in
        /// pending and written after all the others. For REPLACE, the entry's existing values are
        /// copied into pending first, at positions 0 onward, and then phone_2 goes to position 1,
        /// its suffix minus one. Columns matching ID, RDN or BaseDN are skipped. The current entry
        /// is fetched through LookupEntry at most once.
        /// </summary>
        void BuildModifications(PropertyBag request, String ItemType, ItemList<LdapQueryBuilder.FilterOperand> tuple) {
			PropertyBag pending = Context.xr();
			PropertyBag existing = null;
			for (Int32 i = 0; i < tuple.pE(); i++) {
				String columnName = tuple.oJ(i).Column.GetColumnName();
				String text = tuple.oJ(i).Text;
				String text2 = LdapUtils.StripIndexSuffix(columnName);
				// Values caught by this check are dropped for ADD. For REPLACE they become "" and
				// trigger the entry lookup, which throws if the Id's DN does not exist.
				if(StringUtilities.og(text)) {
					if(ItemType.Equals("ADD")) {
						continue;
					}
                    text = "";
					if(existing == null) {
						existing = LookupEntry(ConnectionHelper.z(this.QueryParser.GetStatement().GetCriteria(), "ID"));
					}
				}
                if(!SubstringUtil.d(text2, "ID") && !SubstringUtil.d(text2, "RDN") && !SubstringUtil.d(text2, "BaseDN")) {
					if(this.ContainsName(ByColumnNames, text2)) {
						if(pending.EL(text2) <= 0 && SubstringUtil.d(ItemType, "REPLACE")) {
							if(existing == null) {
								existing = this.LookupEntry(ConnectionHelper.z(this.QueryParser.GetStatement().GetCriteria(), "ID"));
							}
							for (Int32 j = 0; j < existing.EL(text2); j++) {
								pending.oy(text2, existing.wQ(text2, j), j);
							}
						}
						pending.oy(text2, text, LdapUtils.ParseIndexSuffix(columnName) - 1);
					} else {
						// Non-BYCOLUMN values are split on Delimiter, and every piece gets its own
						// set of entries, with the attribute name on the first piece only and ""
						// on the rest.
						String[] array = StringUtilities.NN(text, this.Delimiter);
						bool flag = true;
						foreach (string value in array) {
							// For REPLACE, a value that og flags becomes a DELETE when the fetched
							// entry holds that column, and is skipped otherwise; any other value
							// becomes a REPLACE. ADD keeps ADD.
							if(SubstringUtil.d(ItemType, "REPLACE")) {
								if(StringUtilities.og(text)) {
									if(existing == null || StringUtilities.og(existing.Ew(columnName))) {
										continue;
									}
									request.ww("attrModOp#", "DELETE");
								} else {
									request.ww("attrModOp#", "REPLACE");
								}
							} else {
								request.ww("attrModOp#", ItemType);
							}
                            if(flag) {
								request.ww("attrType#", columnName);
								flag = false;
							} else {
								request.ww("attrType#", "");
							}
							request.ww("attrEncoding#", (string)this.EncodingTable.O(columnName.ToLower()));
                            request.ww("attrValue#", value);
							if(this.ContainsName(HashColumns, columnName)) {
								request.ww("pushDataFormat#", "HASH");
							} else if(this.ContainsName(ByColumnNames, columnName)) {
								request.ww("pushDataFormat#", "BYCOLUMN");
							} else {
								request.ww("pushDataFormat#", "DELIMITED");
							}
						}
					}
				}
			}
			// BYCOLUMN values go out per base name in position order, with the name on the first
			// value only and the call's mode (ADD or REPLACE) as the operation.
			foreach (string text3 in pending.xB()) {
				for (Int32 j = 0; j < pending.EL(text3); j++) {
					if(j == 0) { 
						request.ww("attrType#", text3);
					} else {
						request.ww("attrType#", "");
					}
					request.ww("attrEncoding#", (string)this.EncodingTable.O(text3.ToLower()));
					request.ww("attrValue#", pending.wQ(text3, j));
					request.ww("attrModOp#", ItemType);
					if(this.ContainsName(HashColumns, text3)) {
						request.ww("pushDataFormat#", "HASH");
					} else if(this.ContainsName(ByColumnNames, text3)) {
						request.ww("pushDataFormat#", "BYCOLUMN");
					} else {
						request.ww("pushDataFormat#", "DELIMITED");
					}
				}
			}
			// When request.EL reports no attrType entries, EmptyUpdateBehavior records whether an
			// entry with a dn was fetched, giving ONEROWSAFFECTED, or not, giving NOROWSAFFECTED.
			if(request.EL("attrType") == 0) {
				if(existing == null || StringUtilities.og(existing.Ew("dn"))) {
					request.ww("EmptyUpdateBehavior", "NOROWSAFFECTED");
				} else {
					request.ww("EmptyUpdateBehavior", "ONEROWSAFFECTED");
				}
			}
        }
        /// <summary>
        /// Fetches the entry named by an Id with a BASEOBJECT search, dropping anything up to the
        /// first | as ProcessRequest does. Returns the first result, and throws when the search
        /// returns none.
        /// </summary>
        PropertyBag LookupEntry(String text) {
            if (text != null && text.IndexOf("|") != -1) {
                text= SubstringUtil.V(text, text.IndexOf("|") + 1);
            }
			PropertyBag search = Context.xr();
			LdapOptionsMapper.MapConnectionProperties(Context, search);
			search.ww("dn", text);
			search.ww("scope", "BASEOBJECT");
			PropertyBag[] array = Context.QZ(new LdapSearchOperation(), search);
			if(array.Length >= 1) {
				return array[0];
			}
			throw LdapErrorMessages.CreateException("LDAP ADO Exception", "The distinguished name {0} does not exist on the LDAP server.", search.Ew("dn"));
        }
        /// <summary>
        /// Builds limitAttributes# for a * select from the table metadata, leaving pseudo columns
        /// out. A column that starts, ignoring case, with a ByColumnNames prefix plus an underscore
        /// is reduced to that prefix, so phone_1 and phone_2 collapse to phone. The collected names
        /// feed limitAttributes#, and format entries are written per column.
        /// </summary>
        void AddAllColumnAttributes(PropertyBag request) {
            PropertyBag tableRequest = Context.xr();
            tableRequest.ww("query:table", QueryParser.GetStatement().GetTableName());
            tableRequest.ww("connectionobject", request.Ew("connectionobject"));
            var columnInfos = this.GetColumnInfo();
            var sqlColumns = QueryParser.GetStatement().GetColumns();
            var list = new ItemList<String>();
            foreach (EvdeFen.Sql.SqlColumn sqlcolumn in sqlColumns) {
                String text = sqlcolumn.GetColumnName().Trim();
                foreach (EvdeFen.Sql.ColumnInfo columnInfo in columnInfos) {
                    var columnName = columnInfo.GetColumnName();
                    if(!StringUtilities.Uo(columnInfo.GetExtraInfo("IsPseudoColumn"), false)) {
                        if(SubstringUtil.d(text, "*") || SubstringUtil.d(text, columnName)) {
                            list.Add(columnName);
                        }
                    }
                }
            }
            var names = new KeyValueMap<string, string>();
            using (ItemEnumerator<String> columns = list.P()) {
                while (columns.MoveNext()) {
                    String text2 = columns.get_Current();
                    bool flag = false;
                    using (ItemEnumerator<String> prefixes = ByColumnNames.P()) {
                        while (prefixes.MoveNext()) {
                            String text3 = prefixes.get_Current();
                            if(text2.ToLower().StartsWith(text3.ToLower() + "_")) {
                                names.A(text3, text3);
                                request.ww("pushDataFormat#", "BYCOLUMN");
                                request.ww("pushDataFormatCol#", text3);
                                flag = true;
                                break;
                            }
                        }
                    }
                    if(!flag) {
                        names.A(text2, text2);
                    }
                    if(ContainsName(HashColumns, text2)) {
                        request.ww("pushDataFormat#", "HASH");
                        request.ww("pushDataFormatCol#", text2);
                    } else if(!flag) {
                        request.ww("pushDataFormat#", "DELIMITED");
                        request.ww("pushDataFormatCol#", text2);
                    }
                }
            }
            for (var it = names.O(); it.DB();) {
                request.ww("limitAttributes#", names.I((String)it.Di()));
            }
        }
        /// <summary>
        /// Fetches column metadata for the statement's table by catalog, schema and name;
        /// InitializeTranslator, LoadColumnFormats and AddAllColumnAttributes each fetch it anew.
        /// </summary>
        protected internal EvdeFen.Sql.ColumnInfo[] GetColumnInfo() {
            EvdeFen.Sql.SqlTable table = this.QueryParser.GetStatement().GetTable();
            return ConnectionHelper.g((EvdeFen.Sql.IDataConnection)this.Connection, table.GetCatalog(), table.GetSchema(), table.GetName());
        }
        /// <summary>
        /// Sorts every metadata column by its other:dataFormat extra info: splitDataByRow goes into
        /// HashColumns (added once), splitDataByCol into ByColumnNames, and anything else into
        /// DelimitedColumns. Each column's other:encoding is registered under the same name, so one
        /// unsupported encoding on any column aborts the request.
        /// </summary>
        void LoadColumnFormats(PropertyBag request) {
            PropertyBag tableRequest = Context.xr();
            tableRequest.ww("query:table", QueryParser.GetStatement().GetTableName());
            tableRequest.ww("connectionobject", StringUtilities.UH(request.Ew("connectionobject"), ""));
            foreach (EvdeFen.Sql.ColumnInfo columnInfo in GetColumnInfo()) {
                String text = StringUtilities.UH(columnInfo.GetExtraInfo("other:dataFormat"), "delimitedData");
                String text2 = columnInfo.GetColumnName();
                String encodingFormat = StringUtilities.UH(columnInfo.GetExtraInfo("other:encoding"), "UTF8");
                if(SubstringUtil.d(text, "splitDataByRow")) {
                    if(!ContainsName(HashColumns, text2)) {
                        HashColumns.Add(text2);
                    }
                    RegisterEncoding(encodingFormat, text2);
                } else if(SubstringUtil.d(text, "splitDataByCol")) {
                    // The name is cut at its last underscore, so phone_1 yields phone, and the
                    // encoding is keyed by that base name.
                    ByColumnNames.Add(SubstringUtil.P(text2, 0, text2.LastIndexOf("_")));
                    RegisterEncoding(encodingFormat, SubstringUtil.P(text2, 0, text2.LastIndexOf("_")));
                } else {
                    DelimitedColumns.Add(text2);
                    RegisterEncoding(encodingFormat, text2);
                }
            }
        }
        /// <summary>
        /// Only values matched by SubstringUtil.d against utf8 or base64 are accepted. The stored
        /// value is the uppercase UTF8 or BASE64 that the encoding entries carry.
        /// </summary>
        private void RegisterEncoding(String encodingFormat, String colName) {
            if(SubstringUtil.d(encodingFormat, "utf8")) {
                this.EncodingTable.P(colName.ToLower(), "UTF8");
            } else if(SubstringUtil.d(encodingFormat, "base64")) {
                this.EncodingTable.P(colName.ToLower(), "BASE64");
            } else {
                throw LdapErrorMessages.CreateException("Invalid Encoding", "Invalid encoding ' {0} ' specified for column ' {1} '.", encodingFormat, colName);
            }
        }
        /// <summary>
        /// Linear scan that uses SubstringUtil.d for the comparison, so the matching rule is that
        /// helper's.
        /// </summary>
        bool ContainsName(ItemList<string> list, string itemCommonName) {
            for (Int32 i = 0; i < list.pE(); i++) {
                if(SubstringUtil.d(list.oJ(i), itemCommonName)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the unescaped first RDN and the raw rest of the DN after the first unescaped
        /// comma. A backslash is dropped and the next character is kept literally. Without a comma
        /// the rest is empty.
        /// </summary>
        String[] SplitRdn(String text) {
            var array = text.ToCharArray();
            var builder = new TextBuilder();
            Int32 i = 0;
			for (; i < array.Length; i++) {
				char cha = array[i];
				if(cha == ',') {
					break;
				}
				if(cha == '\\') {
					// A trailing backslash with nothing after it adds nothing.
					i++;
					if(i < array.Length) {
						builder.nh(array[i]);
					}
				} else {
					builder.nh(cha);
				}
			}
			// When no comma was found, i equals the length, and Math.Min keeps the start of the
			// rest at the end of the text.
			return new String[] {
				builder.ToString(),
				SubstringUtil.V(text, Math.Min(i + 1, array.Length))
			};
        }
    }
    /// <summary>
    /// Equality is by URL text only, so the followed flag does not affect lookups in the Referrals
    /// list.
    /// </summary>
    internal class Referral {
		private bool followed;
		private String url = "";
		public Referral(String text) {
			url = text;
        }
		public bool IsFollowed() {
			return followed;
		}
		public void SetFollowed(bool b) {
			followed = b;
		}
		public String GetUrl() {
			return url;
		}
		public override Int32 GetHashCode() {
			return base.GetHashCode();
		}
		public override bool Equals(Object obj) {
			if(obj == null) {
				return false;
			}
			if(obj == this) {
				return true;
			}
			if(!(obj is Referral)) {
				return false;
			}
			if(((Referral)obj).GetUrl().Equals(GetUrl())) {
				return true;
			}
			return false;
        }
    }
    internal class LdapUtils {
        public static string StripServerFromDn(string text, String server) {
            string text2 = text;
            string text3 = "LDAP://";
            if (text.StartsWith(text3)) {
                text2 = SubstringUtil.P(text, text3.Length, text.Length);
                if (text2.StartsWith(server)) {
                    text2 = SubstringUtil.P(text, text3.Length + server.Length + 1, text.Length);
                } else {
                    throw LdapErrorMessages.CreateException("LDAP Utilities", "The server specified in the DN does not match the server specified in the connection string.");
                }
            }
            return text2;
        }
        /// <summary>
        /// Returns the number after the last underscore when fj accepts that suffix, and -1
        /// otherwise. BuildModifications subtracts one to get a zero-based position, so phone_1
        /// maps to position 0.
        /// </summary>
        public static Int32 ParseIndexSuffix(string text) {
            if (text.IndexOf("_") >= 0) {
                string text2 = SubstringUtil.V(text, text.LastIndexOf("_") + 1);
                if (StringUtilities.fj(text2)) {
                    return StringUtilities.UN(text2, -1);
                }
            }
            return -1;
        }
        /// <summary>
        /// Drops the last underscore and what follows it only when fj accepts that suffix; names
        /// with a suffix that fj rejects are kept whole.
        /// </summary>
        public static string StripIndexSuffix(string text) {
            if (text.IndexOf("_") >= 0 && StringUtilities.fj(SubstringUtil.V(text, text.LastIndexOf("_") + 1))) {
                return SubstringUtil.P(text, 0, text.LastIndexOf("_"));
            }
            return text;
        }
    }
    /// <summary>
    /// Runs a named directory operation. Operation picks the command, and connection flags can
    /// refuse the password and move commands. AdminUser and user are copied to admindn and dn, and
    /// each result row goes through ApplyResult before being passed on.
    /// </summary>
    internal class LdapStoredProcedure : ICommand, ChangeTracker {
		protected internal ICommandContext Context;
		protected internal String Operation;
		protected internal ICommand Handler;
		public String GetPrefix() {
			return "";
		}
		public void Execute(ICommandContext context) {
			Operation = "";
			Context = context;
			CapabilityConnection connection = (CapabilityConnection)context.Ea("connection");
			PropertyBag request = context.xr();
			request.Ef(context.xf());
			// Each Operation name is matched with SubstringUtil.d in this order, and an unmatched
			// name throws.
			Operation = context.rK("Operation");
			if(SubstringUtil.d(Operation, "ldapAuthenticate")) {
				Handler = new AuthenticateCommand();
            } else if (SubstringUtil.d(Operation, "ldapChangePassword")) {
                Handler = new ChangePasswordCommand();
            } else if (SubstringUtil.d(Operation, "ldapSearchEntries")) {
                Handler = new LdapSearchOperation();
            } else if (SubstringUtil.d(Operation, "ldapResetPassword")) {
                Handler = new ResetPasswordOperation();
            } else if (SubstringUtil.d(Operation, "ldapMove")) {
                Handler = new MoveEntryCommand();
            } else if (SubstringUtil.d(Operation, "ldapAddMembersToGroup")) {
                Handler = new LdapAddMembersToGroup();
            } else {
				throw LdapErrorMessages.CreateException("LDAP ADO StoredProcedures", "The operation {0} has not been mapped.", Operation);
            }
            connection.Oq(ConnectionFlags.b);
			bool flag = connection.Oq(ConnectionFlags.E);
			bool flag2 = connection.Oq(ConnectionFlags.w);
			string denied = string.Empty;
			// ChangePassword and ResetPassword are refused when flag E is off; Move is refused
			// unless both E and w are on.
			if(Handler is ChangePasswordCommand && !flag) {
				denied = "ChangePassword";
            } else if (Handler is ResetPasswordOperation && !flag) {
                denied = "ResetPassword";
            } else if (Handler is MoveEntryCommand) {
                if (!flag || !flag2) {
                    denied = "MoveToDN";
                }
            }
            if (!StringUtilities.og(denied)) {
                throw ErrorMessages.g(denied, "The provider does not allow the \"{0}\" operation.", denied);
            }
            LdapOptionsMapper.MapConnectionProperties(context, request);
            if(!StringUtilities.og(request.Ew("AdminUser"))) {
                request.ww("admindn", request.Ew("adminuser"));
            }
            if(!StringUtilities.og(request.Ew("user"))) {
                request.ww("dn", request.Ew("user"));
            }
            ApplyRequestSettings(request);
            context.oB(Handler, request, this);
        }
		public void OnResult(PropertyBag result) {
            ApplyResult(result);
            Context.xE();
        }
		/// <summary>
		/// Empty hooks: a subclass can adjust the request just before the command runs, or adjust
		/// each result row before it is passed on.
		/// </summary>
		protected internal virtual void ApplyRequestSettings(PropertyBag request) {
        }
		protected internal virtual void ApplyResult(PropertyBag result) {
        }
	}
	/// <summary>
	/// Reads numbered attribute entries from attrType#1 upward until rK returns null for attrType,
	/// feeds them to the connection, then submits under dn and reports the outcome.
	/// </summary>
	internal class LdapAddEntry : LdapCommandBase, ICommand {
        public string GetPrefix() {
            return "";
        }
        public void Execute(ICommandContext context) {
            czh = context;
            connection = new ConnectionStringBuilder(this);
            operationName = "add";
            Connect(operationName);
            Bind();
            string delimiter = StringUtilities.UH(context.rK("delimiter"), ";");
            Int32 num = 0;
			while (true) {
				string attrType = context.rK("attrType#" + (num + 1));
				string encoding = context.rK("attrEncoding#" + (num + 1));
				string format = context.rK("pushDataFormat#" + (num + 1));
				string value = context.rK("attrValue#" + (num + 1));
				if(attrType == null) {
					break;
				}
                if (format.Equals("DELIMITED")) {
                    // Only the first character of the delimiter setting splits DELIMITED values.
                    // Each piece is trimmed; the first carries the attribute name and the rest an
                    // empty name.
                    string[] array = StringUtilities.cJ(value, false, delimiter[0], true, false);
					for (int i = 0; i < array.Length; i++) {
						if(i == 0) {
							// BASE64 values go through BH and use the d, N, k sequence keyed by
							// num instead of the plain O call.
							if(encoding != null && encoding.Equals("BASE64")) {
								connection.d(attrType);
								connection.N(num, StringUtilities.BH(array[i].Trim()));
								connection.k(num, 0);
                            } else {
                                connection.O(attrType, array[i].Trim());
                            }
                        } else {
                            connection.O("", array[i].Trim());
                        }
					}
                } else {
                    if (value != null) {
                        if (encoding != null && encoding.Equals("BASE64")) {
                            connection.d(attrType);
                            connection.N(num, StringUtilities.BH(value.Trim()));
                            connection.k(num, 0);
                        } else {
                            connection.O(attrType, value.Trim());
                        }
                    }
                }
				num++;
            }
            connection.T(context.rK("dn"));
            connection.z();
            // Result values and the success message are reported only when succeeded is true, and
            // Unbind is called between them either way.
            CheckResult();
            if(this.succeeded) {
                context.Qn("@affectedrows", 1 + "");
                context.xE();
                context.Qn("dn", context.rK("dn"));
                context.Qn("resultcode", connection.q() + "");
                context.Qn("result", connection.R());
                context.Qn("success", this.succeeded.ToString());
            }
            Unbind();
            if(succeeded) {
                context.QD("Entry added successfully.", null);
            }
        }
    }
	/// <summary>
	/// Adds users to a group by writing the Member attribute through the provider's own SQL layer.
	/// GroupId and UserDNs must both be given. The users are resolved with LdapUserSearchHelper.H,
	/// and their DN values are joined with ; into one quoted literal. Helper failures are wrapped
	/// in LdapWrappedException.
	/// </summary>
	internal class LdapAddMembersToGroup : LdapCommandBase, ICommand {
        public string GetPrefix() {
            return "";
        }
        public void Execute(ICommandContext context) {
            czh = context;
            CapabilityConnection provider = (CapabilityConnection)context.Ea("connection");
            if(StringUtilities.og(context.rK("GroupId"))) {
                throw LdapErrorMessages.CreateException("AddMembersToGroup Exception", "Property ' {0} ' must be specified in the input.", "GroupId");
            }
            if(StringUtilities.og(context.rK("UserDNs"))) {
                throw LdapErrorMessages.CreateException("AddMembersToGroup Exception", "Property ' {0} ' must be specified in the input.", "UserDNs");
            }
            PropertyBag[] array;
            try {
                array = LdapUserSearchHelper.H(provider.LB(), context.rK("UserDNs"), null, null, true, true);
            } catch(Exception ex) {
                throw new LdapWrappedException(ex);
            }
            String text = "";
            foreach (PropertyBag entry in array) {
                text = text + entry.Ew("DN") + ";";
            }
            if(StringUtilities.ff(text, ";", true)) {
                text = StringUtilities.NM(text, ';');
            }
            EvdeFen.Sql.QueryParameterCollection queryParameterCollection = new EvdeFen.Sql.QueryParameterCollection();
            // Single quotes are doubled before the values go into the literal, so CN=O'B becomes
            // CN=O''B; the parameter collection passed to Mf is empty.
            String text2 = "UPDATE Group Set Member = '" + EscapeLiteral(text) + "' Where Id = '" + EscapeLiteral(context.rK("Groupid")) + "'";
            try {
                provider.LL().pw(provider, 1, text2).Mf(queryParameterCollection);
            } catch(Exception ex2) {
                throw new LdapWrappedException(ex2);
            }
            context.Qn("Success", "True");
            context.xE();
        }
        /// <summary>
        /// Doubles each single quote; a null value stays null.
        /// </summary>
        private static string EscapeLiteral(string value) {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
