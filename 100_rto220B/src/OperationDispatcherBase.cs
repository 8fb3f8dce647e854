using System;
using EvdeFen.Sql;

namespace rto220B
{
     internal class OperationDispatcherBase
    {
         protected internal NamedValueItem u;
         protected internal CriteriaParameterBuilder w;
         protected internal SqlParser m;

         /// <summary>
         /// Builds the request settings from the context. Merging the context values into S comes
         /// first so that the defaults, flags and paging values set below override them.
         /// </summary>
         protected internal void f(OperationContext context, bool requireOperation) 
        {
            t = context;
            w = new CriteriaParameterBuilder();
            cpb = (TwitterDataConnection)context.WJ("connection");
            m = (SqlParser)context.WJ("query");
            S = context.Wc();
            TextHelpers.Cx(context.WW(), S, false);
            TextHelpers.O(S, dZK.W, dZK.S, dZK.e, dZK.P, "EQUALS");
            ConnectionProperties.R(context, S);
            w.e(TextHelpers.vx(S.WA("SupportEnhancedSQL"), true));
            // Only "true", "t" or "1", in any case, turn the flag on. Any other non-empty value
            // leaves the setting as it was.
            if (!TextHelpers.lk(b("includedeleted"))) {
                string includedeleted = b("includedeleted").ToLower();
                if (includedeleted.Equals("true") || includedeleted.Equals("t") || includedeleted.Equals("1"))
                    S.Jo("includedeleted", "true");
            }
            if (!TextHelpers.lk(b("include_entities"))) {
                String includeEntities = b("include_entities").ToLower();
                if (includeEntities.Equals("true") || includeEntities.Equals("t") || includeEntities.Equals("1"))
                    S.Jo("include_entities", "true");
            }
            // Unlike the two flags above, this is read from the context only, not from the query.
            // It is stored as a lowercased string.
            if (!TextHelpers.lk(context.WD("include_retweets")))
            {
                S.Jo("include_retweets", TextHelpers.lQ(TextHelpers.vx(context.WD("include_retweets"), true)).ToLower());
            }
            
            cpc = context.WD("operationname");
            // A paging token given in the query is copied first. A token carried in rows@next
            // overrides it further down.
            if (!true.Equals(TextHelpers.lk(b("nextpagetoken"))))
            {
                S.Jo("nextpagetoken", b("nextpagetoken"));
            }
            // rows@next has the form "token|count". For example, "123|5" sets nextpagetoken "123",
            // resultsreturned "5" and max_id "123". Values without a "|" fall through to the else
            // branch.
            if (!(TextHelpers.lk(t.WD("rows@next")) || !TextHelpers.Z(t.WD("rows@next"), "|", false)))
            {
                S.Jo("nextpagetoken", TextHelpers.TY(t.WD("rows@next"), "|")[0]);
                S.Jo("resultsreturned", TextHelpers.TY(t.WD("rows@next"), "|")[1]);
                S.Jo("paramnames#", "max_id");
                S.Jo("paramvalues#", TextHelpers.TY(t.WD("rows@next"), "|")[0]);
            }
            else
            {
                // With no earlier page, the running result count starts from zero.
                S.Jo("resultsreturned", "0");
            }
            // This check runs after all settings are filled in, so the exception is thrown only
            // when the caller asks for an operation and none was given.
            if ((requireOperation && TextHelpers.lk(cpc)))
            {
                throw ErrorMessages.b("Core", "The OperationName must be specified.");
            }
        }

         /// <summary>
         /// Maps an operation name to a new handler by exact, case-sensitive match. An empty or
         /// unknown name returns null. "twitterTweet" and "twitterStatusUpdate" both map to StatusUpdateOperation.
         /// </summary>
         public virtual ITwitterOperation f(string operationName)
        {
            ITwitterOperation result = null;
            if (TextHelpers.lk(operationName))
            {
                return result;
            }
            if (operationName.Equals("twitterAuth"))
            {
                return (new AuthOperation());
            }
            else if (operationName.Equals("twitterAccountSettings"))
            {
                return (new AccountSettingsOperation());
            }
            else if (operationName.Equals("twitterDirectMessageDestroy"))
            {
                return (new DirectMessageDestroyOperation());
            }
            else if (operationName.Equals("twitterDirectMessageGet"))
            {
                return (new DirectMessageGetOperation());
            }
            else if (operationName.Equals("twitterDirectMessageList"))
            {
                return (new DirectMessageListOperation());
            }
            else if (operationName.Equals("twitterDirectMessageSend"))
            {
                return (new DirectMessageSendOperation());
            }
            else if (operationName.Equals("twitterFavoritesCreate"))
            {
                return (new FavoritesCreateOperation());
            }
            else if (operationName.Equals("twitterFavoritesDestroy"))
            {
                return (new FavoritesDestroyOperation());
            }
            else if (operationName.Equals("twitterFavoritesGet"))
            {
                return (new FavoritesGetOperation());
            }
            else if (operationName.Equals("twitterGeoSearch"))
            {
                return (new GeoSearchOperation());
            }
            else if (operationName.Equals("twitterGeoReverseGeocode"))
            {
                return (new GeoReverseGeocodeOperation());
            }
            else if (operationName.Equals("twitterGetUserAuthorizationURL"))
            {
                return (new GetUserAuthorizationUrlOperation());
            }
            else if (operationName.Equals("twitterListAll"))
            {
                return (new ListAllOperation());
            }
            else if (operationName.Equals("twitterListMembers"))
            {
                return (new ListMembersOperation());
            }
            else if (operationName.Equals("twitterListMemberships"))
            {
                return (new ListMembershipsOperation());
            }
            else if (operationName.Equals("twitterListShow"))
            {
                return (new ListShowOperation());
            }
            else if (operationName.Equals("twitterListStatuses"))
            {
                return (new ListStatusesOperation());
            }
            else if (operationName.Equals("twitterListSubscribers"))
            {
                return (new ListSubscribersOperation());
            }
            else if (operationName.Equals("twitterRateLimitStatus"))
            {
                return (new RateLimitStatusOperation());
            }
            else if (operationName.Equals("twitterSearch"))
            {
                return (new SearchOperation());
            }
            else if (operationName.Equals("twitterStatusDelete"))
            {
                return (new StatusDeleteOperation());
            }
            else if (operationName.Equals("twitterStatusHomeTimeline"))
            {
                return (new StatusHomeTimelineOperation());
            }
            else if (operationName.Equals("twitterStatusMentions"))
            {
                return (new StatusMentionsOperation());
            }
            else if (operationName.Equals("twitterStatusRetweet"))
            {
                return (new StatusRetweetOperation());
            }
            else if (operationName.Equals("twitterStatusRetweetsId"))
            {
                return (new StatusRetweetsIdOperation());
            }
            else if (operationName.Equals("twitterStatusRetweetsOfMe"))
            {
                return (new StatusRetweetsOfMeOperation());
            }
            else if (operationName.Equals("twitterStatusShow"))
            {
                return (new StatusShowOperation());
            }
            else if (operationName.Equals("twitterStatusUpdate"))
            {
                return (new StatusUpdateOperation());
            }
            else if (operationName.Equals("twitterStatusUserTimeline"))
            {
                return (new StatusUserTimelineOperation());
            }
            else if (operationName.Equals("twitterTrends"))
            {
                return (new TrendsOperation());
            }
            else if (operationName.Equals("twitterTweet"))
            {
                return (new StatusUpdateOperation());
            }
            else if (operationName.Equals("twitterUserFollow"))
            {
                return (new UserFollowOperation());
            }
            else if (operationName.Equals("twitterUserFollowers"))
            {
                return (new UserFollowersOperation());
            }
            else if (operationName.Equals("twitterUserFollowing"))
            {
                return (new UserFollowingOperation());
            }
            else if (operationName.Equals("twitterUserLookup"))
            {
                return (new UserLookupOperation());
            }
            else if (operationName.Equals("twitterUserSearch"))
            {
                return (new UserSearchOperation());
            }
            else if (operationName.Equals("twitterUserShow"))
            {
                return (new UserShowOperation());
            }
            else if (operationName.Equals("twitterUserUnfollow"))
            {
                return (new UserUnfollowOperation());
            }
            return result;
        }

        public void L()
        {
            b((new OrderedNameMap()), (new dcU<string>()));
        }

         /// <summary>
         /// For INSERT the value comes from the column list. For other statements it comes from the
         /// criteria. Stored procedures skip both. An empty result falls back to the context value
         /// of the same name.
         /// </summary>
         protected internal string b(string name)
        {
            string result = null;
            if (m != null)
            {
                if (m.GetStatementType() == StatementType.INSERT)
                {
                    result = StatementHelpers.uF(m.GetStatement().GetColumns(), name);
                }
                else if (!(m.IsStoredProcedure()))
                {
                    result = StatementHelpers.uI(m.GetStatement().GetCriteria(), name);
                }
            }
            if (TextHelpers.lk(result))
            {
                result = t.WD(name);
            }
            return result;
        }
         /// <summary>
         /// Writes each collected row as an output record, together with the paging state. num
         /// resumes from the count stored in rows@next, so record numbers continue across pages,
         /// and otherwise it starts at 0.
         /// </summary>
         public void b(OrderedNameMap columns, dcU<string> inputs)
        {
            int num = 0;
            bool flag = true;
            if (!(TextHelpers.lk(t.WD("rows@next")) || !TextHelpers.Z(t.WD("rows@next"), "|", false) ) )
            {
                num = int.Parse(TextHelpers.TY(t.WD("rows@next"), "|")[1]);
            }
            for (int index = 0; index < V.a(); index++)
            {
                NamedValueItem row = (NamedValueItem)V.S(index);
                // The values of u are copied onto every output row, before that row's own fields
                // are written.
                string[] strArray = this.u.Wp();
                for (int i = 0; i < strArray.Length; i++)
                {
                    t.lA(strArray[i], this.u.WA(strArray[i]));
                }
                strArray = row.Wp();
                string str = "";
                // The two modes read the next-page token from different fields: "next" in premium
                // mode, "nextpage" otherwise.
                if (TextHelpers.vx(cpb.GetConnectionProperty("IsPremiumTwitter"), false))
                {
                    str = row.WA("next");
                }
                else
                {
                    str = row.JF("nextpage", 0);
                }
                if (!(TextHelpers.lk(str)))
                {
                    if (flag)
                    {
                        // The token is stored with the record count after this row. For example,
                        // token "abc" with num 5 gives "abc|6", which f later splits again.
                        t.lA("rows@next", (str + "|" + (num + 1)));
                    }
                }
                // The request inputs are echoed onto each row using the same query-then-context
                // lookup.
                for (int i = 0; i < inputs.P(); i++)
                {
                    t.lA(inputs.m(i), b(inputs.m(i)));
                }
                for (int j = 0; j < strArray.Length; j++)
                {
                    string name = strArray[j];
                    if (columns.ContainsKey(name))
                    {
                        EvdeFen.Sql.ColumnInfo column = (EvdeFen.Sql.ColumnInfo)columns.j(name);
                        string value = row.JF(name, 0);
                        // Values of data type 5 longer than 10 characters keep only their first
                        // 10. A 19-character value, for example, is cut to 10. Shorter values and
                        // nulls pass through unchanged.
                        if (column.GetDataType() == 5 && value != null && value.Length > 10)
                        {
                            t.Nl(column.GetColumnName(), dqa.y(value, 0, 10), 0);
                        }
                        else
                        {
                            t.Nl(column.GetColumnName(), value, 0);
                        }
                    }
                    else if (columns.u() == 0)
                    {
                        t.Nl(name, row.JF(name, 0), 0);
                    }
                }
                // Written on every row, even when empty, so the last row carries the most recent
                // token.
                t.lA("nextpagetoken", str);
                // num tracks the running total that goes into the next rows@next value.
                num++;
                t.Wx();
            }
        }
         protected internal dcm V = new dcm();
         protected internal OperationContext t = null;
         protected internal NamedValueItem S = null;
         protected internal TwitterDataConnection cpb = null;
         protected internal string cpc = "";
         protected internal static string[] l = new string[] { "OpeningBalance", "OpeningDate", "ActiveStatus", "StartModifiedDate", "EndModifiedDate", "StartTxnDate", "EndTxnDate" };
     }
}
