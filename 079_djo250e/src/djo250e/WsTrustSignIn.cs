/*
 * Signs in to a site through a WS-Trust security token service and returns the resulting cookie
 * string and token expiry. getSTSBearerToken creates one connection that both steps share.
 * AutenticateWithActiveDirectory posts a username-token request to the service. GetCookie then
 * checks the reply, posts the issued token to the site's /_trust/ endpoint as a sign-in form and
 * joins the cookies it gets back. Each step resets the connection's URL and content type, so they
 * must run in that order.
 */
using System;
using System.Security;
using EvdeFen.Sql;

namespace djo250e
{
    internal class WsTrustSignIn
    {
        /// <summary>
        /// Returns a two-element array: the cookie string first, the expiry text from the token
        /// response second.
        /// </summary>
        public static String[] getSTSBearerToken(String username, String password, String siteHost, NamedValues auth, String stsURI, String appliesToURI, ILogger logger)
        {
            Qz httpConn;
            String siteURI, response;
            String[] returnValues;

            httpConn = new Qz(auth, logger);

            // siteURI is always https, built from the host after TextUtil.fv; it also serves as
            // the wctx value and the base of the /_trust/ address.
            siteURI = "https://" + TextUtil.fv(siteHost);
            httpConn.Rj(siteURI);

            response = AutenticateWithActiveDirectory(httpConn, stsURI, appliesToURI, username, password);

            returnValues = GetCookie(httpConn, siteURI, response);
            return new[] { returnValues[0], returnValues[1] };
        }

        private static string AutenticateWithActiveDirectory(Qz httpConn, string hostname, string url, string username, string password)
        {
            String ret;
            Ln utcCal;
            TextBuilder reqData;
            QL payload;
            String timestampFormat, created, expires;
            QF httpFactory;

            httpConn.Vs("application/soap+xml");

            utcCal = new Ln();
            // Created and Expires come from the same Ln instance, Expires being formatted after
            // utcCal.O(5) is applied; the zzz pattern writes an offset into both.
            timestampFormat = "yyyy-MM-dd'T'HH:mm:sszzz";
            created = utcCal.nA(timestampFormat);
            utcCal.O(5);
            expires = utcCal.nA(timestampFormat);

            reqData = new TextBuilder();
            reqData.mE("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            reqData.mE("\r\n<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://www.w3.org/2005/08/addressing\" xmlns:u=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">");
            reqData.mE("\r\n  <s:Header>");
            reqData.mE("\r\n    <a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</a:Action>");
            reqData.mE("\r\n    <a:ReplyTo>");
            reqData.mE("\r\n      <a:Address>http://www.w3.org/2005/08/addressing/anonymous</a:Address>");
            reqData.mE("\r\n    </a:ReplyTo>");
            reqData.mE("\r\n    <a:To s:mustUnderstand=\"1\">" + SecurityElement.Escape(hostname) + "</a:To>");
            reqData.mE("\r\n    <o:Security s:mustUnderstand=\"1\" xmlns:o=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">");
            reqData.mE("\r\n      <u:Timestamp Id=\"Timestamp\">");
            reqData.mE("\r\n        <u:Created>" + created + "</u:Created>");
            reqData.mE("\r\n        <u:Expires>" + expires + "</u:Expires>");
            reqData.mE("\r\n      </u:Timestamp>");
            reqData.mE("\r\n      <o:UsernameToken>");
            // Credentials and endpoint addresses are XML-escaped so characters like < or & keep the
            // envelope well formed.
            reqData.mE("\r\n        <o:Username>" + SecurityElement.Escape(username) + "</o:Username>");
            reqData.mE("\r\n        <o:Password>" + SecurityElement.Escape(password) + "</o:Password>");
            reqData.mE("\r\n      </o:UsernameToken>");
            reqData.mE("\r\n    </o:Security>");
            reqData.mE("\r\n  </s:Header>");
            reqData.mE("\r\n  <s:Body>");
            reqData.mE("\r\n    <t:RequestSecurityToken xmlns:t=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">");
            reqData.mE("\r\n      <wsp:AppliesTo xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\">");
            reqData.mE("\r\n        <a:EndpointReference>");
            reqData.mE("\r\n          <a:Address>" + SecurityElement.Escape(url) + "</a:Address>");
            reqData.mE("\r\n        </a:EndpointReference>");
            reqData.mE("\r\n      </wsp:AppliesTo>");
            reqData.mE("\r\n      <t:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</t:KeyType>");
            reqData.mE("\r\n      <t:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</t:RequestType>");
            reqData.mE("\r\n    </t:RequestSecurityToken>");
            reqData.mE("\r\n  </s:Body>");
            reqData.mE("\r\n</s:Envelope>");

            // The envelope becomes the raw body of a QL payload bound to the same connection.
            payload = new QL(httpConn);
            payload.M(reqData.ToString());

            // request token over a security token request (RST)
            httpConn.Rj(hostname);
            httpConn.VU(true);
            httpFactory = new QF();
            // The POST's response text is returned unparsed; GetCookie does all the checking.
            ret = httpFactory.P(payload, "POST");

            return ret;
        }

        private static String[] GetCookie(Qz httpConn, string url, string response)
        {
            xQT reader;
            String[] returnValues = new String[2];
            String expiration;
            QL payload;
            QzQ fieldEnum;
            TextBuilder cookieRet;
            QzL createdCookies;
            String fieldName;
            String fieldValue;
            ILogger logger;
            int i;

            reader = new xQT();
            reader.jO(response);
            // Both the token assertion and its Lifetime/Expires must be present; when either is
            // missing, a SOAP fault's detail text is thrown if the reply has one, otherwise a
            // generic credentials message.
            if (!reader.jN("/Envelope/Body/RequestSecurityTokenResponse/RequestedSecurityToken/Assertion"))
            {
                if (reader.jN("/Envelope/Body/Fault/Detail/Text"))
                {
                    reader.jH("/Envelope/Body/Fault/Detail/Text");
                    throw yw.N(new ErrorRecord(reader.WF()));
                }
                else
                {
                    throw yw.N(new ErrorRecord("0 Unrecognized response when getting Federated Active Directory authentication, please check your credentials."));
                }
            }
            if (!reader.jN("/Envelope/Body/RequestSecurityTokenResponse/Lifetime/Expires"))
            {
                if (reader.jN("/Envelope/Body/Fault/Detail/Text"))
                {
                    reader.jH("/Envelope/Body/Fault/Detail/Text");
                    throw yw.N(new ErrorRecord(reader.WF()));
                }
                else
                {
                    throw yw.N(new ErrorRecord("0 Unrecognized response when getting Federated Active Directory authentication, please check your credentials."));
                }
            }
            reader.jH("/Envelope/Body/RequestSecurityTokenResponse/Lifetime/Expires");
            expiration = reader.WF();
            // Positioning on RequestSecurityTokenResponse lets reader.M() supply that element as
            // the wresult field.
            reader.jH("/Envelope/Body/RequestSecurityTokenResponse");

            httpConn.Vs("application/x-www-form-urlencoded");
            httpConn.Rj(url + "/_trust/");
            payload = new QL(httpConn);
            payload.w("wresult", reader.M());
            payload.w("wctx", url);
            payload.w("wa", "wsignin1.0");
            // A failed form post is logged at level 3 when the connection has a logger and is not
            // rethrown; g() runs in every case, and cookies are still read from the payload
            // afterwards.
            try
            {
                payload.k();
            }
            catch (Exception e)
            {
                logger = httpConn.jj();
                if (logger != null)
                {
                    logger.Log(3, xz.r, "On-Premise ADFS cookies request failed.", new object[0]);
                    logger.Log(3, xz.r, e);
                }
            }
            finally
            {
                payload.g();
            }

            // Cookies are joined as name=value pairs separated by ';' with no space, e.g. A=1 and
            // B=2 give "A=1;B=2"; no cookies give an empty string.
            cookieRet = new TextBuilder();
            createdCookies = payload.e();
            fieldEnum = createdCookies.d();
            i = 0;
            while (fieldEnum.Uh())
            {
                if (i > 0)
                {
                    cookieRet.mE(";");
                }
                fieldName = TextUtil.fC(fieldEnum.UG());
                fieldValue = TextUtil.fC(createdCookies.x(fieldName));
                cookieRet = cookieRet.mE(fieldName).mE("=").mE(fieldValue);
                i++;
            }

            returnValues[0] = cookieRet.ToString();
            returnValues[1] = expiration;

            return returnValues;
        }

    }
}
