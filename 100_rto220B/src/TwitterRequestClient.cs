using System;
using System.Collections;
using System.Data.Common;
using System.Runtime.CompilerServices;
namespace rto220B {
	internal class TwitterRequestClient : OAuthClient {
		internal OperationContext t;
		public TwitterRequestClient(OperationContext settings){
			RequestSettings c=StatementHelpers.wF((TwitterDataConnection)settings.WJ("connection"));
			c.ox(true);
			c.IH().Add("oauth_token");
			c.IH().Add("oauth_token_secret");
			c.IS().Add("oauth_token");
			c.IS().Add("oauth_token_secret");
			VA(c);

			Vb(settings.WD("verbosity"));
			Vc(settings.WD("logfile"));

			bool isAppOnly=false;
			if (!TextHelpers.lk(settings.WD("use_app_only_authentication"))){
				isAppOnly=TextHelpers.vx(settings.WD("use_app_only_authentication"),false);
			}
			if (isAppOnly && !TextHelpers.lk(settings.WD("token"))){
				e("2.0");
				d("https://api.twitter.com/oauth2/token");
				y(settings.WD("token"));
			}else{
				b(settings.WD("oauth_client_id"));
				O(settings.WD("oauth_client_secret"));
				d("https://api.twitter.com/oauth/access_token");
				S("https://api.twitter.com/oauth/authorize");
				V("https://api.twitter.com/oauth/request_token");
				u(settings.WD("callbackurl"));
				Vz(TextHelpers.vx(settings.WD("iscdataapp"),false));
				string authMode=TextHelpers.vD(settings.WD("authmode"),"Web").ToUpper();
				if(!authMode.Equals("APP")){
					y(settings.WD("token"));
					R(settings.WD("secret_key"));
					X(settings.WD("verifier"));
				}
			}

			if (!TextHelpers.lk(settings.WD("state"))){
				uq().P("state",settings.WD("state"));
			}

			Vj(false);

			VO(settings.WD("SSLCert"));
			VG(settings.WD("firewall_server"));
			Vu(settings.WD("firewall_type"));
			Vq(settings.WD("firewall_user"));
			Vy(settings.WD("firewall_password"));
			Vt(settings.WD("firewall_port"));
			VR(settings.WD("proxy_auto"));
			Vf(settings.WD(""));
			Vh(settings.WD("proxy_ssltype"));
			VN(settings.WD("proxy_server"));
			Vl(settings.WD("proxy_user"));
			Vp(settings.WD("proxy_password"));
			Vk(settings.WD("proxy_port"));
			Vw(settings.WD("recordtofile"));
		}
		
		public string n(HttpRequestClient httpTransfer,RequestSettings connector,NamedValueItem iterateElement,string strMethod,string strUrl,OrderedNameMap iqformvariables,OperationContext settings,bool retry,string strBody,bool usehttprequest){
			int maxRateLimitDelay=60;
			
			if (!TextHelpers.lk(settings.WD("maxRateLimitDelay"))){
				maxRateLimitDelay=TextHelpers.vY(settings.WD("maxRateLimitDelay"),maxRateLimitDelay);
			}
			
			string endpoint=strUrl;
			if (strUrl.IndexOf("?")>-1){
				endpoint=dqa.y(strUrl,0,strUrl.IndexOf("?"));
			}
			
			RateLimit limit=null;
			lock(rateLimitLock){
				if (rateLimits.ContainsKey(uI() + "_" + endpoint)){
					limit=rateLimits.R(uI() + "_" + endpoint);
				}else{
					limit=new RateLimit();
					rateLimits.ts(uI() + "_" + endpoint, limit);
				}
			}
			if (limit.Remaining<1){
				long resetTime=limit.ResetTime;
				long currentTime=Tm.E().DU();
				if (resetTime - currentTime > maxRateLimitDelay){
					throw ErrorMessages.b("429","The request limit of [{0}] has been reached for endpoint [{1}]. Please wait until {2} to submit additional requests.",limit.Limit,endpoint,Tm.DF(limit.ResetTime,true).ToString());
				}
				if (resetTime - currentTime > 0){
					try{System.Threading.Thread.Sleep((int) ((resetTime - currentTime) * 1000) );} catch(Exception){}
				}
			}
				
			t=settings;
			string strcformdata="";
			if (iqformvariables != null && iqformvariables.u() > 0){
				TextBuilder cformdatabuilder=new TextBuilder();
				foreach (DictionaryEntry de in iqformvariables){
					cformdatabuilder.Il(de.Key.ToString() + "=");
					cformdatabuilder.Il(TextHelpers.vb(de.Value.ToString(),true));
					cformdatabuilder.Il("&");
				}
				strcformdata=dqa.Q(cformdatabuilder,0,cformdatabuilder.V()-1);
			}

			strMethod=strMethod.ToUpper();
			string retval="";
			
			bool normalrequest=httpTransfer == null;
			if (httpTransfer == null) {
				connector=new RequestSettings(iterateElement);
				httpTransfer=new HttpRequestClient(connector);
			}
			
			httpTransfer.C(strBody);
			
			if (strMethod.Equals("GET") || strMethod.Equals("DELETE")){
				strUrl += strcformdata.Length > 0 ? "?" + strcformdata : "";
			}
			else if (strMethod.Equals("POST") && TextHelpers.lk(strBody)){
				httpTransfer.C(strcformdata);
				j(strcformdata);
				if(!TextHelpers.lk((string)connector.z().j("ContentType"))){
					connector.om((string)connector.z().j("ContentType"));
				}else{
					VS(connector.y());
				}
				j(strcformdata);
			}else{
				//send the body as JSON when it is JSON formatted.
				if (!TextHelpers.lk(strBody) && (strBody.StartsWith("{") || strBody.StartsWith("["))){
					connector.om("application/json");
				}
			}
			
			connector.y(Jlx.L(this,strMethod, strUrl));
			connector.Be(strUrl);
			BodyTextReader request=new BodyTextReader();
			try {
				if(usehttprequest){
					retval=request.S(httpTransfer, strMethod);
				}else{
					httpTransfer.g(strMethod);					
				}
			}
			catch (ProviderException e){
				bool handleServerSideErrors=TextHelpers.vx(t.WD("HandleServerSideErrors"), true);
				if (handleServerSideErrors || httpTransfer.G() != 404){
					string error=TextHelpers.JA(e);
					if (!retry && error.Contains("Too Many Requests")){
						retry=true;
					}else{
						throw e;
					}
				}
			}
			finally{
				lock(rateLimitLock){
					OrderedNameMap headers=httpTransfer.a();
					if (limit.Limit == -1 && headers.ContainsKey("x-rate-limit-limit")){
						limit.Limit=TextHelpers.vY((string) headers.j("x-rate-limit-limit"),limit.Limit);
					}
					if (headers.ContainsKey("x-rate-limit-remaining")){
						limit.Remaining=TextHelpers.vY((string) headers.j("x-rate-limit-remaining"),limit.Remaining);
					}
					if (headers.ContainsKey("x-rate-limit-reset")){
						limit.ResetTime=TextHelpers.vv((string) headers.j("x-rate-limit-reset"),limit.ResetTime);
					}
				}
				httpTransfer.H();
			}
			if(retry){
				if (normalrequest){
					 retval=n(null, null, iterateElement, strMethod, endpoint, iqformvariables, settings, true, strBody,usehttprequest);
				}else{
					retval=n(httpTransfer, connector, iterateElement, strMethod, endpoint, iqformvariables, settings, true, strBody,usehttprequest);					
				}
			}
			return retval;
		}
		
		private static pZm<string, RateLimit> rateLimits=new pZm<string, RateLimit>();
		private static string rateLimitLock="";

		internal sealed class RateLimit{
			public long ResetTime=-1L;
			public int Remaining=1;
			public int Limit=-1;
		}
		
	}
}
