// The part's exception base is the engine's (part 068's) exception with a code beside its message, rxo240o.hU, from
// which the engine's DriverException derives.
global using ApiException = rxo240o.hU;

using rxo240o;

namespace HubSpotConnector {
	/// <summary>The part's names for the exception base's readers: q gives the message.</summary>
	internal static class ApiExceptionExtensions {
		public static string q(this hU error) {
			return error.L();
		}
	}
}

namespace HubSpotConnector {
	using System;
	using EvdeFen.Sql;

	/// <summary>
	/// Turns error records and caught exceptions into the engine's DriverException: t, m (a "not found", status 404),
	/// q (a sign-in error) make one from a record; wR, wl and d add a record to a caught error, whose message it then
	/// reads; ww and Y wrap a caught error for a source. JY reads an error's HTTP status, JJ whether it is 404.
	/// </summary>
	internal class ErrorHelper {
		public static DriverException t(ErrorRecord record) {
			return new DriverException(record);
		}

		public static DriverException CreateException(ErrorRecord.Builder builder) {
			return new DriverException(builder);
		}

		public static DriverException ToException(ErrorRecord.Builder builder) {
			return new DriverException(builder);
		}

		public static DriverException CreateException(ErrorRecord record) {
			return new DriverException(record);
		}

		public static DriverException ToException(ErrorRecord record) {
			return new DriverException(record);
		}

		public static DriverException m(ErrorRecord record) {
			return new DriverException(new ErrorRecord.Builder().WithSource(record.Source()).WithCode(record.Code()).WithMessage(record.Message())
				.WithProperty(ErrorRecord.PRP_HTTP_CODE, "404").Build());
		}

		public static DriverException q(ErrorRecord record) {
			return new DriverException(record);
		}

		public static DriverException wR(Exception error, ErrorRecord record) {
			if (!(error is ApiException)) {
				return new DriverException(record);
			}
			DriverException refined = DriverException.Refine((ApiException)error, record);
			refined.SetPrimaryMessage(record.Message());
			return refined;
		}

		public static DriverException wl(Exception error, ErrorRecord record) {
			return wR(error, record);
		}

		public static DriverException d(ErrorRecord record, Exception error) {
			return wR(error, record);
		}

		public static DriverException ww(Exception error, ErrorSource source) {
			if (error is DriverException) {
				return (DriverException)error;
			}
			if (error is ApiException) {
				return DriverException.Refine((ApiException)error, new ErrorRecord(source, error.Message));
			}
			return new DriverException(source, 0, error.Message);
		}

		public static DriverException WrapException(Exception error, ErrorSource source) {
			return ww(error, source);
		}

		public static DriverException Y(Exception error) {
			return ww(error, ErrorSource.DATA_SOURCE);
		}

		public static Exception JU(ApiException error) {
			return error;
		}

		public static Exception FromApiException(ApiException error) {
			return error;
		}

		/// <summary>Whether the error is already the engine's (it is passed on as it is).</summary>
		public static bool A(Exception error) {
			return error is DriverException;
		}

		/// <summary>The HTTP status an error records, or null.</summary>
		public static string JY(Exception error) {
			DriverException driver = error as DriverException;
			if (driver == null) {
				return null;
			}
			foreach (ErrorRecord record in driver.ListRecords()) {
				string status = record.FindProperty(ErrorRecord.PRP_HTTP_CODE);
				if (!string.IsNullOrEmpty(status)) {
					return status;
				}
			}
			return null;
		}

		public static bool JJ(Exception error) {
			return JY(error) == "404";
		}
	}
}

namespace HubSpotConnector {
	using System;
	using EvdeFen.Sql;

	/// <summary>Errors from a message: C and q format "{0}" texts for a source (C with a code), p is a connection's
	/// error, n wraps a caught one; X gives a message's text.</summary>
	internal static class ErrorFactory {
		public static DriverException C(ErrorSource source, int code, string format, object[] args) {
			return new DriverException(source, code, args == null || args.Length == 0 ? format : string.Format(format, args));
		}

		public static DriverException q(ErrorSource source, string format, object[] args) {
			return C(source, 0, format, args);
		}

		public static DriverException p(string message) {
			return new DriverException(ErrorSource.CORE, 0, message);
		}

		public static DriverException n(Exception error) {
			return ErrorHelper.ww(error, ErrorSource.CORE);
		}

		public static string X(string message) {
			return message;
		}
	}
}
