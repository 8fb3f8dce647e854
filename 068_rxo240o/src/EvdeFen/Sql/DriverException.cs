/*
 * Carries a list of ErrorRecord entries for one failure. The constructor adds the first record,
 * and Refine adds more or wraps a foreign hU and picks an ErrorBehavior from its type. Message
 * prefers the primary message over the newest record's. Format renders either all records or only
 * the newest.
 */
using System.Collections.Generic;

using rxo240o;

namespace EvdeFen.Sql {
	public class DriverException : hU {
		string _message;
		MJO<ErrorRecord> _records = new MJO<ErrorRecord>();
		ErrorBehavior _behavior = null;

		/// <summary>
		/// Passes the record's code to the hU base as a decimal string, for example 65540 for
		/// TCP_TIMEOUT, together with its message. The same record starts the record list.
		/// </summary>
		public DriverException(ErrorRecord rc):base(rc.Code() + "", rc.Message()) {
			_message = rc.Message();
			_records.Add(rc);
		}

		public DriverException(ErrorRecord.Builder rcb):this(rcb.Build()) {
		}

		/// <summary>
		/// GetCurrentStackFrame(1) runs inside this constructor, so it records the frame that
		/// called new DriverException.
		/// </summary>
		public DriverException(ErrorSource src, int code, string msg):this(new ErrorRecord(src, code, msg, ErrorRecord.GetCurrentStackFrame(1))) {
		}

		private DriverException(ErrorRecord rc, hU cause):base(rc.Code()+"", rc.Message(), cause) {
			_message = rc.Message();
			_records.Add(rc);
		}

		string GetMessageImpl() {
			// If PY.FM holds for _message, the message is taken from Top() instead.
			if(PY.FM(_message)) {
				return Top().Message();
			}else{
				return _message;
			}
		}

		public override string Message
		{
			get {
				return GetMessageImpl();
			}
		}

		private bool fatalForMetadata = true;

		/// <summary>Whether the error stops a metadata listing (true) or only leaves the failing item out.</summary>
		public DriverException SetFatalForMetadata(bool fatal) {
			fatalForMetadata = fatal;
			return this;
		}

		public bool IsFatalForMetadata() {
			return fatalForMetadata;
		}

		public ErrorBehavior GetBehavior() {
			return _behavior;
		}

		public DriverException SetBehavior(ErrorBehavior behavior) {
			this._behavior = behavior;
			return this;
		}

		public string GetPrimaryMessage() {
			return _message;
		}

		public void SetPrimaryMessage(string message) {
			_message = message;
		}

		public IEnumerable<ErrorRecord> ListRecords() {
			return _records;
		}

		/// <summary>The code of the newest record.</summary>
		public int Code() {
			return Top().Code();
		}

		public ErrorRecord Top() {
			return _records.hf(_records.hD()-1);
		}

		public ErrorRecord Bottom() {
			return _records.hf(0);
		}

		/// <summary>
		/// Adds the record to the same exception and returns it, so callers rethrow the original
		/// object with one more record.
		/// </summary>
		public static DriverException Refine(DriverException ex, ErrorRecord rec) {
			ex._records.Add(rec);
			return ex;
		}

		public static DriverException Refine(hU ex, ErrorRecord rec) {
			if(ex is DriverException) {
				return Refine((DriverException)ex, rec);
			} else {
				// The record for ex goes first and rec after it, so Top() is rec and Bottom()
				// describes ex. A null ex fails when FromMIROREL reads its StackTrace.
				ErrorRecord rec0 = ErrorRecord.FromMIROREL(ex);
				DriverException dex = new DriverException(rec0, ex);
				dex._records.Add(rec);
				// The first matching type test sets the behavior. For fg, the Retry fields are
				// copied from rex.y(), r() and c(). Any other type leaves the behavior null.
				if(ex is fQ) {
					dex.SetBehavior(new ErrorBehavior.RefreshOAuth());
				} else if(ex is hZ) {
					dex.SetBehavior(new ErrorBehavior.RefreshCredentialFile());
				} else if(ex is hB) {
					dex.SetBehavior(new ErrorBehavior.RefreshCredential());
				} else if(ex is fg) {
					fg rex = (fg)ex;
					ErrorBehavior.Retry rt = new ErrorBehavior.Retry();
					rt.retryWaitTimeMs = rex.y();
					rt.maximumRequests = rex.r();
					rt.matchedRetryConfig = rex.c();
					dex.SetBehavior(rt);
				}
				return dex;	
			}
		}

		public static DriverException Refine(hU ex, ErrorRecord.Builder recb) {
			return Refine(ex, recb.Build());
		}

		public void Log(ILogger logger, ILogModule module) {
			if(logger == null || !logger.IsEnabled(LogLevel.ERROR, module)) {
				return;
			}

			logger.Log(LogLevel.ERROR, module, Format(false));
		}

		public string Format(bool compact) {
			JZB sb = new JZB();
			if(!compact) {
				for(int n = _records.hD() - 1; n >= 0; n--) {
					if(n < _records.hD()-1) {
						sb.We("\r\n");
					}
					_records.hf(n).Format(sb, true);
				}
			}else{
				Top().Format(sb, false);
			}
			return sb.ToString();
		}

		public override string ToString() {
			return Format(true);
		}
	}
}
