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
        protected internal string O(string a, pd d)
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
            F = GO.vD(l.WD("AdsAPIVersion"), "9");
         	
         	cpi = (EvdeFen.Sql.SqlParser)l.WJ("query");
                    
         	if(cpi != null && !cpi.IsStoredProcedure()) {
            	L = BK.K(l, cpi.GetStatement().GetTableName());                    
         	}

         	string sToken = l.WD("token");
         	string sSecretKey = l.WD("secret_key");

         	bool appOnlyAuth = false;
         	if(!GO.lk(l.WD("use_app_only_authentication"))) {
            	appOnlyAuth = GO.vx(l.WD("use_app_only_authentication"), false);
         	}

         	u = new TwitterRequestClient(l);

         	if((GO.lk(sToken) || GO.lk(sSecretKey)) && !appOnlyAuth || (!GO.lk(sToken) && appOnlyAuth)) {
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
                    string sCol = BK.uF(cpi.GetStatement().GetColumns(), a);

                    if (GO.lk(sCol)) {
                        return l.WD(a);
                    }
                    return sCol;
                } else if (cpi.IsStoredProcedure()) {
                   
                    return l.WD(a);     
                } else {
                    string sCol = BK.uI(cpi.GetStatement().GetCriteria(), a);
                 
                    if(GO.lk(sCol)) {
                        sCol = GO.vD(l.WD(a), L.H(a).GetExtraInfo("info:default"));
                    }

                    if(GO.lk(sCol)) {
                        
                        return l.WD(a);
                    }
                    return sCol;
                }
            }
            return l.WD(a);
      	}

      	protected internal void V(string found) {
            
            if(GO.lk(b(found))) {
               	throw ErrorMessages.b("Core", "The '{0}' attribute must be specified.", found);
            }
      	}

      	protected internal string n(pS a, dp d, dSB e, string f, string h, dcZ i, string j = null) {
            return this.u.n(a, d, e, f, h, i, l, false, j, true);
      	}

      	/// <summary>
      	/// Checks the raw response for an error. A non-empty error message from the checker is
      	/// raised as a "500" error.
      	/// </summary>
      	protected internal void b(string a, string d) {
        	
         	pU checker = new pU(a, new dp(l.WW()));
         	checker.b(true);
         	checker.d(GO.Jh(d));
         
         	if(!GO.lk(checker.u())) {
            
            	throw new TB("500", checker.u());
         	}
      	}

      	protected internal void V(string a, string d, string e) {
            this.H(a, d, e, null);
      	}

      	/// <summary>
      	/// Pages with "/json/next" on the premium API and "/json/next_cursor" otherwise.
      	/// </summary>
      	protected internal void H(string a, string d, string e, dF f) {
            
            dcZ h = new dcZ();

            if(GO.vs(l.WD("ispremiumtwitter"), "true")) {
                h.P("/json/next", "next");
            }
            else {
                h.P("/json/next_cursor", "nextpage");
            }

            this.g(a, d, e, f, h, false);
      	}

      	protected internal void y(string a, string d, string e, dF f, dcZ h) {
            this.g(a, d, e, f, h, false);
      	}

      	/// <summary>
      	/// Parses response e into rows under the path d. If no rows are produced, the raw response
      	/// is checked for an API error. If the first row has an errors_message, that message is
      	/// raised instead.
      	/// </summary>
      	protected internal void g(string a, string d, string e, dF f, dcZ h, bool i) {
            
            dO j = new dO(l);
            dcZ k = new dcZ();
            
            for(int o = 0; o < l.WB("aggregatexpaths"); ++o) {
               k.P(d + l.lI("aggregatexpaths", o), l.lI("aggregatenames", o));
            }
            
            dcZ p = new dcZ();
            
            for(int o = 0; o < l.WB("elementmapxpaths"); ++o) {
               p.P(d + l.lI("elementmapxpaths", o), l.lI("elementmapnames", o));
            }
            
            j.L(e);
            j.S(k);
            j.y(p);
            
            if(!GO.lk(l.WD("aggregateformat"))) {
               j.f(l.WD("aggregateformat"));
            }
            
            j.R(dO.N);
            
            if(i) {
               j.g(true);
               j.Q(true);
               j.C(true);
            }
            
            j.T(f);
            j.j(a, h, d, true);
            
            if(j.x() == 0) {
               b(e, a);
            } else if (!GO.lk(j.K().ll(0).WA("errors_message"))) {
               throw new TB("500", j.K().ll(0).WA("errors_message"));
            }
         }

        protected internal dFT l = null;
        protected internal TwitterRequestClient u = null;
		protected internal EvdeFen.Sql.SqlParser cpi = null;
		protected internal VG L = null;
	}
}
