using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class DirectMessageListOperation: OperationBase, ITwitterOperation, IResponseRowHandler 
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
         
         this.n();
         string sURL = "https://api.twitter.com/1.1/direct_messages/events/list.json";
      	OrderedNameMap args = new OrderedNameMap();

         if(!TextHelpers.lk(b("min_id"))) {
            args.P("since_id", b("min_id"));
         }

         // A paging cursor takes precedence over max_id, so the two are never sent together.
         if(!TextHelpers.lk(b("nextpagetoken"))) {
            args.P("cursor", b("nextpagetoken"));
         } else if(!TextHelpers.lk(b("max_id"))) {
            args.P("max_id", b("max_id"));
         }

         if(!TextHelpers.lk(b("include_entities"))) {
            args.P("include_entities", b("include_entities"));
         }

	 // The page size is fixed at 50 per request.
	 args.P("count", "50");

         RequestSettings httpr = new RequestSettings(targetResult);
         HttpRequestClient rscr = new HttpRequestClient(httpr);

         string strResponse = this.n(rscr, httpr, targetResult, "GET", sURL, args, null);

         this.H(strResponse, "/json/events", rscr.U(), this);
      }

      public string tp() {
      
         string language = "";
         return language;
      }
      /// <summary>
      /// Called back for each row, where it commits the row.
      /// </summary>
      public void k(OperationContext cp) {
         cp.Wx();
      }
      public void s(paJ<NamedValueItem> p0) {
      }
   }
}
