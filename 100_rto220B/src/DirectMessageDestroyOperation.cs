using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class DirectMessageDestroyOperation: OperationBase, ITwitterOperation 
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
            
         // Deletes one direct message event by id. The API returns no rows, so a success is
         // reported as one affected row.
         this.n();
         V("id");
         string sId = TextHelpers.lD(b("id").Trim());
            string sURL = "https://api.twitter.com/1.1/direct_messages/events/destroy.json";
      	 OrderedNameMap args = new OrderedNameMap();
         args.P("id", sId);

         RequestSettings httpr = new RequestSettings(targetResult);
         HttpRequestClient rscr = new HttpRequestClient(httpr);
         this.n(rscr, httpr, targetResult, "DELETE", sURL, args, null);

         l.lA("@affectedrows", "1");

         l.Wx();
      }

      public string tp() {
      
         string language = "";
         return language;
      }
   }
}
