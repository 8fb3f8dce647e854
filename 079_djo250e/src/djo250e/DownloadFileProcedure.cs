/*
 * Downloads one remote file through a connection made by FileProcedureHelper.CreateConnection and
 * sends its bytes to one of three targets, tried in order: a local file named by LocalPath, a
 * caller's stream given as OutputStream, or an in-memory buffer whose text is returned as
 * FileData. The remote path is the Path input joined to connection.e() with yMI.a. A failing
 * transfer goes to FileProcedureHelper.HandleError; otherwise FileData, when buffered, and the
 * success flag are written to the query.
 */
using System;
using System.IO;
using EvdeFen.Sql;

namespace djo250e {
  internal class DownloadFileProcedure : ProcedureBase {
    private readonly SpParameterInfo pathParam;
    private readonly SpParameterInfo localPathParam;
    private readonly SpParameterInfo outputStreamParam;
    private readonly SpParameterInfo fileDataParam;
    private readonly SpParameterInfo successParam;
    private readonly SpParameterInfo errorParam;

    public DownloadFileProcedure(ID connectionInfo, SchemaInfo schema) : base(connectionInfo, schema, "DownloadFile", "Download a file.") {
      pathParam = b("Path", "IN", false, true, "string", "The full path of the file to download. Relative to the path provided in the URI connection property.");
      localPathParam = F("LocalPath", "IN", true, false, "string", "The absolute path where the file will be saved.", TextUtil.he(new string[] { "IsPath", "true" }));
      outputStreamParam = F("OutputStream", "IN", true, false, "binary", "An instance of an output stream where file data is written to. Used only if LocalPath is not set.", TextUtil.he(new string[] { "StreamOutput", "true" }));
      fileDataParam = b("FileData", "RESULT_COLUMN", true, true, "string", "The file data encoded as BASE64. Returns a value only if LocalPath and OutputStream inputs are empty.");
      successParam = F();
      errorParam = M();
    }

    /// <summary>
    /// The target is chosen and passed to connection.a before connection.v() opens the session. The
    /// session's IK() and the target's release call sit in finally blocks, so they run even when
    /// HandleError returns early.
    /// </summary>
    public override void lAl(OperationContext query) {
      FileProcedureHelper helper = new FileProcedureHelper(query, k, this);
      ynO connection = FileProcedureHelper.CreateConnection(query, k);
      string relativePath = yMI.e(helper.GetString(pathParam));
      string remotePath = yMI.a(connection.e(), relativePath);
      StorageEntry remoteFile = new StorageEntry(connection.O(), remotePath, true);
      yVx target;
      QzO buffer;
      yVx localFile = OpenLocalFile(helper);
      // LocalPath wins over OutputStream. GetOutputStream is consulted only when OpenLocalFile
      // returns null, and the buffer is used only when both return null.
      if (localFile != null) {
        target = localFile;
        buffer = null;
      } else {
        yVx outputStream = GetOutputStream(helper);
        if (outputStream != null) {
          target = outputStream;
          buffer = null;
        } else {
          buffer = new QzO();
          target = yVu.u(buffer, yVC.t);
        }
      }

      connection.a(target);
      IFileStore session = connection.v();
      try {
        try {
          session.VW(remoteFile);
        } catch (Exception ex) {
          // HandleError either rethrows or records the error with a false success flag. The return
          // then skips FileData and the success write, but the finally blocks still run.
          helper.HandleError(successParam, errorParam, ex);
          return;
        }
      } finally {
        try {
          session.IK();
        } finally {
          // Targets opened here get IK(), and an IOException from it is logged. These are the
          // local file and the buffer wrapper. A caller's OutputStream only gets rC(), and its
          // IOException is dropped.
          if (ReferenceEquals(target, localFile) || buffer != null) {
            try {
              target.IK();
            } catch (IOException ex) {
              k.GetLogger().Log(3, xz.Qx, ex);
            }
          } else {
            try {
              target.rC();
            } catch (IOException) {
            }
          }
        }
      }

      // Only the buffered case yields FileData, and it is read after IK() has run on the wrapper.
      if (buffer != null) {
        string fileData = TextUtil.hp(buffer.L());
        helper.SetOutput(fileDataParam, fileData);
      }

      helper.SetSuccess(successParam, true);
    }

    private yVx OpenLocalFile(FileProcedureHelper helper) {
      string localPath = helper.GetString(localPathParam);
      if (TextUtil.jY(localPath)) {
        return null;
      } else {
        k.t(VS.t, this.rV().GetProcedureName());

        try {
          return yVu.M(localPath, true);
        } catch (FileNotFoundException ex) {
          throw yw.P(ex);
        }
      }
    }

    private yVx GetOutputStream(FileProcedureHelper helper) {
      object value = helper.GetObject(outputStreamParam);
      // A null OutputStream leads to the in-memory buffer. Any object that is not a QVS is
      // rejected.
      if (value == null) {
        return null;
      } else if (value is QVS) {
        return yVu.N(value, true);
      } else {
        throw yw.N(new ErrorRecord("Invalid object provided for output stream!"));
      }
    }
  }
}
