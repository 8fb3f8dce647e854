/*
 * Uploads one file to a file service and records the outcome on the action context. UploadFile
 * checks the inputs and gathers the request parts in `form`: the target folder, a charset hint,
 * the options JSON from BuildOptions, and the file itself from a location, an encoded string or a
 * stream. It then posts them to one of two endpoints, chosen by schema name. ReadUploadResult
 * applies the same schema test to find the new id in the reply. It writes FileId and Success from
 * that id.
 */
using System;
using System.Data.Common;
using System.Transactions;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    internal class FileUploadOperation : HubSpotBatchConnector, IRequestHandler
    {
        public void UploadFile(ActionContext context)
        {
            this.Configure(context);
            string fileLocation = context.Dl("fileLocation");
            string encodedData = context.Dl("encodedFileData");
            DataStream content = (DataStream)context.OU("stream:content");
            string fileName = context.Dl("fileName");
            if (!StringHelper.Qj(fileLocation))
            {
                ((ConnectorBase)this).n.s(CapabilityFlags.j, "UploadFile");
            }

            // Access is needed in every case, and so is at least one file source: a location,
            // encoded data or a stream. The error text shows that FileName is checked later, since
            // only the two non-location sources need it.
            if (StringHelper.Qj(context.Dl("access"))
                || (StringHelper.Qj(fileLocation)
                && StringHelper.Qj(encodedData)
                && content == null))
            {
                throw ErrorFactory2.CreateSqlError("FileLocation or EncodedFileData/Content and FileName, along with the Access level attribute are required when uploading a file.");
            }

            BI form = new BI();
            string folderId = context.Dl("uploadfolderid");
            string folderPath = context.Dl("uploadfolderpath");
            string charsetHunch = context.Dl("charsethunch");
            // folderId takes precedence over folderPath, so at most one of them reaches the form.
            if (!StringHelper.Qj(folderId))
            {
                form.g(folderId).m("folderId");
            }
            else if (!StringHelper.Qj(folderPath))
            {
                form.g(folderPath).m("folderPath");
            }

            if (!StringHelper.Qj(charsetHunch))
            {
                form.g(charsetHunch).m("charsetHunch");
            }

            form.g(this.BuildOptions(context)).m("options");
            // When a location is given, it is used. Otherwise the encoded string is preferred over
            // the content stream. Both of those need an explicit FileName, because there is no
            // path to take one from.
            if (StringHelper.Qj(fileLocation))
            {
                if (StringHelper.Qj(fileName))
                {
                    throw ErrorFactory2.CreateSqlError("FileName is required when setting EncodedFileData or Content.");
                }

                if (!StringHelper.Qj(encodedData))
                {
                    byte[] data = StringHelper.kk(encodedData);
                    form.m(data).j("file", fileName);
                }
                else
                {
                    form.w(content).j("file", fileName);
                }
            }
            else
            {
                if (StringHelper.Qj(fileName))
                {
                    fileName = new FileLocator(fileLocation).w();
                }

                form.o(fileLocation).j("file", fileName);
            }

            // The HubSpotv3 schema posts to /files/v3/files and any other schema posts to
            // /filemanager/api/v3/files/upload. ReadUploadResult makes the matching choice of id
            // path.
            this.dgx = HubSpotQueries.t(true, false) + (StringHelper.oE(((ConnectorBase)this).n.GetSchemaName(), "HubSpotv3") ? "/files/v3/files" : "/filemanager/api/v3/files/upload");
            context.Rb("opsettings", ((ConnectorBase)this).F);
            this.dgz = new RestRequestHandler(context);
            this.dgz.w(null, this.dgx);
            form.k(this.dgz.V);
            try
            {
                this.ReadUploadResult(this.dgz.w("post"));
            }
            catch (ApiException ex)
            {
                // Statuses 401, 403 and 500 are rethrown. Any other failure becomes an ordinary
                // result with Success "false", with the status as ErrorCode and the message as
                // ErrorMessage. For example, a 409 gives ErrorCode 409.
                int status = this.dgz.dir.m();
                if (status != 401 && status != 403 && status != 500)
                {
                    context.RJ("Success", "false");
                    context.RJ("ErrorCode", StringHelper.jm(status));
                    context.RJ("ErrorMessage", StringHelper.kP(ex));
                }
                else
                {
                    throw;
                }
            }

            context.WI();
        }

        /// <summary>
        /// Builds the options JSON text. Access is always written. Overwrite, ttl,
        /// duplicateValidationStrategy and duplicateValidationScope are each written only when
        /// their input fails the Qj test.
        /// </summary>
        private string BuildOptions(ActionContext context)
        {
            Wz options = new Wz();
            options.C(true);
            options.F("/json/access", context.Dl("access"));
            // The overwrite value is lower-cased to match JSON boolean text. A missing overwrite
            // value is not sent.
            if (!StringHelper.Qj(context.Dl("overwrite")))
            {
                options.F("/json/overwrite", context.Dl("overwrite").ToLower());
            }
            string json;
            if (!StringHelper.Qj(context.Dl("timetolive")))
            {
                options.F("/json/ttl", context.Dl("timetolive"));
            }

            if (!StringHelper.Qj(context.Dl("duplicatevalidationstrategy")))
            {
                options.F("/json/duplicateValidationStrategy", context.Dl("duplicatevalidationstrategy"));
            }

            if (!StringHelper.Qj(context.Dl("duplicatevalidationscope")))
            {
                options.F("/json/duplicateValidationScope", context.Dl("duplicatevalidationscope"));
            }

            json = options.ToString();
            return json;
        }

        /// <summary>
        /// The id is read from /json/id for the HubSpotV3 schema, otherwise from the first entry of
        /// /json/objects. Success is the text of a bool taken from the same Qj test on that id.
        /// </summary>
        private void ReadUploadResult(string response)
        {
            string idPath = StringHelper.oE("HubSpotV3", ((ConnectorBase)this).n.GetSchemaName()) ? "/json/id" : "/json/objects/[1]/id";
            tC reader = new tC();
            reader.q(response);
            reader.A();
            reader.hO(idPath);
            string fileId = StringHelper.mx(reader.o(), true);
            this.dgu.RJ("FileId", fileId);
            this.dgu.RJ("Success", (!StringHelper.Qj(fileId)).ToString());
        }

        public string GetEmptyValue()
        {
            string value = null;
            return value;
        }
    }
}
