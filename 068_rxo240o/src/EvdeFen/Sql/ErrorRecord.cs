/*
 * Describes one error: its source, numeric code, message, one captured stack-frame line and
 * optional string properties. Constructors fill the fields directly and capture their caller's
 * frame. Builder starts from an empty record, captures its creator's frame, and lets each With
 * call overwrite a field. Format writes the record as text, and FromMIROREL turns a foreign hU
 * into a record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using rxo240o;

namespace EvdeFen.Sql {
	public class ErrorRecord  {
		public const string PRP_HTTP_URL =					"http.url";				    // string
		public const string PRP_HTTP_METHOD =				"http.method";				// string
		public const string PRP_HTTP_CODE =					"http.status_code";			// number
		public const string PRP_TCP_SERVER =				"tcp.address";				// string
		public const string PRP_TCP_PORT =					"tcp.port";					// number
		public const string PRP_SSL_SERVERCERT =			"tls.server_certificate";	// string
		public const string PRP_SQL_TEXT =					"sql.text";					// string
		public const string PRP_EXCEPTION_CODE =			"exception.code";			// string (enum)
		
		/// <summary>
		/// Receives the declaring type's full name, the method name, the source file and the line
		/// number, in that order.
		/// </summary>
		public const string STACK_FRAME_FORMAT = "  at {0}.{1} ({2}:{3})";
		
		ErrorSource _source;
		int _code;
		string _message;
		string _stackFrame;
		Jfg<string, string> _properties = new Jfg<string, string>();
		
		public ErrorRecord(ErrorSource src, int code, string msg, string stackFrame) {
			this._source = src;
			this._code = code;
			this._message = msg;
			this._stackFrame = stackFrame;
		}

		public ErrorRecord(ErrorSource src, int code, string msg) {
			this._source = src;
			this._code = code;
			this._message = msg;
			this._stackFrame = GetCurrentStackFrame(1);
		}

		/// <summary>
		/// Derives the source from the code's group; for example, 0x00060001 gives SQL and 0 gives
		/// MIROREL.
		/// </summary>
		public ErrorRecord(int code, string msg) {
			this._source = ErrorSourceFromCode(code);
			this._code = code;
			this._message = msg;
			this._stackFrame = GetCurrentStackFrame(1);
		}

		public ErrorRecord(string msg) : this(ErrorSource.CORE, msg) {
		}

		/// <summary>A builder over an exception: its message.</summary>
		public static Builder FromException(Exception ex) {
			return new Builder().WithMessage(ex == null ? null : ex.Message);
		}

		public ErrorRecord(ErrorSource source, string msg) {
			this._source = source;
			this._code = ErrorCodes.NONE;
			this._message = msg;
			this._stackFrame = GetCurrentStackFrame(1);
		}

		static ErrorSource ErrorSourceFromCode(int code) {
			switch(ErrorCodes.Group(code))	{
				// Unknown groups, including NONE, fall through to MIROREL together with GROUP_CORE.
				default:
				case ErrorCodes.GROUP_CORE:
					return ErrorSource.MIROREL;
				case ErrorCodes.GROUP_HTTP:
					return ErrorSource.HTTP;
				case ErrorCodes.GROUP_OAUTH:
					return ErrorSource.OAUTH;
				case ErrorCodes.GROUP_SQL:
					return ErrorSource.SQL;
				case ErrorCodes.GROUP_TCP:
					return ErrorSource.TCP;
				case ErrorCodes.GROUP_TLS:
					return ErrorSource.TLS;
			}
		}

		/// <summary>
		/// Frame 0 of the new StackTrace is this method, so index ignoreFrames+1 skips this method
		/// and ignoreFrames callers. With 1, when called from a constructor, it picks the
		/// constructor's caller. Returns null when the stack is shorter than that.
		/// </summary>
		public static string GetCurrentStackFrame(int ignoreFrames) {
			int indexOffset = ignoreFrames+1;

			StackTrace st = new StackTrace(true);
			if(st.FrameCount > indexOffset) {
				StackFrame sf = st.GetFrame(indexOffset);
				return PY.pm(STACK_FRAME_FORMAT, false, sf.GetMethod().DeclaringType.FullName, sf.GetMethod().Name, sf.GetFileName(), sf.GetFileLineNumber());
			}else{
				return null;
			}
		}

		protected ErrorRecord() { }

		public ErrorSource Source() { return _source; }

		public int Code() { return _code; }

		public string Message() { return _message; }

		public string StackFrame() { return _stackFrame; }

		public string FindProperty(string name) {
			if(_properties.ContainsKey(name)) {
				return _properties.y(name);
			} else {
				return null;
			}
		}

		public ICollection<string> ListProperties() {
			return _properties.X();
		}

		public void Format(JZB sb, bool includeProperties) {
			sb.We(Source()+"");
			// A NONE code is left out, so source SQL with message "bad" prints as "SQL bad" rather
			// than "SQL [0] bad".
			if(_code != ErrorCodes.NONE) {
				sb.We(" [").We(Code()).We("]");
			}
			sb.We(" ").We(Message());
			if(_stackFrame != null) {
				sb.We("\r\n").We(StackFrame());
			}
			if(includeProperties) {
				foreach(string name in ListProperties()) {
					string value = _properties.y(name);
					// A value containing CR or LF is replaced with "(encoded) " plus the result of
					// PY.LM; if PY.LM throws fl, the raw value is kept. WithProperty never stores
					// null, so Contains always receives a string.
					if(value.Contains("\r") || value.Contains("\n")) {
						try {
							value = "(encoded) " + PY.LM(value);
						} catch(fl) { }
					}
					sb.We("\r\n").We("  ");
					sb.We(name).We(": ").We(value);
				}
			}
		}

		public static ErrorRecord FromMIROREL(hU ex) {
			string stackFrame = null;

			// Keeps only the first line of the stack trace, trimmed, so "  at A.B()\n  at C.D()"
			// becomes "at A.B()". A null or empty trace leaves the frame null, replacing the one
			// the Builder captured.
			string exStack = ex.StackTrace;
			if(!string.IsNullOrEmpty(exStack)) {
				stackFrame = exStack;
				int i = stackFrame.IndexOf('\n');
				if(i != -1) {
					stackFrame = stackFrame.Substring(0, i).Trim();
				}
			}

			ErrorRecord rec = new ErrorRecord.Builder().WithSource(ErrorSource.MIROREL).WithMessage(PY.gs(ex)).WithStackFrame(stackFrame).WithProperty(PRP_EXCEPTION_CODE, ex.j()).Build();
			return rec;
		}

		/// <summary>
		/// Build returns the single record this builder holds, not a copy, so With calls made after
		/// Build still change the built record.
		/// </summary>
		public class Builder {
			ErrorRecord rec;

			public Builder() {
				rec = new ErrorRecord();
				// Captures the code that created the builder; WithStackFrame can replace it.
				rec._stackFrame = GetCurrentStackFrame(1);
			}

			public Builder WithStackFrame(string stackFrame) {
				rec._stackFrame = stackFrame;
				return this;
			}

			public Builder WithSource(ErrorSource source) {
				rec._source = source;
				return this;
			}

			public Builder WithCode(int code) {
				rec._code = code;
				return this;
			}

			public Builder WithMessage(string msg) {
				rec._message = msg;
				return this;
			}

			/// <summary>A message from a format and its values ("{0}", ...); without values the format is the message.</summary>
			public Builder WithMessage(string format, object[] args) {
				// Skipping string.Format when there are no args keeps braces in a plain message
				// literal. With args, ("Table {0}", ["T1"]) gives "Table T1", and a malformed
				// format throws FormatException.
				rec._message = args == null || args.Length == 0 ? format : string.Format(format, args);
				return this;
			}

			/// <summary>A message whose format a catalog gives for the key (in English), then formatted with its values.</summary>
			public Builder WithMessage(IMessageCatalog catalog, string key, object[] args) {
				// A null catalog uses the key itself as the format.
				return WithMessage(catalog == null ? key : catalog.LookupMessage("en", key), args);
			}

			public Builder WithProperty(string name, string value) {
				if(value != null) {
					rec._properties.y(name, value);
				}
				return this;
			}

			public ErrorRecord Build() {
				return rec;
			}

			/// <summary>The record, as Build gives it (its source and code stay as set, else their defaults).</summary>
			public ErrorRecord BuildDefaults() {
				return Build();
			}
		}
	}
}
