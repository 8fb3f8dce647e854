/*
 * Uploads a file as an attachment to the record named by TableName and TableSysId. The content
 * comes from LocalPath when it is set and otherwise from the stream:content stream. The file name
 * comes from FileName or, if that is empty, from LocalPath. SetResultPaths maps the result columns
 * from /json/result, and the settings are stored as OpSettings before the request is created and
 * sent with UPLOAD.
 */
namespace App.Data {
    using System;
    using EvdeFen.Sql;

    internal class UploadAttachmentOperation : IRecordSink {
        public void AK(IListingContext op)
        {
            string tabName = op.EC("TableName");
            string tabsysid = op.EC("TableSysId");
            // Both table inputs are checked before any content is read, so a missing one fails
            // without touching the file or the stream.
            if (KeywordValidator.GC(tabName) || KeywordValidator.GC(tabsysid))
            {
                throw ErrorFactory2.CreateException("",
                        KeywordValidator.PO("The following inputs are required: {0}",
                                "TableName, TableSysId."));
            }
            string file = op.EC("LocalPath");
            StreamParameter input = (StreamParameter)op.EZ("stream:content");
            NativeDataConnection conn = (NativeDataConnection)op
                    .EZ("connection");
            if (!KeywordValidator.GC(file))
            {
                conn.Y(dd.blr, "UploadAttachment");
            }
            string uri = op.EC("BaseUrl");
            // The upload URL keeps BaseUrl up to the first /table, so a BaseUrl ending in
            // /api/now/table/incident becomes /api/now/attachment/upload.
            uri = StringSlicer.N(uri, 0,
                        uri.IndexOf("/table"))
                    + "/attachment/upload";
            byte[] content;
            // LocalPath takes precedence over a supplied stream. If neither is given, the error
            // names both inputs.
            if (!KeywordValidator.GC(file))
            {
                content = (byte[])zG.t(op, file,
                        2);
            }
            else if (input != null)
            {
                content = KeywordValidator.D(input);
            }
            else
            {
                throw ErrorFactory2.CreateException("",
                        KeywordValidator.PO("One of the following inputs is required: {0}",
                                "LocalPath, Content."));
            }
            iAy settingsObj = new iAy();
            settingsObj
                    .D("/json/result");
            SetResultPaths(settingsObj);
            op.VC("OpSettings", settingsObj);
            ServiceNowRequest requestMgr = new ServiceNowRequest(op, new iAq(op,
                            true));
            requestMgr.e("", uri);
            Ud param = requestMgr.y;
            param.U("table_name", tabName); //$NON-NLS-1$
            param.U("table_sys_id", tabsysid); //$NON-NLS-1$
            string filename = ResolveFileName(op.EC("FileName"), file);
            // The file name is checked only after the content has been read, so a missing name
            // still fails at this later point.
            if (KeywordValidator.GC(filename))
            {
                throw ErrorFactory2.CreateException("",
                        KeywordValidator.PO("{0} is required.", "FileName"));
            }
            param.w("uploadFile", filename, //$NON-NLS-1$
                    content);
            requestMgr.v("UPLOAD");
        }

        /// <summary>
        /// Determine the file name from the given name or the local path.
        /// </summary>
        /// <param name="fileName">
        ///            - The file name
        /// </param>
        /// <param name="localPath">
        ///            - The local path
        /// </param>
        /// <returns>The file name.</returns>
        private string ResolveFileName(string fileName, string localPath)
        {
            // The name is taken from the path only when FileName is empty and LocalPath is set. An
            // error while doing so leaves the name empty, and AK then reports it as missing.
            if (KeywordValidator.GC(fileName) && !KeywordValidator.GC(localPath))
            {
                try
                {
                    fileName = KeywordValidator
                            .v(localPath);
                }
                catch (Exception)
                {
                }
            }
            return fileName;
        }

        /// <summary>
        /// Set the paths for the fields of the result object.
        /// </summary>
        /// <param name="opSettings">The current operation setting object.</param>
        private void SetResultPaths(iAy opSettings)
        {
            // Each output column maps to its snake_case field under /json/result; for example,
            // SizeBytes comes from /json/result/size_bytes.
            string header = "/json/result/"; //$NON-NLS-1$
            opSettings.t("SysId", header + "sys_id"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("FileName", header + "file_name"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("TableSysId", header + "table_sys_id"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("TableName", header + "table_name"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("DownloadLink", header + "download_link"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("ContentType", header + "content_type"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SizeBytes", header + "size_bytes"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("ChunkSizeBytes", header + "chunk_size_bytes"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("Compressed", header + "compressed"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SizeCompressed", header + "size_compressed"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SysTags", header + "sys_tags"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("ImageHeight", header + "image_height"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("ImageWidth", header + "image_width"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("AverageImageColor", header + "average_image_color"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SysModCount", header + "sys_mod_count"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("Hash", header + "hash"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("State", header + "state"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SysUpdatedBy", header + "sys_updated_by"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SysUpdatedOn", header + "sys_updated_on"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SysCreatedBy", header + "sys_created_by"); //$NON-NLS-1$ //$NON-NLS-2$
            opSettings.t("SysCreatedOn", header + "sys_created_on"); //$NON-NLS-1$ //$NON-NLS-2$
        }

        public string sG() {
            string retUrl = null;
            return retUrl;
        }
    }
}
