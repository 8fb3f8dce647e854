/*
 * Sends an authenticated GET and feeds the JSON answer into a row reader. The static u and W build
 * a sender with a bearer token for other callers, and nL reads a text answer from such a sender.
 * DU is the operation path. It creates a UTF-8 decoder that is given this object as its text sink,
 * so byte chunks arriving through g are decoded, and character spans reach the parser through e.
 * Errors raised while decoding inside g are stored and rethrown once the request has finished.
 */
namespace fm220u {
	internal class JsonGetRequest: IProviderOperation, IRowCallback, IAnswerDataSink, IHeaderSink, ITextSink {
		private JsonRowReader parser;
		private CharsetDecoder decoder = null;
		public static RequestSender W(OperationContext c, IAnswerDataSink d) {
			return u(c.jK(), d);
		}
		/// <summary>
		/// The AuthScheme decides which setting supplies the token: OAuth uses token, and any other
		/// scheme uses accesstoken. An empty token throws before any request is built. The sink d
		/// is attached only when it is not null.
		/// </summary>
		public static RequestSender u(Record c, IAnswerDataSink d) {
			GetRequest request = new GetRequest(c);
			RequestSender client = new RequestSender(request);
			string token;
			if (MP.Bg(c.je("AuthScheme"), "OAuth")) {
				token = c.je("token");
				if (MP.bU(token)) {
					throw LocalizedMessages.LC("500", "You must set InitiateOAuth to GETANDREFRESH to get one.", new object[0]);
				}
			} else {
				token = c.je("accesstoken");
				if (MP.bU(token)) {
					throw LocalizedMessages.LC("500", "You must provide the AccessToken for AuthScheme = AccessToken.", new object[0]);
				}
			}
			request.P("Bearer " + token);
			if (d != null) {
				client.h(d);
			}
			return client;
		}
		/// <summary>
		/// A 404 whose body carries the "Resource Not Found" name yields an empty string instead of
		/// an error. Any other failure, including a 404 with a different body, is rethrown.
		/// </summary>
		public static string nL(RequestSender c) {
			TextAnswerReader reader = new TextAnswerReader();
			try {
				return reader.P(c);
			} catch (YL ex) {
				string response = reader.Y();
				if (c.Y() == 404 && response != null && response.Contains("\"name\": \"Resource Not Found\"")) {
					return "";
				}
				throw ex;
			}
		}
		public void DU(OperationContext c) {
			// The decoder must exist before the request is sent, because g writes into it for each
			// body chunk.
			decoder = new CharsetDecoder("UTF8", this);
			GetRequest request = new GetRequest(c.jK());
			RequestSender client = new RequestSender(request);
			string token;
			if (MP.Bg(c.ja("AuthScheme"), "OAuth")) {
				token = c.ja("token");
				if (MP.bU(token)) {
					throw LocalizedMessages.LC("500", "You must set InitiateOAuth to GETANDREFRESH to get one.", new object[0]);
				}
			} else {
				token = c.ja("accesstoken");
				if (MP.bU(token)) {
					throw LocalizedMessages.LC("500", "You must provide the AccessToken for AuthScheme = AccessToken.", new object[0]);
				}
			}
			request.P("Bearer " + token);
			client.h(this);
			if (MP.h(c.ja("verbosity"), 0) < 3) {
				request.Gf(10000);
			}
			bool found = true;
			parser = new JsonRowReader(c);
			parser.P(JsonRowReader.aak);
			parser.yg(MP.BD(c.ja("pushRepeatElementOrder"), false));
			parser.i(false);
			parser.E(true);
			parser.B("application/json");
			// The next link at /json/links/next is mapped to rows@next, which the select operation
			// reads back to fetch the following page.
			NameMap pagingXPaths = new NameMap();
			pagingXPaths.B("/json/links/next", "rows@next");
			NameMap aggregates = new NameMap();
			// The aggregate paths and names are paired by index and lowercased. For example, entry
			// 0 of aggregatexpaths is matched with entry 0 of aggregatenames.
			for (int i = 0; i < c.jH("aggregatexpaths"); i++) {
				aggregates.B(c.Fb("aggregatexpaths", i).ToLower(), c.Fb("aggregatenames", i).ToLower());
			}
			parser.yS(aggregates);
			ItemCollection<string> subRepeatElements = new ItemCollection<string>();
			for (int i = 0; i < c.jH("subrepeatelements"); i++) {
				subRepeatElements.Add(c.Fb("subrepeatelements", i));
			}
			parser.Z(subRepeatElements);
			parser.l(pagingXPaths, c.ja("repeatElementXpath"), true);
			// A 404 is treated as no data. found becomes false, so the parser is never finished
			// with K and no rows come out. Other errors propagate, and k runs in every case.
			try {
				client.R();
			} catch (YL ex) {
				if (client.Y() != 404) {
					throw ex;
				}
				found = false;
			} finally {
				client.k();
			}
			// g cannot throw out of the transfer, so a decode failure is surfaced here, after the
			// sender has been closed. If several chunks fail, only the last error is kept.
			if (callbackError != null) {
				throw new YL("SurveyMonkeyException", MP.ff(callbackError));
			}
			if (found) {
				parser.K();
			}
		}
		/// <summary>
		/// The following interface members do nothing in this class.
		/// </summary>
		public void Db(Record c) {
		}
		public void Y(int c, string d) {
		}
		public void a(string c, int d, string h) {
		}
		public void j(int c, string d) {
		}
		public void a(int c) {
		}
		public void v(int c, string d) {
		}
		public void R(string c, string d) {
		}
		public void p(int c, string d, string h) {
		}
		public void n(string c, bool[] d) {
		}
		public void U(string c, string d, string h, string l, string m, bool q) {
		}
		public void g(byte[] c, string d, string h, string l, bool[] m) {
		}
		public void p(string c) {
		}
		public void Y(int c) {
		}
		public void Y(string c, int d, string h) {
		}
		/// <summary>
		/// Only chunks of kind 1 are decoded, and all other kinds are ignored.
		/// </summary>
		public void g(int c, long d, int h, byte[] l) {
			if (c == 1) {
				try {
					decoder.P(l, 0, l.Length);
				} catch (System.Exception ex) {
					callbackError = ex;
				}
			}
		}
		public string Dz() {
			return null;
		}
		/// <summary>
		/// Every decoded character span is handed straight to the parser.
		/// </summary>
		public void e(char[] c, int d, int h) {
			parser.r(c, d, h);
		}

		// Any exception thrown by g
		private System.Exception callbackError = null;
	}
}
