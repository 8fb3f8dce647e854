/*
 * Wraps a System.Uri parsed from a URL string and keeps the raw string, so parts can be read back
 * with the caller's casing and slash form. Most accessors pass straight through to the Uri. a()
 * and AdjustRootPath search the lowercased raw string for the authority to recover details that
 * Uri normalizes away. H derives the containing directory URL, and s gives a query-free form, or
 * an empty string instead of throwing.
 */
using System;
using System.Windows.Forms;

namespace rxo240o
{
    class Pf
    {
        private Uri uri;
        private readonly string url;

        /// <summary>
        /// The Uri constructor throws on a malformed or relative string, so construction fails
        /// outright.
        /// </summary>
        public Pf(string url)
        {
            uri = new Uri(url);
            this.url = url;
        }

        public string a()
        {
            string authority = uri.Authority;

            if ((authority != null) && (authority.Length > 0))
            {
                int index = url.ToLower().IndexOf(authority.ToLower());
                authority = url.Substring(index, index + authority.Length - index);
            }

            string result = authority;

            return result;
        }

        public string X()
        {
            string host = uri.Host;
            return host;
        }

        public string E()
        {
            string path = AdjustRootPath(Uri.UnescapeDataString(uri.AbsolutePath));
            return path;
        }

        public string n()
        {
            string localPath = AdjustRootPath(uri.LocalPath);
            return localPath;
        }

        public int u()
        {
            int port = uri.Port;
            return port;
        }

        public string V()
        {
            string scheme = uri.Scheme;
            return scheme;
        }

        public bool r()
        {
            bool isDefaultPort = uri.IsDefaultPort;
            return isDefaultPort;
        }

        public string m()
        {
            string baseUrl = H(false);
            return baseUrl;
        }

        public string H(bool fromParts)
        {
            Uri baseUri = PY.Jt(uri.AbsolutePath) ? new Uri(uri, "..") : new Uri(uri, ".");

            string result;
            if (fromParts)
            {
                // Uri.Port reports the scheme's default when none is written, so ports such as 80
                // appear explicitly here.
                result = baseUri.Scheme + Uri.SchemeDelimiter + baseUri.Host + (baseUri.Port != -1 ? ":" + baseUri.Port : "") +
                          baseUri.AbsolutePath;
            }
            else
            {
                result = baseUri.AbsoluteUri;
            }

            return result;
        }

        private string AdjustRootPath(string path)
        {
            if (!path.Equals("/"))
            {
                return path;    // it's not the root path, so return unchanged
            }
            else
            {
                // get the domain part of this URL
                string lowerUrl = url.ToLower();
                string authority = uri.Authority.ToLower();
                int pathStart = lowerUrl.IndexOf(authority) + authority.Length;

                // if the remainder of the URL is just '/' then return empty string
                return lowerUrl.Substring(pathStart).StartsWith("/") ? "/" : "";
            }
        }

        public string c()
        {
            string text = new UriBuilder(uri).ToString();
            return text;
        }

        public string q()
        {
            // Query and fragment are dropped.
            string text = string.Format("{0}{1}{2}{3}", uri.Scheme, Uri.SchemeDelimiter, uri.Authority, uri.AbsolutePath);
            return text;
        }

        public static string s(string url)
        {
            string result;
            try
            {
                // Any parse failure becomes an empty string.
                result = new Pf(url).q();
            }
            catch (Exception)
            {
                result = "";
            }

            return result;
        }
    }
}
