using System;
using System.Security.Cryptography;
using System.Net;
using System.Security.Principal;
using Microsoft.Win32;
using System.Data.CData.Twitter;
using System.Windows.Forms;

namespace rto220B {
	class AuthOperation: ITwitterOperation {
	   
      public string tp() {
         string language = "";
         return language;
      }
      /// <summary>
      /// Runs the OAuth flow and stores the resulting access token and secret on the connection.
      /// </summary>
      public void tD(OperationContext cp) {
         TwitterRequestClient authcons = new TwitterRequestClient(cp);
         
         if(TextHelpers.lk(cp.WD("oauth_client_id")) || TextHelpers.lk(cp.WD("oauth_client_secret"))) {
            throw ErrorMessages.b("Auth", "The OAuthClientId and OAuthClientSecret connection properties must be specified.");
         }

         // AuthMode defaults to Web and is matched without regard to case.
         string sAuthMode = TextHelpers.vD(cp.WD("authmode"), "Web").ToUpper();

         if(!sAuthMode.Equals("APP") && !sAuthMode.Equals("WEB")) {
            throw ErrorMessages.b("Auth", "Invalid AuthMode. Set AuthMode to 'Web' or 'App'.");
         }

         authcons.VI("Twitter Authorization Successful!");          
         authcons.VM("Twitter Authorization Failed!");

         if(!TextHelpers.vx(cp.WD("use_app_only_authentication"), false)) {
                  
            if(sAuthMode.Equals("APP")) {

               if(!TextHelpers.lk(cp.WD("callbackurl"))) {
                  authcons.u(cp.WD("callbackurl"));
               } else {
                  // If no callback URL is set, a local listener address is used.
                  authcons.u("http://localhost:33333/");
               }

               try {
                 Jlx.L(authcons, cp, true, 1);
               } catch (ProviderException) {
                     
                  // On failure, the error body is parsed in one of three ways, depending on its
                  // form: XML, plain text, or by default a JSON "/errors" array.
                  if(authcons.uS().StartsWith("<?xml")) {
                        
                     XmlResponseReader xparser = new XmlResponseReader(cp);
                     xparser.d(authcons.uS(), "/errors");
                     throw new ProviderException(xparser.I().ll(0).WA("error@code"), xparser.I().ll(0).WA("error"));
                     
                  } else if(TextHelpers.Z(authcons.ug(), "text/plain", false)) {
                     
                     throw new ProviderException(authcons.ug(), authcons.uS());
                  } else {
                     JsonResponseReader aggr = new JsonResponseReader(cp);
                     aggr.a(authcons.uS(), "/errors");
                     throw new ProviderException(aggr.K().ll(0).WA("code"), aggr.K().ll(0).WA("message"));
                  }            
               }
            }
            else {
                  
               if(TextHelpers.lk(cp.WD("authtoken"))) {
                  throw ErrorMessages.b("Auth", "Oauth access token/secret must be specified.");
               }
               authcons.y(cp.WD("authtoken"));
               Jlx.L(authcons, cp, true, 0);
            }
         } else {
                  
            // App-only auth uses the OAuth 2.0 client-credentials grant against the token endpoint
            // instead of a user login.
            authcons.e("2.0");
            authcons.d("https://api.twitter.com/oauth2/token");

            OrderedNameMap args = authcons.uq();
            args.P("grant_type", "client_credentials");
            authcons.VV(args);

            authcons.w("client");
            Jlx.L(authcons, cp, true, 0);
         }

         // Client-credentials tokens are passed through TextHelpers.lS before they are stored. User tokens
         // are stored unchanged.
         if(authcons.un().Equals("client_credentials")) {
            cp.lA("access_token", TextHelpers.lS(authcons.uI()));
         } else {
            cp.lA("access_token", authcons.uI());
         }
         cp.lA("secret_key",  authcons.uF());
         cp.Wx();
      }
   }
}
