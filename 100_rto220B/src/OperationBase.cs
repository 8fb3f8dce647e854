using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;
using EvdeFen.Sql;

namespace rto220B {
	class OperationBase {
      
		protected internal string F;
        /// <summary>
        /// Reads the value at path a. A double-quoted value has its quotes stripped, unquoted text
        /// is returned as is, and a missing path or a read error gives the literal string "null".
        /// </summary>
        protected internal string O(string a, JsonPathReader d)
        {
            string result = "null";

            if (!d.U(a))
            {
                try
                {
                    d.c(a);
                    string text = d.C();

                    if (text.StartsWith("\"") && text.EndsWith("\""))
                    {
                        result = dqa.y(text, 1, text.Length - 1);
                    }
                    else
                    {
                        return text;
                    }
                }
                catch (Exception)
                {
                    result = "null";
                }
            }
            
            return result;
        }

		/// <summary>
		/// Loads the connection state and checks the credentials. User auth needs both a token and
		/// a secret key. App-only auth must have no token.
		/// </summary>
		protected internal void n() {
			
            // The Ads API version defaults to "9" when it is unset.
            F = TextHelpers.vD(l.WD("AdsAPIVersion"), "9");
         	
         	cpi = (EvdeFen.Sql.SqlParser)l.WJ("query");
                    
         	if(cpi != null && !cpi.IsStoredProcedure()) {
            	L = StatementHelpers.K(l, cpi.GetStatement().GetTableName());                    
         	}

         	string sToken = l.WD("token");
         	string sSecretKey = l.WD("secret_key");

         	bool appOnlyAuth = false;
         	if(!TextHelpers.lk(l.WD("use_app_only_authentication"))) {
            	appOnlyAuth = TextHelpers.vx(l.WD("use_app_only_authentication"), false);
         	}

         	u = new TwitterRequestClient(l);

         	if((TextHelpers.lk(sToken) || TextHelpers.lk(sSecretKey)) && !appOnlyAuth || (!TextHelpers.lk(sToken) && appOnlyAuth)) {
            	throw ErrorMessages.b("Core", "Oauth access token/secret must be specified.");
         	}
          	u = new TwitterRequestClient(l);
      	}
        
      	/// <summary>
      	/// Resolves input a with this precedence. For INSERT: the inserted column value, then the
      	/// connection property. For a stored procedure: the property only. Otherwise: a criteria
      	/// value, then the setting (a property, or the value of an OR or IN read in turn), then the column's "info:default".
      	/// </summary>
      	protected internal string b(string a) {
           
            if (cpi != null) {
                if (cpi.GetStatementType() == StatementType.INSERT) {
                    string sCol = StatementHelpers.uF(cpi.GetStatement().GetColumns(), a);

                    if (TextHelpers.lk(sCol)) {
                        return l.WD(a);
                    }
                    return sCol;
                } else if (cpi.IsStoredProcedure()) {
                   
                    return l.WD(a);     
                } else {
                    string sCol = StatementHelpers.uI(cpi.GetStatement().GetCriteria(), a);
                 
                    if(TextHelpers.lk(sCol)) {
                        sCol = TextHelpers.vD(l.WD(a), L.H(a).GetExtraInfo("info:default"));
                    }

                    if(TextHelpers.lk(sCol)) {
                        
                        return l.WD(a);
                    }
                    return sCol;
                }
            }
            return l.WD(a);
      	}

      	protected internal void V(string found) {
            
            if(TextHelpers.lk(b(found))) {
               	throw ErrorMessages.b("Core", "The '{0}' attribute must be specified.", found);
            }
      	}

      	protected internal string n(HttpRequestClient a, RequestSettings d, NamedValueItem e, string f, string h, OrderedNameMap i, string j = null) {
            return this.u.n(a, d, e, f, h, i, l, false, j, true);
      	}

      	/// <summary>
      	/// Checks the raw response for an error. A non-empty error message from the checker is
      	/// raised as a "500" error.
      	/// </summary>
      	protected internal void b(string a, string d) {
        	
         	ResponseErrorReader checker = new ResponseErrorReader(a, new RequestSettings(l.WW()));
         	checker.b(true);
         	checker.d(TextHelpers.Jh(d));
         
         	if(!TextHelpers.lk(checker.u())) {
            
            	throw new ProviderException("500", checker.u());
         	}
      	}

      	protected internal void V(string a, string d, string e) {
            this.H(a, d, e, null);
      	}

      	/// <summary>
      	/// Pages with "/json/next" on the premium API and "/json/next_cursor" otherwise.
      	/// </summary>
      	protected internal void H(string a, string d, string e, IResponseRowHandler f) {
            
            OrderedNameMap h = new OrderedNameMap();

            if(TextHelpers.vs(l.WD("ispremiumtwitter"), "true")) {
                h.P("/json/next", "next");
            }
            else {
                h.P("/json/next_cursor", "nextpage");
            }

            this.g(a, d, e, f, h, false);
      	}

      	protected internal void y(string a, string d, string e, IResponseRowHandler f, OrderedNameMap h) {
            this.g(a, d, e, f, h, false);
      	}

      	/// <summary>
      	/// Parses response e into rows under the path d. If no rows are produced, the raw response
      	/// is checked for an API error. If the first row has an errors_message, that message is
      	/// raised instead.
      	/// </summary>
      	protected internal void g(string a, string d, string e, IResponseRowHandler f, OrderedNameMap h, bool i) {
            
            JsonResponseReader j = new JsonResponseReader(l);
            OrderedNameMap k = new OrderedNameMap();
            
            for(int o = 0; o < l.WB("aggregatexpaths"); ++o) {
               k.P(d + l.lI("aggregatexpaths", o), l.lI("aggregatenames", o));
            }
            
            OrderedNameMap p = new OrderedNameMap();
            
            for(int o = 0; o < l.WB("elementmapxpaths"); ++o) {
               p.P(d + l.lI("elementmapxpaths", o), l.lI("elementmapnames", o));
            }
            
            j.L(e);
            j.S(k);
            j.y(p);
            
            if(!TextHelpers.lk(l.WD("aggregateformat"))) {
               j.f(l.WD("aggregateformat"));
            }
            
            j.R(JsonResponseReader.N);
            
            if(i) {
               j.g(true);
               j.Q(true);
               j.C(true);
            }
            
            j.T(f);
            j.j(a, h, d, true);
            
            if(j.x() == 0) {
               b(e, a);
            } else if (!TextHelpers.lk(j.K().ll(0).WA("errors_message"))) {
               throw new ProviderException("500", j.K().ll(0).WA("errors_message"));
            }
         }

        protected internal OperationContext l = null;
        protected internal TwitterRequestClient u = null;
		protected internal EvdeFen.Sql.SqlParser cpi = null;
		protected internal TableColumns L = null;
	}
}
