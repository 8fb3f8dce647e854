/*
 * Builds and recognises custom-behavior errors: CreateException makes a CustomBehaviorException
 * from an error record, and IsCustomBehavior accepts either that type or a DriverException
 * carrying a CustomErrorBehavior.
 */
using System.Data.Common;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdeFen.Sql;

namespace rxo240o {
  internal sealed class CustomErrorBehaviorHelper : ErrorBehaviorHelper {
    public static hU CreateException(EvdeFen.Sql.ErrorRecord record) {
      // Passing null as the exception means both the code and the message come only from the
      // record.
      hU result = new CustomBehaviorException(ErrorBehaviorHelper.GetExceptionCode(record, null), ErrorBehaviorHelper.GetExceptionMessage(record, null));
      return result;
    }
    public static bool IsCustomBehavior(hU exception) {
      bool skip = !(exception is EvdeFen.Sql.DriverException);
      bool result;
      if (!skip) {
        EvdeFen.Sql.DriverException driverException = (EvdeFen.Sql.DriverException)exception;
        result = driverException.GetBehavior() is CustomErrorBehavior;
      } else {
        result = (exception is CustomBehaviorException);
      }
      return result;
    }
  }
}
