/*
 * Adapts the JSON request base to the remote REST API. It picks the authorization header, sets up
 * the JSON path and aggregate mappings, turns known failure responses into specific exceptions and
 * keeps the X-Total-Count header. The context comes from the constructor, but the logger is read
 * only when AK runs, so LogError does nothing before that.
 */
namespace App.Data {
    using System;
    using EvdeFen.Sql;

    internal class ServiceNowRequest : JsonRequestBase {
        private EvdeFen.Sql.ILogger logger;
        /// <summary>
        /// Stays 0 until an X-Total-Count header arrives; a header that fails to parse leaves the
        /// previous value in place.
        /// </summary>
        private int totalCount = 0;

        /// <summary>
        /// Unlike the two-argument constructor, this one passes no settings to the base and only
        /// stores the context.
        /// </summary>
        public ServiceNowRequest(IListingContext context)
        {
            this.x = context;
        }

        public ServiceNowRequest(IListingContext context, iAh settings) : base(context, settings)
        {
        }

        public override void AK(IListingContext context)
        {
            logger = (EvdeFen.Sql.ILogger)context.EZ("logger");
            base.AK(context);
        }

        public override void pA(Exception error)
        {
            string requestType = this.x.EC("requesttype");
            string response = dce.P();
            // Status mapping applies only to GET. A 404, or a body containing No Record found,
            // becomes RecordNotFoundException. A 401 becomes UnauthorizedException only when a
            // token exists and initiateOauth is refresh or getandrefresh, and
            // MissingColumnException otherwise.
            if (requestType != null && requestType.Equals("GET"))
            {
                if (y.o() == 404 || (response != null && response.Contains("No Record found")))
                {
                    throw new RecordNotFoundException("No Record found");
                }
                if (y.o() == 401)
                {
                    bool canRefresh = !KeywordValidator.GC(this.x.EC("token"))
                            && KeywordValidator.gr(new string[] { "refresh", "getandrefresh" },
                                    ((NativeDataConnection)this.x.EZ("connection")).GetConnectionProperty("initiateOauth"), true);
                    if (canRefresh)
                    {
                        throw new UnauthorizedException("401", KeywordValidator.ra(error));
                    }
                    throw new MissingColumnException("401", KeywordValidator.ra(error));
                }
            }
            if (error != null)
            {
                string message = KeywordValidator.ra(error);
                // A JSON parse failure is reported as a 500 that points to a hibernated instance;
                // all other errors fall through to the base handler.
                if (message.Contains(KeywordValidator.PO("{0} Expected json, but could not parse the response.", "Invalid JSON markup.")))
                {
                    throw new MissingColumnException("500", "Your instance may be hibernated or there is a problem with the server response. Sign in to the Developer Site to activate the instance or check the logfile for further information.");
                }
            }
            base.pA(error);
        }

        public override void pB()
        {
            string token = this.x.EC("token");
            string user = this.x.EC("user");
            string password = this.x.EC("password");
            // Authorization is chosen in a fixed order. A token gives Bearer. SSO with an
            // X-UserToken header already present sets none. A user and password give Basic over
            // user:password as encoded by GB. With none of these, an error is thrown.
            if (!KeywordValidator.GC(token))
            {
                n.uF("Bearer " + token);
            }
            else if (KeywordValidator.Os(this.x.EC("usesso"), false) && n.rF().ContainsKey((object)"X-UserToken"))
            {
                n.z("none");
            }
            else if (!KeywordValidator.GC(user) && !KeywordValidator.GC(password))
            {
                n.uF("Basic " + KeywordValidator.GB(user + ":" + password));
            }
            else
            {
                throw AuthErrors.e("500", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
            }
        }

        public override iAh pV()
        {
            iAq settings = new iAq(this.x, false);
            settings.Q.e(true);
            settings.Q.g(this);
            settings.U.Add(this.x.EC("jsonPath"));
            this.AddAggregatePaths(settings);
            settings.pq();
            settings.pH();
            return settings;
        }

        private void AddAggregatePaths(iAq settings)
        {
            UserInputCollection aggregates = new UserInputCollection();
            // aggregatexpaths[i] is paired with aggregatenames[i], both lower-cased, so the names
            // list needs at least as many entries as the paths list.
            for (int i = 0; i < this.x.EK("aggregatexpaths"); i++)
            {
                aggregates.w((object)this.x.VE("aggregatexpaths", i).ToLower(), (object)this.x.VE("aggregatenames", i).ToLower());
            }
            settings.Q.U(aggregates);
        }

        public override void Z(string name, string value)
        {
            try
            {
                // Only X-Total-Count is recorded, with its name matched by Oi; every other header
                // is ignored here.
                if (KeywordValidator.Oi(name, "X-Total-Count"))
                {
                    totalCount = KeywordValidator.vt(value);
                }
            }
            catch (MissingColumnException ex)
            {
                LogError(ex);
            }
        }

        private void LogError(Exception error)
        {
            if (logger != null)
            {
                logger.Log(1, (EvdeFen.Sql.ILogModule)LogResources.x, error);
            }
        }

        public int GetTotalCount()
        {
            return totalCount;
        }
    }
}
