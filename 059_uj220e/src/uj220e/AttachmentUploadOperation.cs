/*
 * Uploads one file to an Asana task as a multipart/form-data POST and turns a successful JSON
 * reply into a result row. Da takes the task id, file path and token from the pipeline item and
 * accepts one of two sources: a file opened from FilePath, or the item's stream:content with its
 * name taken from the "name" property. It assembles the body by hand around a fixed boundary. On
 * status 200, JsonRowBuilder reads /json/data and calls back r on this object to reshape each row.
 */
using System;
using System.IO;

namespace uj220e {
	internal class AttachmentUploadOperation : IPipelineOperation, IRowWriter
	{
		public void Da(PipelineItem item)
		{
            string apiUrl = "https://app.asana.com/api/1.0/tasks/{0}/attachments";
			RequestBody requestBody = new RequestBody();
            string taskId = "";
            string content = null;
			string filePath, filename;
            string boundary = "------content";
            NamedValues additionalProps = item.jL();
            TextHelpers.QJ(item.jj(), additionalProps, false);
            ContentStream contentStream = (ContentStream)item.jG("stream:content");

            taskId = item.jC("TaskId");
            filePath = item.jC("FilePath");

            apiUrl = TextHelpers.fH(apiUrl, taskId);

            // The error texts spell out the accepted column combinations: FilePath, or Content
            // together with Name.
            if(!TextHelpers.Qk(filePath)) { 
                contentStream = (ContentStream)FileOpener.s(item, filePath, 2);
            }
            else {
                if(contentStream != null) {
                    filePath = additionalProps.ji("name");
                    if(TextHelpers.Qk(filePath))
					    throw AsanaHandlerErrors.A("500", "Column {0} is required to execute this Stored Procedure", new string[]{"Content AND Name"});
			    }
                else {
                    throw AsanaHandlerErrors.A("500", "Column {0} is required to execute this Stored Procedure", new string[]{"FilePath OR (Content AND Name)"});
                }
            }


            try {
                // I/O failures leave this method as WrappedException.
                content = TextHelpers.u(filePath);
            }
            catch(IOException ex) {
                throw new WrappedException(ex);
            }

            filename = ContentTypes.X(content);
			if (TextHelpers.Qk(filename))
				throw AsanaHandlerErrors.A("500", "File format not supported", new string[0]);

            // In spite of the local names, the value from TextHelpers.u goes into filename= and
            // the value from ContentTypes.X goes into Content-Type.
            string firstbody = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + content + "\"\r\nContent-Type: " + filename + " \r\n\r\n";
			string lastbody = "\r\n--" + boundary + "--\r\n";
            byte[] first = TextHelpers.Cr(firstbody);
			byte[] stream = TextHelpers.y(contentStream);
			byte[] last = TextHelpers.Cr(lastbody);
			// Order matters for the multipart framing: the opening boundary and part headers come
			// first, then the raw bytes, then the closing boundary ending in "--".
			requestBody.d(first, 0, first.Length);
			requestBody.d(stream, 0, stream.Length);
			requestBody.d(last, 0, last.Length);

			RequestHeaders webRequest = new RequestHeaders(additionalProps);
			webRequest.Z("Bearer " + item.jC("token"));
			webRequest.jy(apiUrl);
			webRequest.ue("multipart/form-data; boundary=" + boundary);
			webRequest.g("*/*");
			HttpExchange webResponse = new HttpExchange(webRequest);
			webResponse.E(requestBody.o());
			string responseBody = new ExchangeSender().J(webResponse, "POST");

            // Any other status code adds no row here.
            if (webResponse.g() == 200)
			{
				JsonRowBuilder row = new JsonRowBuilder(item);
				row.l(this);
				row.d(responseBody, "/json/data");
			}

		}

		public string De()
		{
			string name = "";
			return name;
		}

		public void r(PipelineItem item)
		{
			// gid and name are read before their keys are removed. The row keeps AttachmentId,
			// Filename and Status instead of the raw fields.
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
