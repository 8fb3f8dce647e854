using System;
using System.Security.Cryptography;
using System.Data.CData.Twitter;
using System.Data.CData.Twitter.Desktop;
using EvdeFen.Sql;

namespace rto220B {
	class DirectMessageSendOperation: OperationBase, ITwitterOperation {
      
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

         NamedValueItem writebackContext = this.l.Wc();

         // Sends a direct message. The write-back context is seeded from the target row before any
         // media upload runs.
         TextHelpers.Cx(targetResult, writebackContext, true);

      V("text");

      	string sURL = "https://api.twitter.com/1.1/direct_messages/events/new.json";
      	OrderedNameMap args = new OrderedNameMap();

      	foreach(SqlColumn sCol in cpi.GetStatement().GetColumns()) {
      		EvdeFen.Sql.ColumnInfo colInfo = L.H(sCol.GetColumnName());
      		args.P(colInfo.GetColumnName().ToLower(), sCol.GetValueExpr().Evaluate().GetValueAsString(""));
      	}

      	// A recipient_id is required. The error text also names recipient_screen_name, but only
      	// recipient_id is checked.
      	if(!args.ContainsKey("recipient_id")) {
            throw ErrorMessages.b("Direct Message Send", "Either a recipient_id or recipient_screen_name must be specified when sending a direct message.");
        }

      	// An attached file is uploaded first. If the upload returns a media id, that id is
      	// attached to the message.
      	if(args.ContainsKey("mediafilepath")) {

            writebackContext.Jo("mediafilepath", (string)args.j("mediafilepath"));
            NamedValueItem[] newMedia = l.Nv(new UploadMediaOperation(), writebackContext, null);

            if(!TextHelpers.lk(newMedia[0].WA("MediaId"))) {
                args.P("mediaid", newMedia[0].WA("MediaId"));
            }
      	}

         RequestSettings httpr = new RequestSettings(targetResult);
         HttpRequestClient rscr = new HttpRequestClient(httpr);

         string sBody = this.BuildMessageBody(args);

         string strResponse = this.n(rscr, httpr, targetResult, "POST", sURL, args, sBody);

         V(strResponse, "/json/event", rscr.U());
      }

      /// <summary>
      /// Builds the JSON event body. Values are escaped and inserted inside quotes, so a quote
      /// inside the text stays part of the string value.
      /// </summary>
      private string BuildMessageBody(OrderedNameMap cu) {
            string basePath = "/json/event";

            JsonDocumentBuilder root = new JsonDocumentBuilder();
            root.R(basePath + "/type", "\"message_create\"");

            basePath = basePath + "/message_create";
                
            root.R(basePath + "/target/recipient_id", "\"" + JsonText(cu.j("recipient_id")) + "\"");
            root.R(basePath + "/message_data/text", "\"" + JsonText(cu.j("text")) + "\"");
             
            if(!TextHelpers.lk((string)cu.j("mediaid"))) {
                
                basePath = basePath + "/message_data/attachment";
                root.R(basePath + "/type", "\"media\"");
                root.R(basePath + "/media/id", "\"" + JsonText(cu.j("mediaid")) + "\"");
            }
                
            string sBody = root.ToString();
            return sBody;
      }

      private static string JsonText(object value) {
            string s = Convert.ToString(value);
            if (s == null) return "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s) {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
      }

      public string tp() {
      
         string language = "";
         return language;
      }
   }
}
