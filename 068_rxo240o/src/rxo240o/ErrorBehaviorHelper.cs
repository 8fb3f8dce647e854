/*
 * Turns driver error records and exceptions into error-handling decisions. It builds codes,
 * messages and new hU errors from an ErrorRecord, and tests for, extracts or clears the behavior
 * an exception carries. GetBehaviorException is the shared core: the Is methods call it without
 * conversion and only check for a non-null result, while the Get methods call it with conversion.
 * A DriverException is judged only by the ErrorBehavior it carries; any other exception is judged
 * by its own type.
 */
using System;
using System.Data.Common;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdeFen.Sql;

namespace rxo240o {
  internal class ErrorBehaviorHelper {
    public static string GetExceptionCode(EvdeFen.Sql.ErrorRecord record, System.Exception exception) {
      string code = record.FindProperty("exception.code");
      // The record's own code is kept unless PY.FM accepts it and the exception is an hU; only
      // then is it replaced by the exception's j() value.
      bool skip = !PY.FM(code) || !(exception is hU);
      if (!skip) {
        code = ((hU)exception).j();
      }
      // Whichever value was chosen is passed to PY.EN with an empty string as second argument, and
      // that call produces the returned string.
      string result  = PY.EN(code, "");
      return result;
    }
    public static string GetExceptionMessage(EvdeFen.Sql.ErrorRecord record, System.Exception exception) {
      string message = record.Message();
      // With a null exception the record's message is always kept, which CreateUnsupported and
      // CreateFatal rely on by passing null.
      bool skip = !PY.FM(message) || exception == null;
      if (!skip) {
        message = PY.gs(exception);
      }
      string result  = PY.EN(message, "");
      return result;
    }

    public static hU CreateUnsupported(EvdeFen.Sql.ErrorRecord record) {
      string message = GetExceptionMessage(record, null);
      hU result = new UnsupportedError(message);
      return result;
    }
    public static hU CreateFatal(EvdeFen.Sql.ErrorRecord record, System.Exception exception) {
      string code = GetExceptionCode(record, exception);
      // The code may come from the exception, but the message is taken only from the record
      // because null is passed here.
      string message = GetExceptionMessage(record, null);
      hU result = new FatalError(code, message, exception);
      return result;
    }

    public static hU GetBehaviorException(System.Exception exception, System.Type behaviorType, System.Type exceptionType, bool convert) {
      // If the exception is already a custom driver exception, it may have that specific error inside
      // of the encapsulated behavior. Convert it to be something that can be returned.
      bool skip = !(exception is EvdeFen.Sql.DriverException);
      hU result;
      if (!skip) {
        EvdeFen.Sql.DriverException driverException = (EvdeFen.Sql.DriverException)exception;
        // A DriverException returns here whatever convert says. It returns itself when its
        // behavior is an instance of behaviorType, subtypes included, and null otherwise, so a
        // driver error with Fatal behavior asked about Retry yields null.
        skip = behaviorType.IsInstanceOfType(driverException.GetBehavior());
        result = skip ? driverException : null;
        return result;
      }

      skip = !convert;
      if (!skip) {
        // With convert set, every non-DriverException goes through PY.GZ and is cast to hU, so the
        // type check below is reached only when convert is false.
        hU converted = (hU)PY.GZ(exception, exceptionType);
        return converted;
      }

      // If the exception is already a custom error, it can simply be returned
      skip = !exceptionType.IsInstanceOfType(exception);
      if (!skip) {
        return (hU)exception;
      }

      // If the exception is not a EvdeFen.Sql.DriverException, then that means it didn't expect to be
      // encapsulating one, so it probably means the error is not meant to be handled. Return null.
      return null;
    }

    public static bool IsRetry(System.Exception exception) {
      // Only whether the result is null matters here; convert is false, so no new exception is
      // built.
      bool result = !(GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.Retry), typeof(fg), false) == null);
      return result;
    }
    public static bool IsRefreshOAuth(System.Exception exception) {
      bool result = !(GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.RefreshOAuth), typeof(fQ), false) == null);
      return result;
    }
    public static bool IsUnsupported(System.Exception exception) {
      bool result = !(GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.Unsupported), typeof(UnsupportedError), false) == null);
      return result;
    }
    public static bool IsFatal(System.Exception exception) {
      bool result = !(GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.Fatal), typeof(FatalError), false) == null);
      return result;
    }

    public static hU GetRetry(System.Exception exception) {
      hU result = GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.Retry), typeof(fg), true);
      return result;
    }
    public static hU GetRefreshCredential(System.Exception exception) {
      hU result = GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.RefreshCredential), typeof(hB), true);
      return result;
    }
    public static hU GetRefreshOAuth(System.Exception exception) {
      hU result = GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.RefreshOAuth), typeof(fQ), true);
      return result;
    }
    public static hU GetRefreshCredentialFile(System.Exception exception) {
      hU result = GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.RefreshCredentialFile), typeof(hZ), true);
      return result;
    }

    public static hU GetKeyNotFound(System.Exception exception) {
      hU result = GetBehaviorException(exception, typeof(EvdeFen.Sql.ErrorBehavior.KeyNotFound), typeof(KeyNotFoundError), true);
      return result;
    }

    /// <summary>
    /// Returns -1 when no wait time is available: a DriverException whose behavior is not Retry, or
    /// an exception that is neither a DriverException nor an fg. A DriverException is never checked
    /// against fg, even if it were one.
    /// </summary>
    public static int GetRetryWaitTimeMs(hU exception) {
      bool skip = !(exception is EvdeFen.Sql.DriverException);
      int waitTimeMs;
      if (!skip) {
        EvdeFen.Sql.ErrorBehavior behavior = ((EvdeFen.Sql.DriverException)exception).GetBehavior();
        skip = !(behavior is EvdeFen.Sql.ErrorBehavior.Retry);
        if (!skip) {
          waitTimeMs = ((EvdeFen.Sql.ErrorBehavior.Retry)behavior).retryWaitTimeMs;
        } else {
          waitTimeMs = -1;
        }
      } else {
        skip = !(exception is fg);
        if (!skip) {
          waitTimeMs = ((fg)exception).y();
        } else {
          waitTimeMs = -1;
        }
      }
      return waitTimeMs;
    }

    public static hU ClearBehavior(hU exception, System.Type behaviorType) {
      bool skip = !(exception is EvdeFen.Sql.DriverException);
      if (!skip) {
        EvdeFen.Sql.DriverException driverException = (EvdeFen.Sql.DriverException)exception;
        bool matches = behaviorType.IsInstanceOfType(driverException.GetBehavior());
        skip = !matches;
        if (!skip) {
          // The passed DriverException is changed in place, and the same instance is returned
          // whether or not its behavior matched.
          driverException.SetBehavior(null);
        }
        return driverException;
      } else {
        // Other exceptions are not returned themselves; a new hU is built from their j() and L()
        // values, so the result's type is exactly hU rather than any subtype.
        hU result = new hU(exception.j(), exception.L());
        return result;
      }
    }
    public static hU ClearRefreshOAuth(hU exception) {
      hU result = ClearBehavior(exception, typeof(EvdeFen.Sql.ErrorBehavior.RefreshOAuth));
      return result;
    }
  }
}
