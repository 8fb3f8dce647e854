using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class DirectMessageDestroyOperation: OperationBase, Um 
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
            
         // Deletes one direct message event by id. The API returns no rows, so a success is
         // reported as one affected row.
         this.n();
         V("id");
         string sId = GO.lD(b("id").Trim());
            string sURL = "https://api.twitter.com/1.1/direct_messages/events/destroy.json";
      	 dcZ args = new dcZ();
         args.P("id", sId);

         dp httpr = new dp(targetResult);
         pS rscr = new pS(httpr);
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
