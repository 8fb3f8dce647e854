using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
namespace rto220B {
	////
	//
	//	Name:		UploadMediaOperation
	//	Remarks:	Tweet With Image
	//
	////
	internal class UploadMediaOperation : OperationBase, ITwitterOperation, IResponseRowHandler {

		private string boundary;
		private bool collectMediaIds;
		private paJ<string> mediaIds;
		
		public void tD(OperationContext processInputs) {
			l = processInputs;
			TwitterDataConnection dc = (TwitterDataConnection) processInputs.WJ("connection");
			dc.g("insert","UploadMedia");

			this.mediaIds = new paJ<string>();
			collectMediaIds=true;

			//check the format and the number of the media files
			//upload the file(or files)
			string[] files = TextHelpers.TY(l.WD("MediaFilePath"), ",");
			ValidateFiles(files);

			//get back the media_id
			//can only have one video or up to four pics
			foreach ( string path in files) {
				var file= new dcO(path);
				if (TextHelpers.vs("mp4", this.GetMediaType(file.V(), true) ) ){
					//twitter has different APIs for uploading videos and images
					UploadVideo(file);
				} else{
					UploadImage(file);
				}
			}
			processInputs.WI().WM("*");
			for (int index = 0; index < this.mediaIds.Jc(); index++) {
				processInputs.WI().Jo("MediaId#" + ( index + 1), this.mediaIds.ll(index));
			}

			processInputs.Wx();

		}

		private void UploadImage(dcO file){

			string format = "{0}";

 			string separator = TextHelpers.TR(format, "XUlPV_AtI1-uGU0dtt-ebGl0zL9pZudYnaI8t6v");

			var body = new ByteBuilder();
			dqB reader = null;

			//read in the file
			byte[] fileBytes = new byte[(int)file.e()];
			try {
				reader = new dqB(file);
				reader.d(fileBytes);
			}catch (System.IO.FileNotFoundException){
				throw ErrorMessages.b("500", "File not found.");
			}catch (System.IO.IOException){
				throw ErrorMessages.b("500", "Could not read the file.");
			}


			string headerFormat = "\r\n--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; \r\nContent-Type: {2}\r\n\r\n";
			string header = TextHelpers.TR(headerFormat, separator, "media", "application/octet-stream");
			string footer = "\r\n--" + separator + "--\r\n";
			byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(header);
			byte[] footerBytes = System.Text.Encoding.UTF8.GetBytes(footer);

			//assemble the multi part request
			body.u(headerBytes, 0, headerBytes.Length);
			body.u(fileBytes, 0, fileBytes.Length);
			body.u(footerBytes, 0, footerBytes.Length);

			byte[] content = body.C();

			RequestSettings connection = new RequestSettings(l.WW());
			connection.om("multipart/form-data; boundary = " + separator);
			HttpRequestClient http = new HttpRequestClient(connection);
			http.X( content);

			SendUpload(http, connection);

		}

		static private string InitCommand  ="INIT";
		private readonly int MaxVideoSize  = 15 *1024 * 1024 ;
		private readonly int ChunkSize  = 2 * 1024 * 1024 ;
		static private string AppendCommand  ="APPEND";
		static private string FinalizeCommand  ="FINALIZE";

		private void UploadVideo(dcO file){

			string format = "{0}";
 			this.boundary = TextHelpers.TR(format,"XUlPV_AtI1-uGU0dtt-ebGl0zL9pZudYnaI8t6v");

			dqB reader = null;
			string[] values;


			//read in the file
			byte[] fileBytes = new byte[(int)file.e()];
			long totalBytes = fileBytes.Length;
			if (totalBytes > MaxVideoSize) {
				throw ErrorMessages.b("500", "Video file can't be longer than: " + MaxVideoSize / 1048576 + "MBytes");
			}
			try {
				reader = new dqB(file);
			}catch (System.IO.FileNotFoundException){
				throw ErrorMessages.b("500", "File not found.");
			}

			String mediaType = GetMediaType(file.V(), false);

			#region INIT phase
			//Initalize upload process & get back the media_id
			NamedValueItem inputs = l.Wc();
			TextHelpers.Cx(l.WW(), inputs, false);
			uploadFields = new OrderedNameMap();
			uploadFields.P("command", InitCommand);
			uploadFields.P("media_type", mediaType);
			uploadFields.P("total_bytes", totalBytes + "");

			//Create Https object
			RequestSettings connection = new RequestSettings(l.WW());
			HttpRequestClient http = new HttpRequestClient(connection);

			//send the INIT request
			SendUpload(http, connection);

			#endregion


			#region APPEND phase
			//send media in segments
			int segmentIndex = 0;
			int offset = 0;
			int bytesRead = 0;
			string mediaId = this.mediaIds.ll(0);

			//a file that fits into one segment is sent as a single segment
			offset += bytesRead;
			long chunkLength = ChunkSize;
			if ((totalBytes - offset) <= ChunkSize) {
				chunkLength = totalBytes;
			}

			byte[] chunk = new byte[(int) chunkLength];

			try {
				ByteBuilder part;
				while ((bytesRead = reader.d(chunk)) > 0) {

					format = "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"";
					values = new string[]{boundary, "command"};
		 			part = new ByteBuilder();

					uploadFields = new OrderedNameMap();
					collectMediaIds=false;

					//create the APPEND string
		 			string header = TextHelpers.TR(format, values);
					format = "\r\n\r\nAPPEND\r\n--{0}\r\nContent-Disposition: form-data; name=\"{1}\""; values = new string[]{boundary, "media_id"};
		 			header += TextHelpers.TR(format, values);
					format = "\r\n\r\n{0}\r\n--{1}\r\nContent-Disposition: form-data; name=\"{2}\""; values = new string[]{mediaId, boundary, "segment_index"};
		 			header += TextHelpers.TR(format, values);
					format = "\r\n\r\n{0}\r\n--{1}\r\nContent-Disposition: form-data; name=\"{2}\"; filename=\"{3}\"; \r\nContent-Type: {4}\r\n\r\n"; values = new string[]{"" + segmentIndex, boundary, "media", file.V(), "application/octet-stream"};
		 			header += TextHelpers.TR(format, values);
					string footer = "\r\n--" + boundary + "--\r\n";


					byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(header);
					byte[] footerBytes = System.Text.Encoding.UTF8.GetBytes(footer);

					//assemble the multi part request
					part.u(headerBytes, 0, headerBytes.Length);	//APPEND request
					part.u(chunk, 0, bytesRead);						//raw video bytes
			   		part.u(footerBytes, 0, footerBytes.Length);			//end request

					byte[] content = part.C();

					http.X(content);

			 		connection.om("multipart/form-data; boundary = " + boundary);

					chunk = new byte[(int) chunkLength];
					segmentIndex++;

					SendUpload(http, connection);

				}

			}catch (System.Exception ex){ throw new OperationException(TextHelpers.JA(ex));}

			#endregion

			//clear the request
			http.X(null);
			connection.om(null);

			#region Finalize phase
			uploadFields = new OrderedNameMap();
			uploadFields.P("command", FinalizeCommand);
			uploadFields.P("media_id", mediaId);
			collectMediaIds=false;
			SendUpload(http, connection);

			#endregion


	}
		private void SendUpload(HttpRequestClient http, RequestSettings connection){

			try {
				string path = "media/upload.json";

				//base url is different for media upload
				string url = uploadBaseUrl + path;
				n();
				string response = u.n(http, connection, l.WW(), "POST",  url, uploadFields, l, false, null, true);
				this.H(response, "/json", http.U(), this);
			}catch (System.Exception ex){ throw new OperationException(TextHelpers.JA(ex));}
		}

		public string tp() {
			string result = null;
			return result;
		}


		public void k(OperationContext processOutputs) {
			NamedValueItem output;
			if (collectMediaIds){
				//each file upload returns a media_id
				output = processOutputs.WI();
				this.mediaIds.Add(output.WA("media_id_string"));
			}
		}

		public void s(paJ<NamedValueItem> ioToBeFetched) {
		}


		private string GetMediaType(string fileName, bool extensionOnly) {
			string result;
			string extension = "";

			int dot = fileName.LastIndexOf('.');
			if (dot > 0) {
				extension = dqa.V(fileName, dot + 1);
			}

			if (extensionOnly) {
				result = extension;
			}else{

				string[] formats = { "mp4", "JPG", "PNG", "GIF", "WEBP" };
				for (int i = 0; i < formats.Length; i++) {
					if (TextHelpers.vs(extension, "mp4")) {
						result = "video/mp4";
						return result;
					}
				}
				result = "image/" + extension;
			}

			return result;
		}

		private bool IsSupportedFormat(string fileName) {
			bool result;
			string extension = "";

			int dot = fileName.LastIndexOf('.');
			if (dot > 0) {
				extension = dqa.V(fileName, dot + 1);
			}

			string[] formats = { "JPG", "PNG", "GIF", "WEBP", "mp4" };
			for (int i = 0; i < formats.Length; i++) {
				if (TextHelpers.vs(formats[i], extension)) {
					result = true;
					return result;
				}
			}
			result = false;
			return result;
		}

		private void ValidateFiles(string[] files) {
			string extension = "";

			if (files.Length == 1 ) {
				if (!IsSupportedFormat(files[0])) {
					throw ErrorMessages.b("500", "Only JPG, PNG, GIF, WEBP, MP4 format are supported!");
				}
			} else if (files.Length > 1) {
				//you can upload up to four image files per tweet
				if (files.Length > 4) {
					throw ErrorMessages.b("500", "Provide up to four images or only one video!");
				}
				int index = 0;
				while (index < files.Length) {
					if (!IsSupportedFormat(files[index])) {
						throw ErrorMessages.b("500", "Only JPG, PNG, GIF, WEBP, MP4 format are supported!");
					}
					extension = GetMediaType(files[index], true);
					if (TextHelpers.vs(extension, "mp4") || TextHelpers.vs(extension, "GIF") ) {
						throw ErrorMessages.b("500", "You may include up to 4 photos or 1 animated GIF or 1 video in a Tweet!");
					}
					index++;
				}
			}
		}
		private string uploadBaseUrl = "https://upload.twitter.com/1.1/" ;
		private OrderedNameMap uploadFields  = new OrderedNameMap();
	}
}
