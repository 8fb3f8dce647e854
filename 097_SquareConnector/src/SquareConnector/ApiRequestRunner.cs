/*
 * Sends one HTTP request to the API on behalf of an operation and turns the JSON reply into rows.
 * SendRequest reads the token, limit, row offset and path-mapping settings from the
 * RequestContext, builds an HttpRequest with a bearer header and JSON content types, and registers
 * this object with the sender so that body chunks reach OnChunk. OnChunk copies each chunk into
 * both the buffer and the writer. After the send, the buffered raw text is checked for
 * table-specific markers and for a top-level cursor. HandleResponse is called back through the
 * ResponseHandlerAdapter unless the caller passes its own IRequestHandler, and it adds paging and
 * flag values to rows. Fields such as limit, pageCount and the two flags are shared between
 * SendRequest and HandleResponse, so one instance serves one request.
 */
using System;
using System.Threading;

namespace SquareConnector{
	internal class ApiRequestRunner :IOperationHandler,IRequestHandler,IParserCallback,IParserSink,IWriterSink	{

		private ResponseHandlerAdapter responseHandler=null;
		private SettingsDictionary responseHeaders;
		/// <summary>
		/// -1 means no limit, and every limit test in HandleResponse is skipped in that case.
		/// </summary>
		private int limit=-1;
		/// <summary>
		/// Incremented by HandleResponse and added to resultsSoFar to give the running position
		/// that is checked against limit and written into the next-link value.
		/// </summary>
		private int pageCount=0;
		private int resultsSoFar=0;
		private string tableName="";
		private BufferWriter buffer=new BufferWriter();
		private StreamWriter writer=null;
		private string nextPageToken=null;
		private bool hasItemizations=false;
		private bool hasCustomerCards=false;

		private System.Exception lastError;

		public void HandleResponse(RequestContext context){
			pageCount+=1;
			// Example: with limit 10 and resultsSoFar 8, the third call gives 3+8=11>10, so
			// nothing is added to that row and neither HK nor AJ is called.
			if(!((pageCount + resultsSoFar > limit) && !(limit == -1))){
				// The link header is examined only when pageCount equals the value from
				// responseHandler.X().FB() and the limit is not yet reached. With limit 10,
				// resultsSoFar 0 and pageCount 4, the limit test passes because 4 is less than 10.
				if((responseHandler.X().FB() == pageCount) && !((limit <= 0 || pageCount + resultsSoFar >= limit) && !(limit == -1))){
					if(responseHeaders.ContainsKey("link")){
						string link=responseHeaders.W("link").ToString();
						if(link.Contains("rel='next'")){
							// The URL between '<' and '>' is stored with the current position
							// after a '|', such as "...|12". SendRequest later splits on '|' and
							// keeps only the part before it.
							string[] parts = KeywordRegistry.oU(KeywordRegistry.oU(link,"<")[1],">");
							context.BJ("rows@next",parts[0]+"|"+(pageCount+resultsSoFar));
						}
					}
				}
				// Because this cursor value is written second, it replaces any link-based
				// rows@next set above.
				string pageToken=context.Hm().HX("v2PageToken");
				if(!KeywordRegistry.mK(pageToken)){
					context.BJ("rows@next",pageToken);
				}
				if(hasItemizations){
					context.BJ("PaymentsHaveItemizations","true");
				}
				if(hasCustomerCards){
					context.BJ("CustomersHaveCards","true");
				}
				// Rows from an operation whose optype matches "sp" go through HK("*") instead of
				// AJ.
				if(KeywordRegistry.vX(context.Hv("optype"),"sp")){
					context.Hm().HK("*");
				}else{
					context.AJ();
				}
			}			
		}

		public void Execute(RequestContext context){
			SendRequest(context,context.Hv("requesttype"),context.Hv("url"),context.Hv("postdata"),null);
		}

		//Authentication, http request (POST,GET,HEAD...), error handling.
		public void SendRequest(RequestContext context,string method,string url,string postData, IRequestHandler handler){
			SettingsDictionary elementMap=new SettingsDictionary();
			string repeatXpath="/json";

			// Used after the send to decide whether the raw response is searched for itemization
			// or card markers.
			tableName=context.Hv("query:table");//get table we are querying from

			string token=context.Hv("token");
			if(KeywordRegistry.mK(token)){
				throw ErrorFactory.s("500","You must provide the OAuth access token. Refer to the help documentation to obtain the access token.",new object[0]);
			}
			// Drops the "|position" suffix that HandleResponse appends to a next-page value.
			string[] urlParts=KeywordRegistry.oU(url,"|");
			url=urlParts[0];
			// Must be created before sender.I runs, because OnChunk writes every body chunk into
			// it.
			writer = new StreamWriter("UTF8", this);
			HttpRequest request=new HttpRequest(context.Hc(),TypeMapper.aQ(context));
			HttpRequestSender sender=new HttpRequestSender(request);
			sender.e(this);
			request.gv("application/json");
			request.gB("Bearer " + token);
			request.gX("application/json");
			
			if(!KeywordRegistry.mK(context.Hv("Timeout"))){
				request.z("Timeout",context.Hv("Timeout"));
			}
			request.vz(url);
			if(url.IndexOf("/v2/")>-1){
				request.z("Square-Version","2019-06-12");
			}
			responseHandler=new ResponseHandlerAdapter(context);

			// When the caller supplies a handler, that handler receives the rows and this class's
			// HandleResponse paging logic does not run.
			if(handler!=null){
				responseHandler.BL(handler);
			}else{
				responseHandler.BL(this);
			}
			responseHandler.x(true);
			
			if(!KeywordRegistry.mK(context.Hv("xpath"))){
				repeatXpath=context.Hv("xpath");
			}
			// Only GET and POST get the limit, offset, element-map and aggregate setup. Other
			// methods parse with an empty element map and the default or xpath repeat path.
			if((method.Equals("GET") || method.Equals("POST"))){
				SettingsDictionary aggregateMap=new SettingsDictionary();
				if(!KeywordRegistry.mK(context.Hv("limit"))){
					limit=int.Parse(context.Hv("limit"));
				}
				if(!KeywordRegistry.mK(context.Hv("resultsSoFar"))){
					this.resultsSoFar=int.Parse(context.Hv("resultsSoFar"));
				}
				responseHandler.Bg(false);
				responseHandler.r(false);
				responseHandler.BF("json");
				if(!KeywordRegistry.mK(context.Hv("SubRepeatElement")))
					responseHandler.h(context.Hv("SubRepeatElement"));
				for(int i=0;i<context.Hd("elementmap:path");i++){
					elementMap.a(context.uz("elementmap:path",i),context.uz("elementmap:name",i).ToLower());
				}
				for(int i=0;i<context.Hd("aggregatexpaths");i++){
					aggregateMap.a(context.uz("aggregatexpaths",i).ToLower(),context.uz("aggregatenames",i).ToLower());
				}
				// Added after the user's paths so that the response cursor always reaches rows as
				// v2PageToken, which HandleResponse copies to rows@next.
				elementMap.a("/json/cursor","v2PageToken"); // this maps json/cursor to v2PageToken
				responseHandler.By(aggregateMap);

				if(!KeywordRegistry.mK(context.Hv("repeatElementXpath"))){
					repeatXpath=context.Hv("repeatElementXpath");
				}
			}
			if(method.Equals("POST")){
				request.gX("application/json");
				sender.c(postData);
			}else if(method.Equals("PUT")){
				request.gX("application/json");
				sender.c(postData);
			}
			try{
				responseHandler.b(elementMap,repeatXpath,true);
				// Body bytes arrive through OnChunk during this call, so buffer holds the whole
				// raw response when M() is read.
				sender.I(method);

				string rawResponse=buffer.M();

				// Both flags are read by HandleResponse, which marks each row it handles.
				hasItemizations=KeywordRegistry.vX(tableName,"paymentitemizations") && rawResponse.Contains("itemization_type");
				hasCustomerCards=KeywordRegistry.vX(tableName,"CustomerCards") && rawResponse.Contains("card_brand");

				responseHeaders=sender.F();

				responseHandler.b();

				// a page that gives no row still carries the cursor of the next one
				nextPageToken=rawResponse.TrimStart().StartsWith("{") ? (string)Newtonsoft.Json.Linq.JObject.Parse(rawResponse)["cursor"] : null;
				// If no row has reached HandleResponse yet (pageCount is still 0), the cursor is
				// handed to the PageProvider so paging can continue past an empty page.
				if(this.pageCount==0 && !KeywordRegistry.mK(nextPageToken)){
					((PageProvider)(context.Hy("PageProvider"))).gz(nextPageToken); 
				}
			}catch(ConnectorException){
				if(!(method.Equals("GET") && sender.t() == 404)){
					throw;
				}
			}finally{
				// Runs whether the send succeeded or failed.
				sender.o();
			}
		}

		public void OnResponse(ResultList<ResultRow> results){
		}

		public void OnIntString(int code,string text){
		}

		public void OnNamedIntPair(string name,int value,string text){
		}

		public void OnIntStringPair(int code,string text){
		}

		public void OnIntValue(int value){
		}

		public void OnIntNamed(int code,string name){
		}

		public void OnHeader(string name,string value){
			// Only the content-type header is acted on, and its value is passed to the response
			// handler.
			if(KeywordRegistry.vX(name,"content-type")){
				responseHandler.k(value);
			}
		}

		public void OnIntNamedPair(int code,string name,string value){

		}

		public void OnBoolArray(string name,bool[] flags){

		}

		public void OnDateValue(string first,string second,string third,string fourth,string fifth,bool flag){

		}

		public void OnBinaryValue(byte[] data,string first,string second,string third,bool[] flags){

		}

		public void OnStringValue(string value){

		}

		public void OnIntOnly(int value){

		}

		public void OnNamedIntTriple(string name,int value,string text){

		}

		public void OnChunk(int kind,long position,int length,byte[] data){
			// Only chunks of kind 1 are kept. A failure while storing them is saved in lastError
			// instead of being thrown.
			if(kind==1){
				try{
					buffer.a(data);
					writer.C(data,0,data.Length);
				}catch(System.Exception e){
					lastError=e;
				}
			}
		}

		public string GetBody(){
			string body=null;
			return body;
		}

		public void WriteChars(char[] chars,int offset,int count){
			responseHandler.l(chars,offset,count);
		}

		public ApiRequestRunner(){
		}
    }
}
