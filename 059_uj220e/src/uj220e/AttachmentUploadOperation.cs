using System;
using System.IO;

namespace uj220e {
	/// <summary>
	/// Uploads one file as an attachment to a task and, on HTTP 200, hands the JSON under
	/// /json/data to a row builder that calls back into this class.
	/// </summary>
	internal class AttachmentUploadOperation : IPipelineOperation, LO
	{
		public void Da(LWT item)
		{
            string apiUrl = "https://app.asana.com/api/1.0/tasks/{0}/attachments";
			LjC requestBody = new LjC();
            string taskId = "";
            string content = null;
			string filePath, filename;
            string boundary = "------content";
            LsM additionalProps = item.jL();
            uQ.QJ(item.jj(), additionalProps, false);
            LWX contentStream = (LWX)item.jG("stream:content");

            taskId = item.jC("TaskId");
            filePath = item.jC("FilePath");

            apiUrl = uQ.fH(apiUrl, taskId);

            // A FilePath takes precedence; otherwise a supplied content stream is used, and then a
            // "name" property is mandatory so the multipart part still has a file name.
            if(!uQ.Qk(filePath)) { 
                contentStream = (LWX)yW.s(item, filePath, 2);
            }
            else {
                if(contentStream != null) {
                    filePath = additionalProps.ji("name");
                    if(uQ.Qk(filePath))
					    throw KRi.A("500", "Column {0} is required to execute this Stored Procedure", new string[]{"Content AND Name"});
			    }
                else {
                    throw KRi.A("500", "Column {0} is required to execute this Stored Procedure", new string[]{"FilePath OR (Content AND Name)"});
                }
            }


            try {
                content = uQ.u(filePath);
            }
            catch(IOException ex) {
                throw new Cb(ex);
            }

            // The content type is derived from the resolved name; an empty result rejects the
            // upload instead of sending an untyped part.
            filename = ContentTypes.X(content);
			if (uQ.Qk(filename))
				throw KRi.A("500", "File format not supported", new string[0]);

            // The body is framed by hand: opening boundary and part headers, raw file bytes, then
            // the closing boundary with its trailing "--".
            string firstbody = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + content + "\"\r\nContent-Type: " + filename + " \r\n\r\n";
			string lastbody = "\r\n--" + boundary + "--\r\n";
            byte[] first = uQ.Cr(firstbody);
			byte[] stream = uQ.y(contentStream);
			byte[] last = uQ.Cr(lastbody);
			requestBody.d(first, 0, first.Length);
			requestBody.d(stream, 0, stream.Length);
			requestBody.d(last, 0, last.Length);

			LX webRequest = new LX(additionalProps);
			webRequest.Z("Bearer " + item.jC("token"));
			webRequest.jy(apiUrl);
			webRequest.ue("multipart/form-data; boundary=" + boundary);
			webRequest.g("*/*");
			RO webResponse = new RO(webRequest);
			webResponse.E(requestBody.o());
			string responseBody = new Ry().J(webResponse, "POST");

            // Any status other than 200 produces no output row and raises nothing here.
            if (webResponse.g() == 200)
			{
				Ly row = new Ly(item);
				row.l(this);
				row.d(responseBody, "/json/data");
			}

		}

		public string De()
		{
			string name = "";
			return name;
		}

		/// <summary>
		/// Renames the returned fields into the driver's columns: gid becomes AttachmentId and name
		/// becomes Filename, then the raw keys are dropped so they are not emitted twice.
		/// </summary>
		public void r(LWT item)
		{
			item.VL("AttachmentId", item.jG().ji("gid"));
			item.jG().Cj("Filename", item.jG().ji("name"));
			item.jG().Cj("Status", "Success");
			item.jG().jr().Remove("gid");
			item.jG().jr().Remove("resource_type");
			item.jG().jr().Remove("name");
			item.jU();
		}
	}

}
