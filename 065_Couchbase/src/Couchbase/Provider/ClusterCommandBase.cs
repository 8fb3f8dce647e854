using System;

namespace Couchbase.Provider {
	// Base class for all commands, contains common functionality
	internal class ClusterCommandBase {
		// Saved so that it need not be passed to every function
		protected internal QueryConnection Context; // the connection
		protected internal Exception LastError;
		
		// Stores the connection used by the command
		protected internal void SetContext(QueryConnection conn) {
			Context = conn;
		}
		
		// Sends a request to the web console,
		// and throws a relevant exception if the request fails.
		protected internal void SendRequest(string method, string path,
				ItemList<string> names, ItemList<string> values, ResponseHandler handler) {
			bool useSSL = StringUtils.nR(Context.Qu("UseSSL"), false);
			bool isGet = StringUtils.nY(method, "get");
			
			int port = StringUtils.ns(Context.Qu("WebConsolePort"), -1);
			if (port == -1) {
				port = useSSL ? 18091 : 8091;
			}
			
			PathBuilder args = new PathBuilder();
			string user, cfile;
			if (names != null) {
				for (int i = 0; i < names.Rl(); i++) {
					if (args.N() > 0) args.Ml("&");
					args.Ml(names.TK(i));
					args.Ml("=");
					// Encode vals
					args.Ml(StringUtils.Ow(values.TK(i)));
				}
			}
			
			string addr = (useSSL ? "https" : "http") + "://" +
					Context.Qu("server") + ":" + port + path;
			
			HttpRequest httpConnection = new HttpRequest(Context.Qb());
			if (!isGet) {
				httpConnection.BC("application/x-www-form-urlencoded");
			}
			httpConnection.Cf(addr);
			
			httpConnection.hg(false);
			
			user = Context.Qu("user");
			cfile = Context.Qu("CredentialsFile");
			if (StringUtils.Oj(user) && !StringUtils.Oj(cfile)) {
				string credsData = StringUtils.h(cfile);
				CredentialsProvider cs = new CredentialsProvider();
				
				ExpressionWalker credsParser = new ExpressionWalker(Context);
				credsParser.V((IExecutionContext)cs);
				credsParser.F(true);
				credsParser.o("/");
				credsParser.i(credsData);
				credsParser.d();
				
				// Make sure default cred params are set.
				Context.QS().Mx("*");
				
				if (!StringUtils.Oj(cs.User) && !StringUtils.Oj(cs.Password)) {
					// Send username and password as Basic auth data
					httpConnection.Cy(cs.User);
					httpConnection.hV(cs.Password);
				}
			}
			
			int verbosity = StringUtils.ns(Context.Qu("verbosity"), 0);
			if (verbosity < 3) {
				httpConnection.CJ(LogLimit);
			}
			
			// Create a writer for the response.
			HttpExecutor httpWriter = new HttpExecutor(httpConnection);
			httpWriter.l(handler);
			httpWriter.d(args.ToString()) /* outgoing data */;
			
			LastError = null;
			try {
				if (isGet) {
					httpWriter.W();
				} else if (StringUtils.nY(method, "post")) {
					httpWriter.v();
				} else if (StringUtils.nY(method, "put")) {
					httpWriter.F();
				} else if (StringUtils.nY(method, "delete")) {
					httpWriter.i();
				}
			} finally {
				handler.ThrowIfFailed();
				httpWriter.y();
				
				if (LastError != null) {
					if (LastError is CouchbaseException) {
						throw (CouchbaseException) LastError;
					} else {
						throw new CouchbaseException("Couchbase", "Error when contacting " +
							"server: " + StringUtils.mp(LastError), LastError);
					}
				}
			}
		}
		
		// Expects a standard N1QL statement
		protected internal void SendQuery(string statement, IResultTarget target) {
			bool useSSL = StringUtils.nR(Context.Qu("UseSSL"), false);
			string service = Context.Qu("CouchbaseService");
			string portStr = null;
			string port2 = null;
			string subpath = null;
			bool supportsPretty = StringUtils.nR(Context.Qu("ServerSupportsPretty"), true);
			
			// Use service to determine port number and api path
			if (StringUtils.nY(service, "n1ql")) {
				portStr = Context.Qu("N1QLPort");
				port2 = useSSL ? "18093" : "8093";
				subpath = "/query/service";
			} else if (StringUtils.nY(service, "analytics")) {
				portStr = Context.Qu("AnalyticsPort");
				port2 = useSSL ? "18095" : "8095";
				subpath = "/analytics/service";
			}
			
			if (StringUtils.Oj(portStr)) {
				portStr = port2;
			}
			
			PathBuilder args = new PathBuilder();
			if (supportsPretty) {
				args.Ml("pretty=false&");
			}
			args.Ml("signature=false&metrics=false&");
			
			// Send creds as a query parameter
			string file = Context.Qu("CredentialsFile");
			if (!StringUtils.Oj(file)) {
				string creds = StringUtils.Ow(CredentialHelper.o(Context, file, 2));
				args.Ml("creds=").Ml(creds).Ml("&");
			}
			
			// Timeout
			string timeout = Context.Qu("QueryExecutionTimeout");
			if (!StringUtils.Oj(timeout) && !timeout.Equals("-1")) {
				args.Ml("timeout=").Ml(StringUtils.Ow(timeout)).Ml("&");
			}
			
			// Transactions
			string trantimeout = Context.Qu("TransactionTimeout");
			if (!StringUtils.Oj(trantimeout)) {
				args.Ml("txtimeout=").Ml(StringUtils.Ow(trantimeout)).Ml("&");
			}
			string trandurability = Context.Qu("TransactionDurability");
			if (!StringUtils.Oj(trandurability)) {
				args.Ml("durability_level=").Ml(StringUtils.Ow(trandurability)).Ml("&");
			}
			// Transaction Context
			string tranid = Context.Qu("transactionid");
			if (!StringUtils.Oj(tranid)) {
				args.Ml("txid=").Ml(StringUtils.Ow(tranid)).Ml("&");
			}
			string transeq = Context.Qu("transactionseq");
			if (!StringUtils.Oj(transeq)) {
				args.Ml("txstmtnum=").Ml(StringUtils.Ow(transeq)).Ml("&");
			}
			string tranimplicit = Context.Qu("transactionimplicit");
			if (!StringUtils.Oj(tranimplicit)) {
				args.Ml("tximplicit=").Ml(StringUtils.Ow(tranimplicit)).Ml("&");
			}
			
			// Regular args
			args.Ml("statement=").Ml(StringUtils.Ow(statement));
			
			// build addr
			string addr = (useSSL ? "https" : "http") + "://" +
					Context.Qu("server") + ":" + portStr + subpath;
			
			HttpRequest httpConnection = new HttpRequest(Context.Qb());
			httpConnection.BC("application/x-www-form-urlencoded");
			httpConnection.Cf(addr);
			
			int verbosity = StringUtils.ns(Context.Qu("verbosity"), 0);
			if (verbosity < 3) {
				httpConnection.CJ(LogLimit);
			}
			
			httpConnection.hg(false);
			
			// Create a writer for the response.
			HttpExecutor httpWriter = new HttpExecutor(httpConnection);
			httpWriter.c(target);
			httpWriter.d(args.ToString()) /* outgoing data */;
			
			LastError = null;
			try {
				httpWriter.v();
			} finally {
				httpWriter.y();
				
				if (LastError != null) {
					if (LastError is CouchbaseException) {
						throw (CouchbaseException) LastError;
					} else {
						throw new CouchbaseException("Couchbase", "Error when contacting " +
							"server: " + StringUtils.mp(LastError), LastError);
					}
				}
			}
		}
		
		// Makes sure the param exists, else throws relevant exception
		protected internal void RequireSetting(string command, string k) {
			if (StringUtils.Oj(Context.Qu(k)))
				throw new CouchbaseException("Couchbase", command + " requires a " + k);
		}
		
		// Encodes a string for use in path and query strings
		public static string UrlEncode(string s) {
			return StringUtils.Ow(s);
		}
		
		// Tries to extract the string value secured inside double quotes
		public static string SafeDecode(string s) {
			try {
				return StringUtils.OI(s);
			} catch (CouchbaseException) {
				return s;
			}
		}
		
		// Removes the last item, if any
		public static void RemoveLast<V>(ItemList<V> stack) {
			if (stack.Rl() == 0) {
				// nothing to pop
			} else stack.RemoveAt(stack.Rl() - 1);
		}
		
		// Joins strings together
		public static string JoinItems(ItemList<object> lis, string delim) {
			PathBuilder strb = new PathBuilder();
			string row;
			using (ListEnumerator<object> lisIter = lis.U()) {
				while (lisIter.MoveNext()) {
					object cols = lisIter.Current;
					if (strb.N() > 0) {
						// add delim between values
						strb.Ml(delim);
					}
					row = StringUtils.MM((string)cols, true);
					strb.Ml(row);
				}
			}
			return strb.ToString();
		}
		
		// Determines whether a string starts and ends with quotes and thus should be
		// left alone
		public static bool IsQuoted(string val) {
			return val.Length >= 2 &&
				val[0] == '\"' && val[(val).Length - 1] == '\"';
		}
		
		// Given an entity (could be table, child table, field, path),
		// determines its logical name, for DML use when sending the json statement to the server
		// outputs whether entity is quoted
		public static string Unquote(string entity, bool[] outputs) {
			bool quote = ClusterCommandBase.IsQuoted(entity);
			if (outputs != null) {
				outputs[0] = quote;
			}
			if (!quote) {
				return entity;
			}
			return StringUtils.MM(entity, true);
		}
		
		// Shortens the given table name down to the given length.
		public static string TruncateKey(string tableName, int maxLen) {
			if (maxLen > 0 && tableName.Length > maxLen) {
				string an = "_" + tableName.Length;
				// cut off extra at the end, as well as room for underscore and number
				return FamilyHelpers.m(tableName, 0, (maxLen - an.Length)) + an;
			} else return tableName;
		}
		
		// If the given value is typed as a number,
		// marks it as a string in the given settings.
		public static void EnsureStringType(string val, SettingsReader insertVals) {
			string type = insertVals.k(val);
			if (type.Equals("integer") || type.Equals("long") || type.Equals("double")) {
				insertVals.e(val, "string");
			}
		}
		
		public static readonly string FlavorExprKey = "other:FlavorExpr";
		public static readonly string FlavorValueKey = "other:FlavorValue";
		public static readonly string FieldKey = "other:Field";
		public static readonly string PathSpecKey = "other:PathSpec";
		public static readonly string IsChildTableKey = "@ischildtable";
		public static readonly string ChildPathKey = "other:ChildPath";
		public static readonly string IsArrayKey = "other:IsArray";
		private static readonly int LogLimit = 2048;
	}
}
