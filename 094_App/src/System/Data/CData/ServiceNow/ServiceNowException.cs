/*
 * Exception thrown by the provider, carrying an integer code, an error kind and a SQL state
 * alongside the message. The message is prefixed with "[code] ", and the kind and state are also
 * stored in Data under "ErrorKind" and "SqlState".
 */
using System;
using System.Data;
using System.Data.CData.ServiceNow;
using System.Reflection;
using System.Runtime.Serialization;

namespace System.Data.CData.ServiceNow {
  [Serializable()]
  public class ServiceNowException: System.Data.Common.DbException {
    internal int code;
    internal int kind;
    internal string sqlState;

    public ServiceNowException(int code, string message):
      this(code, 0, "", message, null) {
    }

    public ServiceNowException(int code, string message, Exception innerException):
      this(code, 0, "", message, innerException) {
    }

    public ServiceNowException(int code, int kind, string sqlState, string message, Exception innerException):
      base("[" + code + "] " + message, innerException) {

      this.code = code;
      this.kind = kind;
      this.sqlState = sqlState;
      Data["ErrorKind"] = kind;
      Data["SqlState"] = sqlState;
    }

    public string SqlState {
      get {
        string result = sqlState;
        return result;
      }
    }

    /// <summary>
    /// Kind numbers not defined in ExceptionKind map to ExceptionKind.OtherError.
    /// </summary>
    public ExceptionKind Kind {
      get {
        ExceptionKind result;
        if (Enum.IsDefined(typeof(ExceptionKind), kind)) {
          result = (ExceptionKind)kind;
        } else {
          result = ExceptionKind.OtherError;
        }
        return result;
      }
    }

    /// <summary>
    /// Only code is read back under its own name here, matching the single entry that GetObjectData
    /// adds.
    /// </summary>
    protected ServiceNowException(SerializationInfo info, StreamingContext ctxt):
      base(info, ctxt) {

      code = (int)info.GetValue("code", typeof(int));
    }

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      info.AddValue("code", code);
      base.GetObjectData(info, context);
    }
  }
}
