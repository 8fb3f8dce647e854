using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class AccountSettingsOperation: OperationBase, Um {
      
      public void tD(dFT cp) {
         l = cp;
         try {
            this.Run(l.WW());
         } catch (Exception e) {
            throw new HZ(GO.JA(e));
         }
      }

      /// <summary>
      /// A connection test: any authenticated account settings request counts as success.
      /// </summary>
      private void Run(dSB targetResult) {
            
         this.n();
         string sURL = "https://api.twitter.com/1.1/account/settings.json";
         dcZ args = new dcZ();

         dp httpr = new dp(targetResult);
         pS rscr = new pS(httpr);

         string strResponse = this.n(rscr, httpr, targetResult, "GET", sURL, args, null);

         V(strResponse, "/json", rscr.U());
      }

      public string tp() {
      
         string language = "";
         return language;
      }
   }
}
