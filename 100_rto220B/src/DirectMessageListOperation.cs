using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class DirectMessageListOperation: OperationBase, Um, dF 
   {
      public void tD(dFT cp) {
        l = cp;
        try {
            this.Run(l.WW());
        } catch (Exception e) {
            throw new HZ(GO.JA(e));
        }
      }
      private void Run(dSB targetResult) {
         
         this.n();
         string sURL = "https://api.twitter.com/1.1/direct_messages/events/list.json";
      	dcZ args = new dcZ();

         if(!GO.lk(b("min_id"))) {
            args.P("since_id", b("min_id"));
         }

         // A paging cursor takes precedence over max_id, so the two are never sent together.
         if(!GO.lk(b("nextpagetoken"))) {
            args.P("cursor", b("nextpagetoken"));
         } else if(!GO.lk(b("max_id"))) {
            args.P("max_id", b("max_id"));
         }

         if(!GO.lk(b("include_entities"))) {
            args.P("include_entities", b("include_entities"));
         }

	 // The page size is fixed at 50 per request.
	 args.P("count", "50");

         dp httpr = new dp(targetResult);
         pS rscr = new pS(httpr);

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
      public void k(dFT cp) {
         cp.Wx();
      }
      public void s(paJ<dSB> p0) {
      }
   }
}
