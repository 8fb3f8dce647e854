/*
 * Uploads one source to a remote path through a connection made by
 * FileProcedureHelper.CreateConnection. The source is LocalPath if given, else the InputStream
 * object, else the bytes TextUtil.hm gives for InputData. The remote path is DestinationPath
 * joined to connection.e() with yMI.a. A failing session.on call goes to HandleError; otherwise
 * the success flag is set to true.
 */
using System;
using System.IO;
using EvdeFen.Sql;

namespace djo250e {
  internal class UploadFileProcedure : ProcedureBase {
    private readonly SpParameterInfo destinationPathParam;
    private readonly SpParameterInfo localPathParam;
    private readonly SpParameterInfo inputStreamParam;
    private readonly SpParameterInfo inputDataParam;
    private readonly SpParameterInfo successParam;
    private readonly SpParameterInfo errorParam;

    public UploadFileProcedure(ID connectionInfo, SchemaInfo schema) : base(connectionInfo, schema, "UploadFile", "Upload file to destination.") {
      destinationPathParam = b("DestinationPath", "IN", false, true, "string", "The full path where the file should be uploaded to. Relative to the path provided in the URI connection property.");
      localPathParam = F("LocalPath", "IN", true, false, "string", "The path of the local file to upload.", TextUtil.he(new string[] { "IsPath", "true" }));
      inputStreamParam = F("InputStream", "IN", true, false, "binary", "An instance of an input stream to read the file content from. Used only if LocalPath is not set.", TextUtil.he(new string[] { "StreamInput", "true" }));
      inputDataParam = b("InputData", "IN", true, false, "string", "Returns a value only if LocalPath and OutputStream inputs are empty.");
      successParam = F();
      errorParam = M();
    }

    public override void lAl(OperationContext query) {
      FileProcedureHelper helper = new FileProcedureHelper(query, k, this);
      ynO connection = FileProcedureHelper.CreateConnection(query, k);
      string relativePath = yMI.e(helper.GetString(destinationPathParam));
      string remotePath = yMI.a(connection.e(), relativePath);
      StorageEntry remoteFile = new StorageEntry(connection.O(), remotePath, true);
      QVS source = OpenInputStream(helper);
      IFileStore session = connection.v();

      // OpenInputStream runs before connection.v(), so a missing or invalid source fails before
      // any session is opened.
      try {
        try {
          session.on(remoteFile, source);
        } catch (Exception ex) {
          helper.HandleError(successParam, errorParam, ex);
          // The return skips the success write, but the finally blocks still run.
          return;
        }
      } finally {
        try {
          session.IK();
        } finally {
          // Only a source opened here from LocalPath gets Qh(), and an IOException from it is
          // logged. A caller's InputStream and the QzF over InputData are left alone. LocalPath is
          // read again with GetString rather than kept from OpenInputStream.
          if (!TextUtil.jY(helper.GetString(localPathParam))) {
            try {
              source.Qh();
            } catch (IOException ex) {
              connection.vp().Log(3, xz.Qx, ex);
            }
          }
        }
      }

      helper.SetSuccess(successParam, true);
    }

    private QVS OpenInputStream(FileProcedureHelper helper) {
      string localPath = helper.GetString(localPathParam);
      // LocalPath takes precedence. InputStream and InputData are read only when TextUtil.jY
      // accepts the LocalPath value.
      if (!TextUtil.jY(localPath)) {
        k.t(VS.t, this.rV().GetProcedureName());

        try {
          return new Qzn(localPath);
        } catch (FileNotFoundException ex) {
          throw yw.P(ex);
        }
      } else {
        object value = helper.GetObject(inputStreamParam);
        if (value != null) {
          // Any non-null object that is not a QVS is rejected rather than falling through to
          // InputData.
          if (value is QVS) {
            return (QVS)value;
          } else {
            throw yw.N(new ErrorRecord("Invalid object provided for input stream!"));
          }
        } else {
          // InputData is decoded by TextUtil.hm; when that gives null and neither LocalPath nor
          // InputStream was given, error 393219 is thrown.
          string inputData = helper.GetString(inputDataParam);
          byte[] data = TextUtil.hm(inputData);
          if (data != null) {
            return new QzF(data);
          } else {
            throw yw.N(new ErrorRecord.Builder().WithMessage("Either LocalPath, InputStream or InputData must be provided!").WithCode(393219).WithSource(ErrorSource.SQL).BuildDefaults());
          }
        }
      }
    }
  }
}
