using System;
using System.Timers;
using System.Net;
using System.Security.Cryptography.X509Certificates;
namespace rto220B {
	internal class OAuthClient {
		
		public string u() {
			string r=textOption19;
			return r;
		}
		
		public string n() {
			string r=accessTokenUrl;
			return r;
		}
		public void d(string r) {
			if (r==null) {r="";}
			accessTokenUrl=r;
		}
		
		public string a() {
			string r=requestTokenUrl;
			return r;
		}
		public void V(string r) {
			if (r==null) {r="";}
			requestTokenUrl=r;
		}
		
		public string S() {
			string r=authorizationUrl;
			return r;
		}
		public void S(string r) {
			if (r==null) {r="";}
			authorizationUrl=r;
		}
		
		public string g() {
			string r=verifier;
			return r;
		}
		public void X(string r) {
			if (r==null) {r="";}
			verifier=r;
		}
		
		public string j() {
			string r;
			if(!verifierParamName.Equals("")){
				r=verifierParamName;
			}else if(oauthVersion.Equals("1.0")){
				r="oauth_verifier";
			}else{
				r="code";
			}
			return r;
		}
		
		public string P() {
			string r=oauthVersion;
			return r;
		}
		public void e(string r) {
			if (r==null) {r="1.0";}
			oauthVersion=r;
		}
		
		public string V() {
			string r=textOption1;
			return r;
		}
		
		public string K() {
			string r=textOption2;
			return r;
		}
		
		public string O() {
			string r=textOption3;
			return r;
		}
		
		public string z() {
			string r=clientId;
			return r;
		}
		public void b(string r) {
			if (r==null) {r="";}
			clientId=r;
		}
		
		public string uD() {
			string r=clientSecret;
			return r;
		}
		public void O(string r) {
			if (r==null) {r="";}
			clientSecret=r;
		}
		
		public string uu() {
			string r=textOption4;
			return r;
		}
		
		public string ur() {
			string r=callbackUrl;
			return r;
		}
		public void u(string r) {
			if (r==null) {r="";}
			callbackUrl=r;
		}
		
		public string uI() {
			string r=token;
			return r;
		}
		public void y(string r) {
			if (r==null) {r="";}
			token=r;
		}
		
		public string uF() {
			string r=tokenSecret;
			return r;
		}
		public void R(string r) {
			if (r==null) {r="";}
			tokenSecret=r;
		}
		
		public int uM() {
			int r=numberOption2;
			return r;
		}
		
		public bool ut() {
			bool r=flagOption3;
			return r;
		}
		
		public string uB() {
			string r=textOption5;
			return r;
		}
		public void f(string r) {
			textOption5=r;
		}
		
		public int uW() {
			int r=numberOption3;
			return r;
		}
		
		public string un() {
			string r=textOption6;
			return r;
		}
		public void w(string r) {
			if (r==null) {r="";}
			textOption6=r;
		}
		
		public string ua() {
			string r=postData;
			return r;
		}
		public void j(string r) {
			if (r==null) {r="";}
			postData=r;
		}
		
		public string uS() {
			string r=textOption7;
			return r;
		}
		public void z(string r) {
			if (r==null) {r="";}
			textOption7=r;
		}
		
		public string ug() {
			string r=textOption8;
			return r;
		}
		public void Vd(string r) {
			if (r==null) {r="";}
			textOption8=r;
		}
		
		public OrderedNameMap uq() {
			OrderedNameMap r=extraParameters;
			return r;
		}
		public void VV(OrderedNameMap r) {
			if (r==null) {r=new OrderedNameMap();}
			extraParameters=r;
		}
		
		public OrderedNameMap uj() {
			OrderedNameMap r=tableOption1;
			return r;
		}
		
		public OrderedNameMap uP() {
			OrderedNameMap r=tableOption2;
			return r;
		}
		
		public string uc() {
			string r=assertionParamName;
			return r;
		}
		
		public bool ux() {
			bool r=flagOption4;
			return r;
		}
		
		public bool uV() {
			bool r=flagOption5;
			return r;
		}
		
		public OrderedNameMap uY() {
			OrderedNameMap r=tableOption5;
			return r;
		}
		
		public string uh() {
			string r=contentType;
			return r;
		}
		public void VS(string r) {
			if (r==null) {r="";}
			contentType=r;
		}
		
		public bool ul() {
			bool r=flagOption1;
			return r;
		}
		
		public string uE() {
			string r=textOption9;
			return r;
		}
		
		public string uK() {
			string r=textOption10;
			return r;
		}
		
		public OrderedNameMap uO() {
			OrderedNameMap r=tableOption3;
			return r;
		}
		
		public OrderedNameMap uz() {
			OrderedNameMap r=tableOption4;
			return r;
		}
		
		public bool ru() {
			bool r=flagOption2;
			return r;
		}
		
		public string rn() {
			string r=textOption11;
			return r;
		}
		
		public string ra() {
			string r=textOption12;
			return r;
		}
		
		public string rS() {
			string r=textOption13;
			return r;
		}
		
		public int rg() {
			int r=numberOption5;
			return r;
		}
		
		public string rj() {
			string r=textOption14;
			return r;
		}
		
		public int rP() {
			int r=numberOption1;
			return r;
		}
		
		public string rV() {
			string r=textOption15;
			return r;
		}
		
		public string rK() {
			string r=textOption16;
			return r;
		}
		
		public string rO() {
			string r=successMessage;
			return r;
		}
		public void VI(string r) {
			successMessage=r;
		}
		
		public string rz() {
			string r=failureMessage;
			return r;
		}
		public void VM(string r) {
			failureMessage=r;
		}
		
		public string Iu() {
			string r=textOption17;
			return r;
		}
		
		public string In() {
			string r=textOption18;
			return r;
		}
		public void VX(string r) {
			textOption18=r;
		}
		public void Ve(int r) {
			numberOption4=r;
		}
		
		public string Ia() {
			string r=logFile;
			return r;
		}
		public void Vc(string r) {
			logFile=r;
		}
		
		public string IS() {
			string r=verbosity;
			return r;
		}
		public void Vb(string r) {
			verbosity=r;
		}
		
		public bool Ig() {
			bool r=flagOption7;
			return r;
		}
		
		public int Ij() {
			int r=numberOption6;
			return r;
		}
		
		public string IP() {
			string r=sslCert;
			return r;
		}
		public void VO(string r) {
			sslCert=r;
		}
		
		public string IV() {
			string r=firewallServer;
			return r;
		}
		public void VG(string r) {
			firewallServer=r;
		}
		
		public string IK() {
			string r=firewallType;
			return r;
		}
		public void Vu(string r) {
			firewallType=r;
		}
		
		public string IO() {
			string r=firewallUser;
			return r;
		}
		public void Vq(string r) {
			firewallUser=r;
		}
		
		public string Iz() {
			string r=firewallPassword;
			return r;
		}
		public void Vy(string r) {
			firewallPassword=r;
		}
		
		public string Fu() {
			string r=firewallPort;
			return r;
		}
		public void Vt(string r) {
			firewallPort=r;
		}
		
		public string Fn() {
			string r=proxyAuto;
			return r;
		}
		public void VR(string r) {
			proxyAuto=r;
		}
		
		public string Fa() {
			string r=textOption24;
			return r;
		}
		public void Vf(string r) {
			textOption24=r;
		}
		
		public string FS() {
			string r=proxySslType;
			return r;
		}
		public void Vh(string r) {
			proxySslType=r;
		}
		
		public string Fg() {
			string r=proxyServer;
			return r;
		}
		public void VN(string r) {
			proxyServer=r;
		}
		
		public string Fj() {
			string r=proxyUser;
			return r;
		}
		public void Vl(string r) {
			proxyUser=r;
		}
		
		public string FP() {
			string r=proxyPassword;
			return r;
		}
		public void Vp(string r) {
			proxyPassword=r;
		}
		
		public string FV() {
			string r=proxyPort;
			return r;
		}
		public void Vk(string r) {
			proxyPort=r;
		}
		
		public string FK() {
			string r=recordToFile;
			return r;
		}
		public void Vw(string r) {
			recordToFile=r;
		}
		public void VA(RequestSettings r) {
			connection=r;
		}
		
		public RequestSettings FO() {
			RequestSettings r=connection;
			return r;
		}
		
		public byte[] Fz() {
			byte[] r=byteData;
			return r;
		}
		
		public string MD() {
			string r=textOption20;
			return r;
		}
		
		public string Mu() {
			string r=textOption21;
			return r;
		}
		
		public string Mr() {
			string r=textOption22;
			return r;
		}
		
		public string MI() {
			string r=textOption23;
			return r;
		}
		
		public OperationContext MF() {
			OperationContext r=settings;
			return r;
		}
		public void Vj(bool r) {
			flagOption6=r;
		}
		
		public bool MM() {
			bool r=flagOption6;
			return r;
		}
		
		public Jlq Mt() {
			Jlq r=linkedObject;
			return r;
		}
		
		public bool MB() {
			bool r=isBuiltInApp;
			return r;
		}
		public void Vz(bool r) {
			isBuiltInApp=r;
		}
		
		private OperationContext settings;
		private byte[] byteData;
		private string textOption20;
		private string textOption21;
		private string textOption22;
		private string textOption23;
		private RequestSettings connection;
		private Jlq linkedObject;
		private string accessTokenUrl="";
		private string requestTokenUrl="";
		private string authorizationUrl="";
		private string verifier="";
		private string verifierParamName="";		
		private string oauthVersion="1.0";
		private string textOption1="";		
		private string textOption2="";		
		private string textOption3="";
		private string clientId="";		
		private string clientSecret="";	
		private string callbackUrl="";
		private string token="";		
		private string tokenSecret="";		
		private bool flagOption1=false;
		private bool flagOption2=false;
		private bool flagOption6=true;
		private bool isBuiltInApp=false;
		private string textOption9="";		
		private string textOption10="";
		private string textOption11="";		
		private string textOption12="";		
		private int numberOption1=0;
		private string textOption14="";		
		private string textOption15="";
		private string textOption16="";		
		private string textOption13="";		
		private int numberOption5=3600;
		private int numberOption2=0;
		private string textOption5="";		
		private int numberOption3=1;
		private bool flagOption3=false;
		private string textOption6="";		
		private string postData="";		
		private OrderedNameMap extraParameters=new OrderedNameMap();
		private OrderedNameMap tableOption1=new OrderedNameMap();
		private OrderedNameMap tableOption2=new OrderedNameMap();
		private OrderedNameMap tableOption3=new OrderedNameMap();
		private OrderedNameMap tableOption4=new OrderedNameMap();
		private OrderedNameMap tableOption5=new OrderedNameMap();
		private string contentType="";		
		private string successMessage="OAuth Authorization Successful!";		
		private string failureMessage="OAuth Authorization Failed!";		
		private string textOption17="";		
		private string textOption18="";		
		private string logFile="";		
		private string verbosity="";		
		private int numberOption4=-1;
		private string textOption4="";		
		private bool flagOption7=false;
		private string textOption19="";
		private string textOption7="";		
		private string textOption8="";		
		private int numberOption6=120;
		private string sslCert="";		
		private string firewallServer="";		
		private string firewallType="";
		private string firewallUser="";		
		private string firewallPassword="";		
		private string firewallPort="";
		private string proxyAuto="";
		private string textOption24="";		
		private string proxySslType="";		
		private string proxyServer="";		
		private string proxyUser="";		
		private string proxyPassword="";		
		private string proxyPort="";		
		private string recordToFile="";		
		private bool flagOption4=false;
		private bool flagOption5=true;
		
		private string assertionParamName="assertion";	}
}
