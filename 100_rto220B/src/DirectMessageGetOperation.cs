using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class DirectMessageGetOperation: OperationBase, Um 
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
         
         // Fetches one direct message event by id. include_entities is passed on only when it is
         // set.
         this.n();
         V("id");
         string sId = GO.lD(b("id").Trim());
         string sURL = "https://api.twitter.com/1.1/direct_messages/events/show.json";
      	dcZ args = new dcZ();
            
         args.P("id", sId);

         if(!GO.lk(b("include_entities"))) {
            args.P("include_entities", b("include_entities"));
         }

         dp httpr = new dp(targetResult);
         pS rscr = new pS(httpr);

         string strResponse = this.n(rscr, httpr, targetResult, "GET", sURL, args, null);

         V(strResponse, "/json/event", rscr.U());
      }

     public string tp() {
      
         string language = "";
         return language;
      }
   }
}
