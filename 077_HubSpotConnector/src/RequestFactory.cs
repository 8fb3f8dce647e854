using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Data.Common;
using System.Net.Security;
using System.Transactions;
using HubSpotConnector;

#nullable enable

namespace HubSpotConnector {
    internal sealed class RequestFactory {
        public static bool Initialized = false;

        public static string DefaultPrefix = "";
        public static string TypePrefix = "";
        public static string ContentType = "";
        public static string MimeType = "";
        public static string Version = "";
        public static string Platform = "";
        public static string Culture = "";
        public static string Locale = "";
        public static string Scope = "";

        public static bool AllowCache = true;

        public static string RuntimeFramework = ".NET";

        private string connectionText = null;
        private string requestTag = null;
        private LogWriter? logWriter = null;
        private RequestContext? requestContext = null;
        private string serialNumber = "INVALID_UNDEFINED_SNO";
        private int counter = 0;
        RequestHandlerBase requestHandler = null;

        public RequestFactory(string? connection, string? tag) {
            if (connection == null) {
                connectionText = "";
            } else {
                connectionText = connection;
            }

            requestTag = tag;

            SettingsReader settings = new SettingsReader(connectionText);

            requestContext = new RequestContext(this);

            logWriter = new LogWriter(requestContext);

            this.requestHandler = new RequestHandler(null, logWriter);
            string managedSecurity = StringHelper.ov(settings.H("use_managed_security_api"), DefaultSettings.t("use_managed_security_api"));

            if (!StringHelper.Qj(managedSecurity)) {
                TraceLog log = new TraceLog();
                log.dN("UseManagedSecurityAPI=" + managedSecurity);
            }

            string parseQuery = StringHelper.ov(settings.H("parse_querystring_for_post_request"), DefaultSettings.t("parse_querystring_for_post_request"));
            if (!StringHelper.Qj(parseQuery)) {
                AllowCache = StringHelper.oh(parseQuery, true);
            }
        }

        public RequestHandlerBase GetRequestHandler() {
            return this.requestHandler;
        }

        public string GetConfigText() {
            return connectionText;
        }

        public LogWriter GetParameterBag() {
            return logWriter;
        }

        public RequestContext GetRequestContext() {
            return requestContext;
        }

        ///<summary>
        ///Creates the request context for the given target and applies the connection settings to it.
        ///</summary>
        ///<param name="target">The request target</param>
        ///<param name="filter">The search filter</param>
        ///<param name="postFilter">The post filter</param>
        ///<param name="options">Additional request options</param>
        ///<param name="mode">The request mode</param>
        public ActionContext CreateRequest(RequestTarget? target, DataStream? filter, DataStream? postFilter, RequestOptions? options, int mode) {
            var context = new ItemContext(this, target!, filter!, postFilter!, options!, mode);

            CurrentRequest? current = RequestLocator.t();
            if (current != null && current.d() != null && (mode != 8)) {
                AddSelfLink(context);

                var method = current.d().A().ToLower();

                var overrideMethod = current.d().p("X-HTTP-Method");
                if (TextHelper.r(method, "post") && overrideMethod != null) {
                    context.i().AppendAttribute("data:httpmethod", overrideMethod.ToLower());
                } else {
                    context.i().AppendAttribute("data:httpmethod", method.ToLower());
                }

                var userAgent = current.d().p("User-Agent");
                if (userAgent != null) {
                    context.i().AppendAttribute("data:useragent", userAgent.ToLower());
                }
            }

            context.cyf.c = requestTag;
            var settings = new SettingsReader(connectionText);
            var value = settings.H("proxy_server");
            if (value != null) {
                context.cyf.u = value;
            }

            value = settings.H("proxy_port");
            if (value != null) {
                context.cyf.cpt = value;
            }

            value = settings.H("proxy_user");
            if (value != null) {
                context.cyf.e = value;
            }

            value = settings.H("proxy_password");
            if (value != null) {
                context.cyf.d = value;
            }

            value = settings.H("proxy_ssl");
            if (value != null) {
                context.cyf.I = value;
            }

            value = settings.H("user");
            if (value != null) {
                context.cyf.W = value;
            }

            value = settings.H("proxy_auto");
            if (value != null) {
                context.cyf.h = value;
            }

            value = settings.H("ssl_enabled_protocols");
            if (value != null) {
                context.cyf.S = EnumeratorFactory.yS(value);
            }

            context.cyf.r = connectionText;
            context.cyf.s = serialNumber;

            var response = new DefaultResponse(context);

            return response;
        }

        ///<summary>
        ///Adds the rss:link meta attribute, which points to the current request
        ///in its html form, and stores the root text in the context.
        ///</summary>
        ///<param name="context">The context to modify</param>
        private static void AddSelfLink(ItemContext context) {
            var root = context.r();
            string rootText = EnumeratorFactory.H(root);
            AttributeItem meta = context.wR("_meta");
            meta.AppendAttribute("rss:link", EnumeratorFactory.u() + "?@html");
            context.cyf.cpu = rootText;
        }

        ///<summary>
        ///Copies the given parameters into the _input attributes of the context.
        ///</summary>
        ///<param name="context">The context to receive the data</param>
        ///<param name="parameters">A dictionary from which the values are to be read</param>
        public static void FillInputParameters(ItemContext context, System.Collections.IDictionary? parameters) {
            AttributeItem input = context.wR("_input");
            input.ClearAttribute("*");

            if (parameters != null) {
                foreach (string key in parameters.Keys) {
                    string name = key;
                    object value = (object)DictionaryHelper.u(parameters, name);

                    if (EnumeratorFactory.yK(name) == null) {
                        name = StringHelper.Qd(name);
                    }

                    if (value is string) {
                        input.SetAttribute(name, (string)value);
                    } else if (value is System.Collections.IList) {
                        System.Collections.IList list = (System.Collections.IList)value;
                        foreach (object item in list) {
                            input.SetAttribute(name + "#", (string)item);
                        }
                    } else if (value is DataStream) {
                        context.w("stream:" + name, (DataStream)value);
                    }
                }
            }

            context.Uq();
            AddSelfLink(context);
        }

        public void Release() {
            if (requestContext != null) {
                requestContext.C();
            }
            requestContext = null;
            logWriter = null;
        }

        ~RequestFactory() {
            try {
                Release();
            } catch {
                // try to clean up, but it's Ok if we don't
            }
        }

        private static ConnectionProperties rootMap = new ConnectionProperties();
        private static ValueList handlerTypes = new ValueList();
        private static ValueList cachedResponses = new ValueList();
        private static ValueList storedItems = new ValueList();

        public static ConnectionProperties GetRootMap() {
            return rootMap;
        }

        ///<summary>Returns the index of the registered handler of the same type as the
        ///   given one, or -1 if it is not found.</summary>
        ///<param name="handler">The handler to find.</param>
        ///<returns>The index of the handler, or -1 if it does not exist in the
        ///list.</returns>
        public static int IndexOfType(IRequestHandler handler) {
            int index = -1;

            for (int i = 0; i < handlerTypes.C(); i++) {
                IRequestHandler candidate = (IRequestHandler)handlerTypes.H(i);

                if (handler.GetType() == candidate.GetType()) {
                    index = i;
                }
            }

            return index;
        }

        ///<summary>
        ///Returns the cached responses stored at the given index.
        ///</summary>
        ///<param name="index">The index of interest</param>
        ///<returns>The cached responses, an empty array if there are none,
        ///          or null if the index is -1</returns>
        public static ResultRow[] GetArrayForIndex(int index) {
            ResultRow[] rows = null;

            if (index != -1) {
                rows = (ResultRow[])cachedResponses.H(index);
                if (rows == null) {
                    rows = new ResultRow[0];
                }
            }

            return rows;
        }

        ///<summary>
        ///Stores the item at the specified index.
        ///The index must be a value returned by IndexOfType().
        ///</summary>
        ///<param name="item">The item to store</param>
        ///<param name="index">The index into the internal lists, as returned by
        ///IndexOfType()</param>
        public static void StoreItem(ResultRow item, int index) {
            storedItems.B(index, item);
        }
    }
}
