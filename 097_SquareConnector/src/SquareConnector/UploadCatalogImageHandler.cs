/*
 * Uploads a catalog image as a multipart/form-data POST with two parts, one holding the image
 * bytes and one holding a JSON request. The image comes either from an ImageFile path, whose
 * extension decides the MIME type, or from a stream:Content stream in the context.
 * BuildRequestJson turns the operation's parameters into the JSON part. The reply is read through
 * a ResponseHandlerAdapter at /json/image, which calls HandleResponse to add ImageId, ImageUrl and
 * Success to the row.
 */
using System;
using System.IO;

namespace SquareConnector{
	internal class UploadCatalogImageHandler:IOperationHandler,IRequestHandler	{

		private RequestContext context;
		private ResultRow parameters;

		public string GetBody(){
			string body="";
			return body;
		}

		public void Execute(RequestContext context){
			this.context=context;
			this.parameters=context.Hz();
			KeywordRegistry.Hr(context.Hc(),parameters,false);
			string url=context.Hv("BASE_API_URL")+"catalog/images";
			string imageFile=context.Hv("ImageFile");
			string requestJson=this.BuildRequestJson();
			string boundary="XUlPV_AtI1-uGU0dtt-ebGl0zL9pZudYnaI8t6v";
			string contentType="multipart/form-data; boundary="+boundary;
			MultipartWriter multipart=new MultipartWriter();
			string mimeType=null;
			string fileName="";
			StreamValue content=(StreamValue)(context.Hy("stream:Content"));
			// At least one source is required. If both are given, ImageFile wins, because content
			// is replaced below.
			if(KeywordRegistry.mK(imageFile) && content==null){
				throw new ConnectorWrapperException("ImageFile or Content is required.");
			}
			ConnectionWrapper connection=(ConnectionWrapper)this.context.Hy("connection");
			// The MIME type is looked up only for a file path; a stream alone leaves fileName
			// empty and mimeType null in the part header.
			if(!KeywordRegistry.mK(imageFile)){
				connection.V(fB.n,"CreateCatalogImage");
				content=(StreamValue)Bs.f(context,imageFile,2);
				try{ 
					fileName=KeywordRegistry.Y(imageFile);
					mimeType=GetImageMimeType(fileName);
				}catch(System.Exception e){
					throw new ConnectorException("500",KeywordRegistry.Yt(e));
				} 
				// An extension outside jpeg, jpg, pjpeg, png and gif stops the upload before
				// anything is sent.
				if(KeywordRegistry.mK(mimeType)){
					throw ErrorFactory.s("500","Supported File Types are JPEG, PJPEG, PNG and GIF",new object[0]);
				}
			}
			byte[] imageBytes=KeywordRegistry.l(content);
			// The parts go out in this order: file part, then request JSON part, then the closing
			// boundary, and each boundary line is preceded by CRLF.
			string header="\r\n--"+boundary+"\r\nContent-Disposition: form-data; name=\"file\"; filename=\""+fileName+"\";\r\nContent-Type: "+mimeType+"\r\n\r\n";
			string footer="\r\n--"+boundary+"--\r\n";
			byte[] headerBytes=KeywordRegistry.Yl(header);
			multipart.M(headerBytes,0,headerBytes.Length);
			multipart.M(imageBytes,0,imageBytes.Length);
			header="\r\n--"+boundary+" \r\nContent-Disposition: form-data; name=\"request\"\r\n\r\n";
			headerBytes=KeywordRegistry.Yl(header);
			byte[] jsonBytes=KeywordRegistry.Yl(requestJson);
			byte[] footerBytes=KeywordRegistry.Yl(footer);
			multipart.M(headerBytes,0,headerBytes.Length);
			multipart.M(jsonBytes,0,jsonBytes.Length);
			multipart.M(footerBytes,0,footerBytes.Length);
			HttpRequest request=new HttpRequest(parameters,connection.GetLogger());
			HttpRequestSender sender=new HttpRequestSender(request);
			request.vz(url);
			request.gX(contentType);
			sender.m(multipart.Y());
			request.gB("Bearer "+parameters.HX("token"));
			request.z("Accept","*/*");
			request.z("Square-Version","2019-06-12");
			string response=new JsonSerializer().D(sender);
			ResponseHandlerAdapter handler=new ResponseHandlerAdapter(context);
			handler.BL(this);
			// Rows are taken from /json/image in the reply.
			handler.W(response,"/json/image");
		}

		public void HandleResponse(RequestContext context){
			ResultRow row=context.Hm();
			row.Bm("ImageId",row.HX("id"));
			row.Bm("ImageUrl",row.HX("image_data_url"));
			row.Bm("Success","true");
			context.AJ();
		}

		public void OnResponse(ResultList<ResultRow> results){
		}		

		private string BuildRequestJson(){
			JsonBuilder json=new JsonBuilder();
			EvdeFen.Sql.SpParameterInfo[] paramInfos=TypeMapper.W(context,context.Hv("operationname"));
			// Every body carries an idempotency key, type IMAGE, and an id formed by prefixing '#'
			// to a KeywordRegistry.U value.
			json.i("/json/idempotency_key",KeywordRegistry.U(),FieldTypes<FieldType>.A);
			json.i("/json/image/type","IMAGE",FieldTypes<FieldType>.A);
			json.i("/json/image/id","#"+KeywordRegistry.U(),FieldTypes<FieldType>.A);
			foreach(EvdeFen.Sql.SpParameterInfo paramInfo in paramInfos){
				string name=paramInfo.GetParameterName();
				string value=parameters.HX(name);
				string internalName=paramInfo.GetExtraInfo("other:internalName");
				// ImageFile is skipped because it travels as the file part rather than inside the
				// JSON.
				if(!KeywordRegistry.mK(value) && !KeywordRegistry.vX(name,"ImageFile")){
					// A comma-separated value becomes a JSON string array: "a,b" builds
					// ["a","b",], and the trailing comma is removed before the closing ']'.
					if(KeywordRegistry.vh(paramInfo.GetExtraInfo("other:isarray"),false)){
						string[] items=KeywordRegistry.oU(value,",");
						StringAccumulator array=new StringAccumulator("[");
						foreach(string item in items){
							array.AF("\"").AF(item).AF("\"").AF(",");
						}
						if(array.AA(",")>-1){
							array.Ap(array.V()-1);
						}
						array.AF("]");
						json.i("/json/"+internalName,array.ToString(),FieldTypes<FieldType>.c);
					}else if(KeywordRegistry.vh(paramInfo.GetExtraInfo("other:aggregate"),false)){
						// Aggregate parameters go through json.Y(true) and json.x with the raw
						// value instead of the typed i call.
						json.Y(true);
						json.x("/json/"+internalName,value);
					}else{
						json.i("/json/"+internalName,value,TypeMapper.ok(paramInfo.GetDataType(),FieldTypes<FieldType>.A));
					}
				}
			}
			string body=json.ToString();
			return body;
		}

		/// <summary>
		/// The value of KeywordRegistry.r with all dots removed is looked up in a fixed table, and
		/// a key missing from it yields null.
		/// </summary>
		public static string GetImageMimeType(string fileName){
			string mimeType=null;
			string extension=KeywordRegistry.r(fileName);
			extension=extension.Replace(".","");
			SettingsDictionary mimeTypes=new SettingsDictionary();
			mimeTypes.a("jpeg","image/jpeg");
			mimeTypes.a("jpg","image/jpeg");
			mimeTypes.a("pjpeg","image/jpeg");
			mimeTypes.a("png","image/png");
			mimeTypes.a("gif","image/gif");
			if(mimeTypes.ContainsKey(extension)){
				mimeType=mimeTypes.W(extension).ToString();
			}
			return mimeType;
		}

		public UploadCatalogImageHandler(){
		}
    }
}
