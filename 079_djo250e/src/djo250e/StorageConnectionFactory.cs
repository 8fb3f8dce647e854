/*
 * Creates HTTP connections for storage requests and authorises them in one of three ways: an OAuth
 * bearer token, a shared-key signature computed from the request, or a shared access signature
 * appended to the URL. For shared key, the headers are normalised, a canonical string is built
 * from method, headers, resource path and sorted query parameters, and it is signed with the
 * account key. The same headers are then set on the connection, so what is sent matches what was
 * signed.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace djo250e
{
    internal class StorageConnectionFactory
    {
        /// <summary>
        /// Runs qj.t() before reading the ADLGen2Account value, then hands the connection info and
        /// named values from qj to the full overload.
        /// </summary>
        public static Qz GeneratePartnerCenteredHttpConnection(ynO qj, string urlString, string method, QzL props, int contentLength)
        {
            qj.t();
            string sAzureStorageAccount = qj.u("ADLGen2Account");
            return GeneratePartnerCenteredHttpConnection(qj.N(), qj.vY(), urlString, sAzureStorageAccount, method, props, contentLength);
        }

        public static Qz GeneratePartnerCenteredHttpConnection(IDataConnection info, NamedValues wa, string urlString, string sAzureStorageAccount, string method, QzL props, int contentLength)
        {
            Qz conn = new Qz(wa, info.GetLogger());
            conn.Rj(urlString);
            conn.Vs(null);
            conn.Rf(10000000);
            string authscheme = info.GetConnectionProperty("authscheme");
            string tok = wa.po("token");
            string accessKey = wa.po("AccessKey");
            string azureToken = wa.po("AzureSharedAccessSignature");

            bool isADLAuth = IsAzureAuthscheme(authscheme);
            // The checks run in a fixed order, so a usable access token wins over an access key,
            // which wins over a SAS; when none applies, no authorisation is added.
            if (IsAzureAccessTokenSet(info))
            {
                yBA.H(tok, "OAuthAccessToken");
                conn.VR("Bearer " + tok);
            }
            else if (yBA.k(isADLAuth, "AccessKey", authscheme, accessKey))
            {
                yBA.H(accessKey, "AzureAccessKey");
                props = Normalize(props);
                // Props are normalised before signing so the date and version headers are part of
                // the signature; a contentLength of -1 signs an empty length line.
                conn.VR(GetAuthorizationString(accessKey, sAzureStorageAccount, urlString, method, contentLength == -1 ? "" : TextUtil.jv(contentLength), "", props));
            }
            else if (yBA.k(isADLAuth, "AzureStorageSAS", authscheme, azureToken))
            {
                yBA.H(azureToken, "AzureSharedAccessSignature");
                // A leading '?' on the SAS is dropped and the joiner depends on the URL, e.g.
                // "u?x=1" with "?sig" becomes "u?x=1&sig", while "u" becomes "u?sig"; the URL is
                // then set again.
                if (azureToken.StartsWith("?"))
                {
                    azureToken = azureToken.Substring(1);
                }
                if (TextUtil.Es(urlString, "?", true))
                {
                    urlString += "&";
                }
                else
                {
                    urlString += "?";
                }
                urlString += azureToken;
                conn.Rj(urlString);
            }

            // Headers are added after authorisation, so the normalised x-ms-date and x-ms-version
            // reach the request; on the token and SAS paths props pass through unchanged.
            if (props != null)
            {
                QzQ fields = TextUtil.ro(props);
                while (fields.Uh())
                {
                    string p = (string)fields.UG();
                    conn.B(p, (string)props.x(p));
                }
            }

            return conn;
        }

        private static Boolean IsAzureAuthscheme(String authscheme)
        {
            return TextUtil.Eu(new[] { "AzureAD", "AzureServicePrincipal", "AzureServicePrincipalCert", "AzureStorageSAS", "AccessKey" }, authscheme, true);
        }

        public static Boolean IsAzureAccessTokenSet(IDataConnection info)
        {
            string authscheme = info.GetConnectionProperty("authscheme");
            string azureAccessToken = info.GetConnectionProperty("oauthaccesstoken");
            bool isOAuth = IsAzureAuthscheme(authscheme);
            return yBA.v(isOAuth, new[] { "AzureAD", "AzureServicePrincipal", "AzureServicePrincipalCert" }, authscheme, azureAccessToken);
        }

        /// <summary>
        /// Creates the map when null and fills only missing headers, so a caller's own x-ms-date or
        /// x-ms-version is kept; the date is formatted from Ln.d() with a literal GMT suffix.
        /// </summary>
        public static QzL Normalize(QzL putProperties)
        {
            if (putProperties == null)
            {
                putProperties = new QzL();
            }
            if (!putProperties.ContainsKey("x-ms-date"))
            {
                putProperties.e("x-ms-date", Ln.d().nA("ddd, dd MMM yyyy HH:mm:ss") + " GMT");
            }
            if (!putProperties.ContainsKey("x-ms-version"))
            {
                putProperties.e("x-ms-version", "2018-03-28");
            }
            return putProperties;
        }

        /// <summary>
        /// A URI parsing failure while building the string to sign is rethrown wrapped by yw.P. LMP
        /// is keyed with the bytes from TextUtil.hm(accessKey) and fed the string to sign, and its
        /// result, converted by TextUtil.hp, is returned as "SharedKey account:signature".
        /// </summary>
        public static string GetAuthorizationString(string accessKey, string storageAccount, string urlString, string method, string contentLength, string contentType, QzL props)
        {
            string stringToSign;
            try
            {
                stringToSign = GetStringToSign(storageAccount, urlString, method, contentLength, contentType, props);
            }
            catch (UriFormatException e)
            {
                throw yw.P(e);
            }
            LMP sha256 = new LMP();
            sha256.EDK(13);
            sha256.J(false);
            sha256.u(TextUtil.hm(accessKey));
            sha256.w(TextUtil.rv(stringToSign));
            sha256.HI();
            string hmac = TextUtil.hp(sha256.e());
            return "SharedKey " + storageAccount + ":" + hmac;
        }

        /// <summary>
        /// Leaves every other standard line empty, including the date, which is then covered only
        /// through the x-ms-date header line.
        /// </summary>
        public static string GetStringToSign(string storageAccount, string urlString, string method, string contentLength, string contentType, QzL props)
        {
            String stringToSign = GetStringToSign(storageAccount, urlString, method, "", "", contentLength, "", contentType, "", "", "", "", "", "", props);
            return stringToSign;
        }

        /// <summary>
        /// Writes twelve newline-terminated lines in fixed order, then one name:value line per
        /// header, then the canonical resource. Example: account acct and URL path /fs/dir give
        /// "/acct/" followed by jg("fs/dir").
        /// </summary>
        public static string GetStringToSign(
            string storageAccount,
            string urlString,
            string method,
            string contentEncoding,
            string contentLanguage,
            string contentLength,
            string contentMD5,
            string contentType,
            string date,
            string ifModifiedSince,
            string ifMatch,
            string ifNoneMatch,
            string ifUnmodifiedSince,
            string range, QzL props
            )
        {
            TextBuilder stringToSign = new TextBuilder();
            AppendToString(stringToSign, method);
            AppendToString(stringToSign, contentEncoding);
            AppendToString(stringToSign, contentLanguage);
            AppendToString(stringToSign, contentLength);
            AppendToString(stringToSign, contentMD5);
            AppendToString(stringToSign, contentType);
            AppendToString(stringToSign, date);
            AppendToString(stringToSign, ifModifiedSince);
            AppendToString(stringToSign, ifMatch);
            AppendToString(stringToSign, ifNoneMatch);
            AppendToString(stringToSign, ifUnmodifiedSince);
            AppendToString(stringToSign, range);

            if (props != null)
            {
                String[] propertylist = TextUtil.fj(props);
                foreach (String prop in propertylist)
                {
                    AppendToString(stringToSign, prop, (String)props.x(prop));
                }
            }
            String path = new wS(urlString).u();
            // Stripping the leading slash leaves a single separator after the account; an empty
            // path still ends the resource with "/".
            if (!TextUtil.jY(path) && path.StartsWith("/"))
            {
                path = path.Substring(1);
            }
            stringToSign.mE("/").mE(storageAccount);
            if (!TextUtil.jY(path))
            {
                stringToSign.mE("/").mE(TextUtil.jg(path));
            }
            else
            {
                stringToSign.mE("/");
            }

            // Each query parameter follows on its own line as name:value, in the order
            // GetParameters sorted them.
            jjh<wh> paramStrs = GetParameters(urlString);
            using (QzT<wh> pairs = paramStrs.k())
            {
                while (pairs.MoveNext())
                {
                    wh pair = pairs.Current;
                    stringToSign.mE('\n').mE(pair.x).mE(':').mE(pair.S);
                }
            }

            return stringToSign.ToString();
        }

        /// <summary>
        /// Parses the text after the first '?'; only pairs containing '=' are kept, names
        /// lowercased and both parts passed through TextUtil.jt, then sorted by name with Jv. A URL
        /// without '?', or one for which jY holds, gives an empty list.
        /// </summary>
        private static jjh<wh> GetParameters(String url)
        {
            jjh<wh> items = new jjh<wh>();
            if (TextUtil.jY(url))
            {
                return items;
            }
            int ind = url.IndexOf('?');
            if (ind > -1)
            {
                url = url.Substring(ind + 1);
                String[] pairs = TextUtil.Ef(url, true, '&');
                for (int i = 0; i < pairs.Length; i++)
                {
                    String pair = pairs[i];
                    int equalsIndex = pair.IndexOf('=');
                    if (equalsIndex > -1)
                    {
                        String[] param = TextUtil.Ef(pair, true, '=');
                        items.Add(new wh(TextUtil.jt(param[0].ToLower()), TextUtil.jt(param[1])));
                    }
                }
            }
            TextUtil.bS<wh>(items, new ParameterNameComparer());
            return items;
        }


        private sealed class ParameterNameComparer : IComparer<wh>
        {
            public int Compare(wh lhs, wh rhs)
            {
                return TextUtil.Jv(lhs.x, rhs.x);
            }
        }

        private static void AppendToString(TextBuilder stringToSign, String s)
        {
            stringToSign.mE(s).mE('\n');
        }

        private static void AppendToString(TextBuilder stringToSign, String header, String s)
        {
            stringToSign.mE(header).mE(':').mE(s).mE('\n');
        }
    }
}
