/*
 * Provides the SSO hooks for a connection: a check for an MFA passcode in the SSO properties, and
 * a capture step that stores the session cookie and user token from a response as persisted
 * connection properties. CreateSessionCapture returns a new SessionTokenCapture on each call, and
 * CreateNoSessionCapture returns null. Both are declared with new, so they take effect only when
 * called through this type and not through SsoServiceBase.
 */
namespace App.Data {
    using System;
    using EvdeFen.Sql;

    internal class OktaAuthProvider : SsoServiceBase {
        public bool HasMfaPassCode(EvdeFen.Sql.IDataConnection conn)
        {
            // Returns true only when authscheme matches okta and SSOProperties contains an entry
            // matching MFAPassCode; any parsing error counts as no passcode.
            if (KeywordValidator.Oi(conn.GetConnectionProperty("authscheme"), "okta"))
            {
                if (!KeywordValidator.GC(conn
                        .GetConnectionProperty("SSOProperties")))
                {
                    try
                    {
                        ConnectionStringTokenizer ssoJSON = new ConnectionStringTokenizer(conn
                                .GetConnectionProperty("SSOProperties"));
                        for (ConnectionStringPair kv = ssoJSON.x(); kv != null; kv = ssoJSON.x())
                        {
                            if (KeywordValidator.Oi(kv.V, "MFAPassCode"))
                            {
                                return true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // We don't care
                    }
                }
            }
            return false;
        }
        public new IRecordSink CreateNoSessionCapture() {
            IRecordSink typeSpec = null;
            return typeSpec;
        }
        public new IRecordSink CreateSessionCapture() {
            IRecordSink responseOpMixin = new SessionTokenCapture();
            return responseOpMixin;
        }
        
        private sealed class SessionTokenCapture : IRecordSink {
            public string sG() {
                string retUrl = null;
                return retUrl;
            }
            public void AK(IListingContext r)
            {
                NativeDataConnection conn = (NativeDataConnection)r.EZ("connection");
                ConnectionInfo responseProps = r.uA();
                KeywordValidator.qq(r.uW(),
                        responseProps, false);
                iLC.g(r,
                        responseProps);
                string lastUserToken = "";
                string lastJSessionId = "";
                // Takes the first X-UserToken header and the first JSESSIONID cookie. If either
                // one is missing, its value stays empty instead of causing a failure.
                for (int i = 0; i < responseProps.uV("header:name"); ++i)
                {
                    if (KeywordValidator.Oi(responseProps.Bn("header:name", i), //$NON-NLS-1$
                            "X-UserToken"))
                    {
                        lastUserToken = responseProps.Bn("header:value", i);
                        break;
                    }
                }
                for (int i = 0; i < responseProps.uV("cookiename"); ++i)
                {
                    if (KeywordValidator.Oi(
                            responseProps.Bn("cookiename", i), //$NON-NLS-1$
                            "JSESSIONID"))
                    { //$NON-NLS-1$
                        lastJSessionId = responseProps.Bn("cookievalue", i);
                        break;
                    }
                }
                // The expiry is stored as -1. In tokenFormat, {0} lines up with the session id and
                // {1} with the user token passed after it.
                conn.SetConnectionProperty("_persist_expiresin", expiresIn);
                conn.SetConnectionProperty("_persist_credentialstoken",
                        KeywordValidator.Pw(tokenFormat, lastJSessionId, lastUserToken));
            }
            private readonly string tokenFormat = "_jsessionid={0};_usertoken={1};";
            private readonly string expiresIn = "-1";
        }
    }
}
