using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;

namespace rto220B {
	class AccountSettingsOperation: OperationBase, ITwitterOperation {
      
      public void tD(OperationContext cp) {
         l = cp;
         try {
            this.Run(l.WW());
         } catch (Exception e) {
            throw new OperationException(TextHelpers.JA(e));
         }
      }

      /// <summary>
      /// A connection test: any authenticated account settings request counts as success.
      /// </summary>
      private void Run(NamedValueItem targetResult) {
            
         this.n();
         string sURL = "https://api.twitter.com/1.1/account/settings.json";
         OrderedNameMap args = new OrderedNameMap();

         RequestSettings httpr = new RequestSettings(targetResult);
         HttpRequestClient rscr = new HttpRequestClient(httpr);

         string strResponse = this.n(rscr, httpr, targetResult, "GET", sURL, args, null);

         V(strResponse, "/json", rscr.U());
      }

      public string tp() {
      
         string language = "";
         return language;
      }
   }
}
