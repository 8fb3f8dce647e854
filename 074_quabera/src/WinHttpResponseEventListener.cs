/*
 * Sends an HTTP request through WebRequestSender and receives its callbacks. Body chunks are
 * decoded by CharsetDecoder, which calls back d to pass characters to handler. The first chunks
 * are also kept in buffer for the end-of-response listener. A Content-Type header with a charset
 * replaces the decoder. Execute always calls request.o() and then reports once, through
 * responseEvent if set or by throwing.
 */
using System;

namespace quabera {
	internal class WinHttpResponseEventListener : IResponseDataReceiver, IResponseStatusReceiver, ITextReceiver {
		protected internal WebRequestSender request;
		protected internal ServiceRequest connection;
		protected internal IResponseTextReceiver handler;
		protected internal IResponseEndListener responseEvent;
		private CharsetDecoder decoder;
		protected internal Exception error = null;
        protected internal ByteBuffer buffer = new ByteBuffer();
		/// <summary>
		/// Checked against buffer.I() before each append, so one chunk can carry the buffer past
		/// this value.
		/// </summary>
		private int maxBufferSize = 1024;

		public WinHttpResponseEventListener(ServiceRequest a, IResponseTextReceiver q) {
			connection = a;
			request = new WebRequestSender(a);
			request.k(this);
			decoder = new CharsetDecoder(a.p(), this);
			handler = q;
		}

		public void Get() {
			Execute("GET");
		}

		public void Post() {
			Execute("POST");
		}

		public void Put() {
			Execute("PUT");
		}

		public void Delete() {
			Execute("DELETE");
		}

		public void Patch() {
			Execute("PATCH");
		}

		public void Execute(string a) {
			try {
				request.W(a);
			} catch (Exception e) {
				// A send failure is reported here instead of any stored decode error.
				HandleResult(e);
				return;
			} finally {
				request.o();
			}
			// Reached after finally only when the request did not throw, so the response event fires
			// once.
			HandleResult(error);
		}

		private void HandleResult(Exception a) {
			Tw e = null;
			if(a != null) {
				if (a is Tw) {
					e = (Tw)a;
				} else {
					// Non-Tw exceptions are wrapped under the "ExecuteRequest" key.
					e = SqlDataAccessErrorPropertyFactory.New("ExecuteRequest", CT.Hm(a));
				}
			}
			if(responseEvent != null) {
				responseEvent.xp(request.K(), buffer.D(), e);
			} else {
				// Without a listener, failures are thrown to the caller of Execute and success
				// reports nothing.
				if(e != null) {
					throw e;
				}
			}
		}

		public void SetRequestHeader(string a) {
			request.v(a);
		}

		public void SetResponseEvent(IResponseEndListener a) {
			responseEvent = a;
		}

		public void h(int a, string c) {
		}

		public void a(string a, int c, string f) {
		}

		public void M(int a, string c) {
		}

		public void a(int a) {
		}

		public void g(int a, string c) {
		}

		public virtual void i(string a, string c) {
			if (CT.Og(a, "Content-Type")) {
				if (responseEvent != null) {
					responseEvent.ia(c);
				}
				string lower = c.ToLower();
				if (lower.Contains("charset")) {
					// The offset 8 skips "charset=". Example: "text/html; charset=UTF-8; x" yields
					// "UTF-8". Indexes found in the lowercased copy apply to the original because
					// the lengths match.
					string charset = QKV.S(c, lower.IndexOf("charset") + 8);
					if (charset.Contains(";")) {
						charset = QKV.H(charset, 0, charset.IndexOf(";"));
					}
					if (CT.Og(charset, "windows-31j")) {
						charset = "shift_jis";
					}
					try {
						decoder = new CharsetDecoder(charset, this);
					} catch (Exception) {
					}
				}
			}
		}

		public void E(int a, string c, string f) {
		}

		public void s(string a, bool[] c) {
		}

		public void N(string a, string c, string f, string e, string h, bool t) {
		}

		public void h(string a, int c, string f) {
		}

		public void l(int a, long c, int q, byte[] ab) {
			// Only callbacks with a equal to 1 are buffered and decoded.
			if (a == 1) {
				try {
					if (buffer.I() < maxBufferSize) {
						buffer.v(ab);
					}
					// After a decode error, later chunks are still buffered but no longer decoded.
					// The error is reported when Execute finishes.
					if (error == null) {
						decoder.D(ab, 0, ab.Length);
					}
				} catch (Exception e) {
					error = e;
				}
			}
		}

		public void h(int a) {
		}

		public void E(string a) {
		}

		public void l(byte[] b, string c, string f, string k, bool[] q) {
		}

		public void d(char[] b, int c, int f) {
			if (handler != null) {
				handler.K(b, c, f);
			}
		}
	}
}
