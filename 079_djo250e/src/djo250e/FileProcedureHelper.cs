/*
 * Shared input, output and error handling for the file procedures. GetString and GetObject read
 * parameter values from the OperationContext and reject a missing required one. SetOutput and
 * SetSuccess write results. HandleError either rethrows an exception or logs it and reports it
 * with a false success flag. CreateConnection builds a ynO from the query's request settings.
 */
using System;
using EvdeFen.Sql;

namespace djo250e {
  internal class FileProcedureHelper {
    private readonly OperationContext query;
    private readonly ID connectionInfo;
    private readonly GQM procedure;

    public FileProcedureHelper(OperationContext query, ID connectionInfo, GQM procedure) {
      this.query = query;
      this.connectionInfo = connectionInfo;
      this.procedure = procedure;
    }

    public string GetString(SpParameterInfo parameter) {
      string name = parameter.GetParameterName();
      string value = query.bj(name);
      // A null value is returned as is for an optional parameter. Only a required parameter with
      // no value throws, and the message names both the parameter and the procedure.
      if (value != null || !parameter.GetIsRequired()) {
        return value;
      } else {
        string code = "";
        string message = "The field {0} is required to have a value in order to execute {1}.";
        object[] args = new object[] { parameter.GetParameterName(), procedure.rV().GetProcedureName() };
        throw QIE.H(code, message, args);
      }
    }

    public object GetObject(SpParameterInfo parameter) {
      string name = parameter.GetParameterName();
      bool streamInput = TextUtil.aO(parameter.GetExtraInfo("StreamInput"), false);
      bool streamOutput = TextUtil.aO(parameter.GetExtraInfo("StreamOutput"), false);
      object value;
      // Parameters flagged StreamInput or StreamOutput in their extra info are read under a
      // "stream:" prefix. For example, OutputStream is looked up as "stream:OutputStream".
      if (!streamInput && !streamOutput) {
        value = query.pD(name);
      } else {
        value = query.pD("stream:" + name);
      }

      if (value != null || !parameter.GetIsRequired()) {
        return value;
      } else {
        string code = "";
        string message = "The field {0} is required to have a value in order to execute {1}.";
        object[] args = new object[] { parameter.GetParameterName(), procedure.rV().GetProcedureName() };
        throw QIE.H(code, message, args);
      }
    }

    public void SetOutput(SpParameterInfo parameter, string value) {
      query.Cs(parameter.GetParameterName(), value);
    }

    public void SetSuccess(SpParameterInfo parameter, bool success) {
      query.Cs(parameter.GetParameterName(), TextUtil.jr(success));
      query.Qb();
    }

    public void HandleError(SpParameterInfo successParam, SpParameterInfo errorParam, Exception ex) {
      // Exceptions picked out by these yw checks, and a DriverException with code 327682,
      // propagate instead of being reported through the output parameters.
      if (yw.MN(ex) || yw.S(ex) || yw.x(ex) || yw.y(ex) || yw.i(ex)) {
        throw yw.P(ex);
      }

      DriverException driverException = ex as DriverException;
      if (driverException != null) {
        if (driverException.Code() == 327682) {
          throw driverException;
        }
      }

      string message = TextUtil.rY(ex);
      connectionInfo.GetLogger().Log(3, xz.Qx, ex);
      // The error text is written before SetSuccess, so it is already set when SetSuccess calls
      // query.Qb().
      query.Cs(errorParam.GetParameterName(), message);
      this.SetSuccess(successParam, false);
    }

    public static ynO CreateConnection(OperationContext query, ID connectionInfo) {
      NamedValues request = query.Qr();
      TextUtil.HB(query.QQ(), request, false);
      yMI.J(query, request, connectionInfo);
      ynO connection = new ynO(query, request);
      return connection;
    }

    public static string ResolvePath(string basePath, string path, string prefix) {
      // With no prefix, a path that TextUtil.Ep matches against "/" or "\\" is appended directly
      // to basePath, and any other path is returned unchanged. With a prefix, a matching path gets
      // TextUtil.Ez(path, prefix, ""), and other paths are joined to basePath with yMI.a.
      if (TextUtil.jY(prefix)) {
        if (TextUtil.Ep(path, "/", true) || TextUtil.Ep(path, "\\", true)) {
          return basePath + path;
        } else {
          return path;
        }
      } else if (TextUtil.Ep(path, prefix, true)) {
        return TextUtil.Ez(path, prefix, "");
      } else {
        return yMI.a(basePath, path);
      }
    }
  }
}
