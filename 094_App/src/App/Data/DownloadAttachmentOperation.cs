/*
 * Downloads the attachment with the given SysId and delivers it in one of three ways: to the file
 * at LocalPath, to a caller-supplied stream:FileStream, or, when there is neither, as FileData in
 * the result row. A LocalPath overrides a supplied stream, and only a stream opened here is closed
 * afterwards.
 */
namespace App.Data {
    using System;
    using System.IO;
    using EvdeFen.Sql;

    internal class DownloadAttachmentOperation : IRecordSink {
        public void AK(IListingContext op)
        {
            string sysId = op.EC("SysId");
            if (KeywordValidator.GC(sysId))
            {
                throw ErrorFactory2.CreateException("", KeywordValidator.PO(
                        "{0} is required.", "SysId"));
            }
            string localPath = op.EC("LocalPath");
            StreamParameter refFileStream = (StreamParameter)op.EZ("stream:FileStream");
            bool shouldDispose = false;
            NativeDataConnection conn = (NativeDataConnection)op.EZ("connection");
            if (!KeywordValidator.GC(localPath))
            {
                conn.Y(dd.blr,
                        "DownloadAttachment");
                // Any failure while preparing or opening the path, whatever its cause, is reported
                // as the absolute-path LocalPath message.
                try
                {
                    if (!KeywordValidator.vy(localPath)
                            && !KeywordValidator.J(localPath))
                    {
                        new hOh(localPath).S();
                    }
                    refFileStream = (StreamParameter)zG
                            .x(op, localPath, 2, false);
                    shouldDispose = true;
                }
                catch (Exception)
                {
                    throw ErrorFactory2.CreateException("", //$NON-NLS-1$
                            "LocalPath must be an absolute path that includes the file name.");
                }
            }
            string uri = op.EC("BaseUrl");
            // The attachment URL keeps BaseUrl up to the first /table, so a BaseUrl ending in
            // /api/now/table/incident becomes /api/now/attachment/{SysId}/file.
            uri = StringSlicer.N(
                    uri, 0,
                        uri.IndexOf("/table"))
                        + "/attachment/" + sysId + "/file";
            ServiceNowRequest requestMgr = new ServiceNowRequest(op);
            requestMgr.t(uri);
            if (refFileStream != null)
            {
                requestMgr.n.kB(refFileStream);
            }
            requestMgr.y = new Ud(requestMgr.n);
            
            hF target = new hF();
            requestMgr.y.U(target);
            requestMgr.y.b();
            if (refFileStream == null)
            {
                op.Vu("FileData", KeywordValidator.GE(target.e()));
            }
            op.Vu("Success", KeywordValidator.vE(true));
            op.us();
            // Errors while closing the stream opened here are ignored; by this point the result
            // row has already been emitted.
            if (shouldDispose)
            {
                try
                {
                    refFileStream.EZ();
                }
                catch (Exception)
                {
                }
            }
        }
        public string sG() {
            string retUrl = null;
            return retUrl;
        }
    }

}
