using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class DirectMessageGetOperation: OperationBase, ITwitterOperation 
   {
      public void tD(OperationContext cp) {
        l = cp;
        try {
            	this.Run(l.WW());
        } catch (Exception e) {
            	throw new OperationException(TextHelpers.JA(e));
        }
      }
      private void Run(NamedValueItem targetResult) {
         
         // Fetches one direct message event by id. include_entities is passed on only when it is
         // set.
         this.n();
         V("id");
         string sId = TextHelpers.lD(b("id").Trim());
         string sURL = "https://api.twitter.com/1.1/direct_messages/events/show.json";
      	OrderedNameMap args = new OrderedNameMap();
            
         args.P("id", sId);

         if(!TextHelpers.lk(b("include_entities"))) {
            args.P("include_entities", b("include_entities"));
         }

         RequestSettings httpr = new RequestSettings(targetResult);
         HttpRequestClient rscr = new HttpRequestClient(httpr);

         string strResponse = this.n(rscr, httpr, targetResult, "GET", sURL, args, null);

         V(strResponse, "/json/event", rscr.U());
      }

     public string tp() {
      
         string language = "";
         return language;
      }
   }
}
