/*
 * Signs a user in through a WS-Trust security token service and returns the resulting cookie
 * string and token expiry. E rebuilds the site URL on the https scheme. RequestSecurityToken posts
 * a SOAP 1.2 issue request carrying a username token to the service. SignIn checks the answer,
 * posts the token response to the site's /_trust/ form endpoint and joins the response headers
 * into a cookie string. One RequestSettings object is shared by all steps, and each step changes
 * its content type and target URL before posting, so the calls must run in this order.
 */
namespace ixmerio {
  internal class TokenServiceSignIn {
    public static string[] E(string user, string password, string siteUrl, ixmerio.ScriptItem settings, string stsUrl, string appliesTo) {
      ixmerio.RequestSettings request = new ixmerio.RequestSettings(settings);
      // siteUrl is replaced by the https scheme plus whatever nW returns for it. That value is
      // later used as the sign-in context and as the base of the /_trust/ address.
      string host = ixmerio.ValueHelpers.nW(siteUrl);
      siteUrl = "https://" + host;
      request.fD(siteUrl);
      string response = ixmerio.TokenServiceSignIn.RequestSecurityToken(request, stsUrl, appliesTo, user, password);
      string[] signIn = ixmerio.TokenServiceSignIn.SignIn(request, siteUrl, response);
      // Returns a new two-element array holding the cookie string first and the expiry text
      // second.
      return new string[]{signIn[0], signIn[1]};
    }

    private static string RequestSecurityToken(ixmerio.RequestSettings request, string stsUrl, string appliesTo, string user, string password) {
      request.Mf("application/soap+xml");
      ixmerio.OperationDateTime clock = new ixmerio.OperationDateTime();
      string format = "yyyy-MM-dd'T'HH:mm:sszzz";
      // Created is the current time in the given format, and Expires is read after the clock is
      // moved on by A(5), which gives the request's timestamp window.
      string created = clock.@if(format);
      clock.A(5);
      string expires = clock.@if(format);
      ixmerio.TextBuilder envelope = new ixmerio.TextBuilder();
      envelope.SY("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
      envelope.SY("\r\n<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://www.w3.org/2005/08/addressing\" xmlns:u=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">");
      envelope.SY("\r\n  <s:Header>");
      envelope.SY("\r\n    <a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</a:Action>");
      envelope.SY("\r\n    <a:ReplyTo>");
      envelope.SY("\r\n      <a:Address>http://www.w3.org/2005/08/addressing/anonymous</a:Address>");
      envelope.SY("\r\n    </a:ReplyTo>");
      // The user, password, service URL and AppliesTo value are XML-escaped before they are
      // inserted.
      envelope.SY("\r\n    <a:To s:mustUnderstand=\"1\">").SY(System.Security.SecurityElement.Escape(stsUrl)).SY("</a:To>");
      envelope.SY("\r\n    <o:Security s:mustUnderstand=\"1\" xmlns:o=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">");
      envelope.SY("\r\n      <u:Timestamp Id=\"Timestamp\">");
      envelope.SY("\r\n        <u:Created>").SY(created).SY("</u:Created>");
      envelope.SY("\r\n        <u:Expires>").SY(expires).SY("</u:Expires>");
      envelope.SY("\r\n      </u:Timestamp>");
      envelope.SY("\r\n      <o:UsernameToken>");
      envelope.SY("\r\n        <o:Username>").SY(System.Security.SecurityElement.Escape(user)).SY("</o:Username>");
      envelope.SY("\r\n        <o:Password>").SY(System.Security.SecurityElement.Escape(password)).SY("</o:Password>");
      envelope.SY("\r\n      </o:UsernameToken>");
      envelope.SY("\r\n    </o:Security>");
      envelope.SY("\r\n  </s:Header>");
      envelope.SY("\r\n  <s:Body>");
      envelope.SY("\r\n    <t:RequestSecurityToken xmlns:t=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">");
      envelope.SY("\r\n      <wsp:AppliesTo xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\">");
      envelope.SY("\r\n        <a:EndpointReference>");
      envelope.SY("\r\n          <a:Address>").SY(System.Security.SecurityElement.Escape(appliesTo)).SY("</a:Address>");
      envelope.SY("\r\n        </a:EndpointReference>");
      envelope.SY("\r\n      </wsp:AppliesTo>");
      // NoProofKey asks for a token with no proof key attached.
      envelope.SY("\r\n      <t:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</t:KeyType>");
      envelope.SY("\r\n      <t:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</t:RequestType>");
      envelope.SY("\r\n    </t:RequestSecurityToken>");
      envelope.SY("\r\n  </s:Body>");
      envelope.SY("\r\n</s:Envelope>");
      ixmerio.PostRequest post = new ixmerio.PostRequest(request);
      post.G(envelope.ToString());
      request.fD(stsUrl);
      request.MG(true);
      ixmerio.PostSender sender = new ixmerio.PostSender();
      string response = sender.c(post, "POST");
      return response;
    }

    private static string[] SignIn(ixmerio.RequestSettings request, string siteUrl, string response) {
      ixmerio.XmlPathReader reader = new ixmerio.XmlPathReader();
      reader.GV(response);
      // Both the assertion and the Lifetime Expires element must be present. If either is missing,
      // a code "500" error is thrown carrying the fault detail text when the response has one, and
      // a fixed credentials message otherwise.
      bool found = reader.eu("/Envelope/Body/RequestSecurityTokenResponse/RequestedSecurityToken/Assertion");
      bool missing = !found;
      if (missing) {
        bool hasFault = reader.eu("/Envelope/Body/Fault/Detail/Text");
        if (hasFault) {
          reader.eY("/Envelope/Body/Fault/Detail/Text");
          throw new ixmerio.ws("500", reader.jf());
        }
        throw new ixmerio.ws("500", "0 Unrecognized response when getting Federated Active Directory authentication, please check your credentials.");
      }
      found = reader.eu("/Envelope/Body/RequestSecurityTokenResponse/Lifetime/Expires");
      missing = !found;
      if (missing) {
        bool hasFault = reader.eu("/Envelope/Body/Fault/Detail/Text");
        if (hasFault) {
          reader.eY("/Envelope/Body/Fault/Detail/Text");
          throw new ixmerio.ws("500", reader.jf());
        }
        throw new ixmerio.ws("500", "0 Unrecognized response when getting Federated Active Directory authentication, please check your credentials.");
      }
      reader.eY("/Envelope/Body/RequestSecurityTokenResponse/Lifetime/Expires");
      string expires = reader.jf();
      // With the reader moved to the whole token response, V supplies the value posted as wresult.
      reader.eY("/Envelope/Body/RequestSecurityTokenResponse");
      request.Mf("application/x-www-form-urlencoded");
      request.fD(siteUrl + "/_trust/");
      ixmerio.PostRequest form = new ixmerio.PostRequest(request);
      form.A("wresult", reader.V());
      form.A("wctx", siteUrl);
      form.A("wa", "wsignin1.0");
      // B runs whether or not the post succeeds, and an exception from the post does not leave
      // this method, so the headers are read afterwards in either case.
      try {
        try {
          form.n();
        }
        catch (System.Exception) {
        }
      }
      finally {
        form.B();
      }
      // Joins the header map returned by M as name=value pairs separated by ";", so entries a→1
      // and b→2 give "a=1;b=2".
      ixmerio.TextBuilder cookies = new ixmerio.TextBuilder();
      ixmerio.IgnoreCaseMap headers = form.M();
      ixmerio.SnapshotWalker names = headers.n();
      int count = 0;
      while (names.Sl()) {
        bool needsSeparator = count > 0;
        if (needsSeparator) {
          cookies.SY(";");
        }
        string name = ixmerio.ValueHelpers.nU(names.SX());
        string value = ixmerio.ValueHelpers.nU(headers.n((object)name));
        cookies = cookies.SY(name).SY("=").SY(value);
        count++;
      }
      return new string[]{cookies.ToString(), expires};
    }
  }
}
