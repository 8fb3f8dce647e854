using rxo240o;

namespace rxo240o {
	internal sealed partial class PlatformConnectionSettings:ConnectionSettings{
		/// <summary>
		/// Fills in a default for every connection property the caller left out of c, and leaves
		/// any property that is already present unchanged, so explicit settings always win over the
		/// defaults held in this object's fields. Each block checks for the key first and only then
		/// writes it, which means running the method a second time on the same c adds nothing new.
		/// The key used for the ContainsKey test goes through PY.Fa while the key used for the
		/// write goes through PY.FR. If an entry is added here, both calls must carry the same
		/// property name, and the new block must follow the same check-then-write shape. Every
		/// default is stored as the ToString() form of its field, so c ends up holding text only. A
		/// field that is null when its key is missing will throw at that point, before the rest of
		/// the defaults are applied, and c will be left partly filled.
		/// </summary>
		public override void FillDefaults(SettingsMap c){if (!c.ContainsKey(PY.Fa("AccessKey"))){
			// The blocks run in alphabetical order of property name. Keeping that order makes it
			// easy to confirm that every property has exactly one block, because a second block
			// for the same name would never write anything once the first had added the key.
			c.j(PY.FR("AccessKey"), this.U.ToString());}if (!c.ContainsKey(PY.Fa("AggregateFiles"))){
			c.j(PY.FR("AggregateFiles"), this.f.ToString());}if (!c.ContainsKey(PY.Fa("AllowFormula"))){
			c.j(PY.FR("AllowFormula"), this.B.ToString());}if (!c.ContainsKey(PY.Fa("AuthKey"))){
			c.j(PY.FR("AuthKey"), this.J.ToString());}if (!c.ContainsKey(PY.Fa("AuthScheme"))){
			c.j(PY.FR("AuthScheme"), this.F.ToString());}if (!c.ContainsKey(PY.Fa("AuthToken"))){
			c.j(PY.FR("AuthToken"), this.L.ToString());}if (!c.ContainsKey(PY.Fa("AWSAccessKey"))){
			c.j(PY.FR("AWSAccessKey"), this.g.ToString());}if (!c.ContainsKey(PY.Fa("AWSExternalId"))){
			c.j(PY.FR("AWSExternalId"), this.a.ToString());}if (!c.ContainsKey(PY.Fa("AWSPrincipalARN"))){
			c.j(PY.FR("AWSPrincipalARN"), this.w.ToString());}if (!c.ContainsKey(PY.Fa("AWSRegion"))){
			c.j(PY.FR("AWSRegion"), this.R.ToString());}if (!c.ContainsKey(PY.Fa("AWSRoleARN"))){
			c.j(PY.FR("AWSRoleARN"), this.V.ToString());}if (!c.ContainsKey(PY.Fa("AWSSecretKey"))){
			c.j(PY.FR("AWSSecretKey"), this.b.ToString());}if (!c.ContainsKey(PY.Fa("AWSSessionToken"))){
			c.j(PY.FR("AWSSessionToken"), this.t.ToString());}if (!c.ContainsKey(PY.Fa("AWSWebIdentityToken"))){
			c.j(PY.FR("AWSWebIdentityToken"), this.s.ToString());}if (!c.ContainsKey(PY.Fa("AzureAccessKey"))){
			c.j(PY.FR("AzureAccessKey"), this.o.ToString());}if (!c.ContainsKey(PY.Fa("AzureEnvironment"))){
			c.j(PY.FR("AzureEnvironment"), this.lcz.ToString());}if (!c.ContainsKey(PY.Fa("AzureSharedAccessSignature"))){
			c.j(PY.FR("AzureSharedAccessSignature"), this.d.ToString());}if (!c.ContainsKey(PY.Fa("AzureStorageAccount"))){
			c.j(PY.FR("AzureStorageAccount"), this.h.ToString());}if (!c.ContainsKey(PY.Fa("AzureTenant"))){
			c.j(PY.FR("AzureTenant"), this.X.ToString());}if (!c.ContainsKey(PY.Fa("BrowsableSchemas"))){
			c.j(PY.FR("BrowsableSchemas"), this.i.ToString());}if (!c.ContainsKey(PY.Fa("BufferChanges"))){
			// Boolean and numeric defaults come out as their ToString() text, so a false field is
			// stored as "False" and a zero port or count is stored as "0". Code that reads c later
			// must parse those strings back into values.
			c.j(PY.FR("BufferChanges"), this.ldb.ToString());}if (!c.ContainsKey(PY.Fa("Charset"))){
			c.j(PY.FR("Charset"), this.K.ToString());}if (!c.ContainsKey(PY.Fa("ClientCulture"))){
			c.j(PY.FR("ClientCulture"), this.y.ToString());}if (!c.ContainsKey(PY.Fa("ConnectionType"))){
			c.j(PY.FR("ConnectionType"), this.N.ToString());}if (!c.ContainsKey(PY.Fa("Culture"))){
			c.j(PY.FR("Culture"), this.JU.ToString());}if (!c.ContainsKey(PY.Fa("CustomHeaders"))){
			c.j(PY.FR("CustomHeaders"), this.JJ.ToString());}if (!c.ContainsKey(PY.Fa("CustomUrlParams"))){
			c.j(PY.FR("CustomUrlParams"), this.JF.ToString());}if (!c.ContainsKey(PY.Fa("DefineTables"))){
			c.j(PY.FR("DefineTables"), this.JL.ToString());}if (!c.ContainsKey(PY.Fa("DirectoryRetrievalDepth"))){
			c.j(PY.FR("DirectoryRetrievalDepth"), this.Jg.ToString());}if (!c.ContainsKey(PY.Fa("EmptyValueMode"))){
			c.j(PY.FR("EmptyValueMode"), this.Ja.ToString());}if (!c.ContainsKey(PY.Fa("EnableOleDbCompatibility"))){
			c.j(PY.FR("EnableOleDbCompatibility"), this.T.ToString());}if (!c.ContainsKey(PY.Fa("ExcelFile"))){
			c.j(PY.FR("ExcelFile"), this.Jw.ToString());}if (!c.ContainsKey(PY.Fa("FirewallPassword"))){
			// For a numeric setting such as FirewallPort, the default text is whatever the field
			// holds. If the field is 0, the stored value is "0" and not an empty string, so
			// anything that reads it cannot treat the value as absent.
			c.j(PY.FR("FirewallPassword"), this.JR.ToString());}if (!c.ContainsKey(PY.Fa("FirewallPort"))){
			c.j(PY.FR("FirewallPort"), this.ldf.ToString());}if (!c.ContainsKey(PY.Fa("FirewallServer"))){
			c.j(PY.FR("FirewallServer"), this.JV.ToString());}if (!c.ContainsKey(PY.Fa("FirewallType"))){
			c.j(PY.FR("FirewallType"), this.Jb.ToString());}if (!c.ContainsKey(PY.Fa("FirewallUser"))){
			c.j(PY.FR("FirewallUser"), this.Jt.ToString());}if (!c.ContainsKey(PY.Fa("FolderId"))){
			c.j(PY.FR("FolderId"), this.Js.ToString());}if (!c.ContainsKey(PY.Fa("GenerateSchemaFiles"))){
			c.j(PY.FR("GenerateSchemaFiles"), this.Jo.ToString());}if (!c.ContainsKey(PY.Fa("HasCrossSheetReferences"))){
			c.j(PY.FR("HasCrossSheetReferences"), this.ldg.ToString());}if (!c.ContainsKey(PY.Fa("Header"))){
			c.j(PY.FR("Header"), this.JM.ToString());}if (!c.ContainsKey(PY.Fa("IgnoreCalcError"))){
			c.j(PY.FR("IgnoreCalcError"), this.ldh.ToString());}if (!c.ContainsKey(PY.Fa("IncludeCustomNames"))){
			c.j(PY.FR("IncludeCustomNames"), this.P.ToString());}if (!c.ContainsKey(PY.Fa("IncludeDropboxTeamResources"))){
			c.j(PY.FR("IncludeDropboxTeamResources"), this.u.ToString());}if (!c.ContainsKey(PY.Fa("IncludeItemsFromAllDrives"))){
			c.j(PY.FR("IncludeItemsFromAllDrives"), this.D.ToString());}if (!c.ContainsKey(PY.Fa("IncludeSubdirectories"))){
			c.j(PY.FR("IncludeSubdirectories"), this.ldi.ToString());}if (!c.ContainsKey(PY.Fa("KerberosKDC"))){
			c.j(PY.FR("KerberosKDC"), this.Jh.ToString());}if (!c.ContainsKey(PY.Fa("KerberosKeytabFile"))){
			c.j(PY.FR("KerberosKeytabFile"), this.JX.ToString());}if (!c.ContainsKey(PY.Fa("KerberosRealm"))){
			c.j(PY.FR("KerberosRealm"), this.Ji.ToString());}if (!c.ContainsKey(PY.Fa("KerberosServiceKDC"))){
			c.j(PY.FR("KerberosServiceKDC"), this.JC.ToString());}if (!c.ContainsKey(PY.Fa("KerberosServiceRealm"))){
			c.j(PY.FR("KerberosServiceRealm"), this.JE.ToString());}if (!c.ContainsKey(PY.Fa("KerberosSPN"))){
			c.j(PY.FR("KerberosSPN"), this.JQ.ToString());}if (!c.ContainsKey(PY.Fa("KerberosTicketCache"))){
			c.j(PY.FR("KerberosTicketCache"), this.Jp.ToString());}if (!c.ContainsKey(PY.Fa("KerberosUser"))){
			c.j(PY.FR("KerberosUser"), this.JK.ToString());}if (!c.ContainsKey(PY.Fa("Location"))){
			c.j(PY.FR("Location"), this.Jy.ToString());}if (!c.ContainsKey(PY.Fa("LogModules"))){
			c.j(PY.FR("LogModules"), this.Jz.ToString());}if (!c.ContainsKey(PY.Fa("MaxRows"))){
			c.j(PY.FR("MaxRows"), this.ldk.ToString());}if (!c.ContainsKey(PY.Fa("MetadataDiscoveryURI"))){
			c.j(PY.FR("MetadataDiscoveryURI"), this.FJ.ToString());}if (!c.ContainsKey(PY.Fa("MFASerialNumber"))){
			c.j(PY.FR("MFASerialNumber"), this.FF.ToString());}if (!c.ContainsKey(PY.Fa("MFAToken"))){
			c.j(PY.FR("MFAToken"), this.FL.ToString());}if (!c.ContainsKey(PY.Fa("NullValueMode"))){
			c.j(PY.FR("NullValueMode"), this.Fg.ToString());}if (!c.ContainsKey(PY.Fa("NullValues"))){
			c.j(PY.FR("NullValues"), this.Fa.ToString());}if (!c.ContainsKey(PY.Fa("OAuthAccessTokenURL"))){
			c.j(PY.FR("OAuthAccessTokenURL"), this.FV.ToString());}if (!c.ContainsKey(PY.Fa("OAuthAuthorizationURL"))){
			c.j(PY.FR("OAuthAuthorizationURL"), this.Fb.ToString());}if (!c.ContainsKey(PY.Fa("OAuthClientId"))){
			c.j(PY.FR("OAuthClientId"), this.Ft.ToString());}if (!c.ContainsKey(PY.Fa("OAuthClientSecret"))){
			c.j(PY.FR("OAuthClientSecret"), this.Fs.ToString());}if (!c.ContainsKey(PY.Fa("OAuthGrantType"))){
			c.j(PY.FR("OAuthGrantType"), this.FM.ToString());}if (!c.ContainsKey(PY.Fa("OAuthIncludeCallbackURL"))){
			c.j(PY.FR("OAuthIncludeCallbackURL"), this.ldl.ToString());}if (!c.ContainsKey(PY.Fa("OAuthJWTCert"))){
			c.j(PY.FR("OAuthJWTCert"), this.Fd.ToString());}if (!c.ContainsKey(PY.Fa("OAuthJWTCertPassword"))){
			c.j(PY.FR("OAuthJWTCertPassword"), this.Fh.ToString());}if (!c.ContainsKey(PY.Fa("OAuthJWTCertSubject"))){
			c.j(PY.FR("OAuthJWTCertSubject"), this.FX.ToString());}if (!c.ContainsKey(PY.Fa("OAuthJWTCertType"))){
			c.j(PY.FR("OAuthJWTCertType"), this.Fi.ToString());}if (!c.ContainsKey(PY.Fa("OAuthJWTIssuer"))){
			c.j(PY.FR("OAuthJWTIssuer"), this.FC.ToString());}if (!c.ContainsKey(PY.Fa("OAuthJWTSubject"))){
			c.j(PY.FR("OAuthJWTSubject"), this.FE.ToString());}if (!c.ContainsKey(PY.Fa("OAuthParams"))){
			c.j(PY.FR("OAuthParams"), this.FQ.ToString());}if (!c.ContainsKey(PY.Fa("OAuthPasswordGrantMode"))){
			c.j(PY.FR("OAuthPasswordGrantMode"), this.Fp.ToString());}if (!c.ContainsKey(PY.Fa("OAuthRefreshTokenURL"))){
			c.j(PY.FR("OAuthRefreshTokenURL"), this.Fy.ToString());}if (!c.ContainsKey(PY.Fa("OAuthRequestTokenURL"))){
			c.j(PY.FR("OAuthRequestTokenURL"), this.FN.ToString());}if (!c.ContainsKey(PY.Fa("OAuthVersion"))){
			c.j(PY.FR("OAuthVersion"), this.LF.ToString());}if (!c.ContainsKey(PY.Fa("OracleNamespace"))){
			c.j(PY.FR("OracleNamespace"), this.LL.ToString());}if (!c.ContainsKey(PY.Fa("Orientation"))){
			c.j(PY.FR("Orientation"), this.Lg.ToString());}if (!c.ContainsKey(PY.Fa("Other"))){
			// Secret-bearing settings such as Password, the client secrets and the certificate
			// passwords are filled in the same way as every other setting. Whatever their fields
			// hold is placed in c as plain text.
			c.j(PY.FR("Other"), this.La.ToString());}if (!c.ContainsKey(PY.Fa("Password"))){
			c.j(PY.FR("Password"), this.Lw.ToString());}if (!c.ContainsKey(PY.Fa("PathSeparator"))){
			c.j(PY.FR("PathSeparator"), this.LR.ToString());}if (!c.ContainsKey(PY.Fa("ProjectId"))){
			c.j(PY.FR("ProjectId"), this.LV.ToString());}if (!c.ContainsKey(PY.Fa("ProxyAuthScheme"))){
			c.j(PY.FR("ProxyAuthScheme"), this.Lb.ToString());}if (!c.ContainsKey(PY.Fa("ProxyAutoDetect"))){
			c.j(PY.FR("ProxyAutoDetect"), this.ldq.ToString());}if (!c.ContainsKey(PY.Fa("ProxyExceptions"))){
			c.j(PY.FR("ProxyExceptions"), this.Lt.ToString());}if (!c.ContainsKey(PY.Fa("ProxyPassword"))){
			c.j(PY.FR("ProxyPassword"), this.Ls.ToString());}if (!c.ContainsKey(PY.Fa("ProxyPort"))){
			c.j(PY.FR("ProxyPort"), this.ldr.ToString());}if (!c.ContainsKey(PY.Fa("ProxyServer"))){
			c.j(PY.FR("ProxyServer"), this.Lo.ToString());}if (!c.ContainsKey(PY.Fa("ProxySSLType"))){
			c.j(PY.FR("ProxySSLType"), this.LM.ToString());}if (!c.ContainsKey(PY.Fa("ProxyUser"))){
			c.j(PY.FR("ProxyUser"), this.Ld.ToString());}if (!c.ContainsKey(PY.Fa("PseudoColumns"))){
			c.j(PY.FR("PseudoColumns"), this.Lh.ToString());}if (!c.ContainsKey(PY.Fa("Recalculate"))){
			c.j(PY.FR("Recalculate"), this.lds.ToString());}if (!c.ContainsKey(PY.Fa("Region"))){
			c.j(PY.FR("Region"), this.LX.ToString());}if (!c.ContainsKey(PY.Fa("RowScanDepth"))){
			c.j(PY.FR("RowScanDepth"), this.ldt.ToString());}if (!c.ContainsKey(PY.Fa("Scope"))){
			c.j(PY.FR("Scope"), this.LC.ToString());}if (!c.ContainsKey(PY.Fa("SecretKey"))){
			c.j(PY.FR("SecretKey"), this.LE.ToString());}if (!c.ContainsKey(PY.Fa("SharePointEdition"))){
			c.j(PY.FR("SharePointEdition"), this.LQ.ToString());}if (!c.ContainsKey(PY.Fa("ShowEmptyRows"))){
			c.j(PY.FR("ShowEmptyRows"), this.ldu.ToString());}if (!c.ContainsKey(PY.Fa("SkipTop"))){
			c.j(PY.FR("SkipTop"), this.ldv.ToString());}if (!c.ContainsKey(PY.Fa("SSHAuthMode"))){
			c.j(PY.FR("SSHAuthMode"), this.Lp.ToString());}if (!c.ContainsKey(PY.Fa("SSHClientCert"))){
			c.j(PY.FR("SSHClientCert"), this.LK.ToString());}if (!c.ContainsKey(PY.Fa("SSHClientCertPassword"))){
			c.j(PY.FR("SSHClientCertPassword"), this.Ly.ToString());}if (!c.ContainsKey(PY.Fa("SSHClientCertSubject"))){
			c.j(PY.FR("SSHClientCertSubject"), this.LN.ToString());}if (!c.ContainsKey(PY.Fa("SSHClientCertType"))){
			c.j(PY.FR("SSHClientCertType"), this.Lz.ToString());}if (!c.ContainsKey(PY.Fa("SSHPassword"))){
			c.j(PY.FR("SSHPassword"), this.gU.ToString());}if (!c.ContainsKey(PY.Fa("SSHUser"))){
			c.j(PY.FR("SSHUser"), this.gJ.ToString());}if (!c.ContainsKey(PY.Fa("SSLClientCert"))){
			c.j(PY.FR("SSLClientCert"), this.gF.ToString());}if (!c.ContainsKey(PY.Fa("SSLClientCertPassword"))){
			c.j(PY.FR("SSLClientCertPassword"), this.gL.ToString());}if (!c.ContainsKey(PY.Fa("SSLClientCertSubject"))){
			c.j(PY.FR("SSLClientCertSubject"), this.gg.ToString());}if (!c.ContainsKey(PY.Fa("SSLClientCertType"))){
			c.j(PY.FR("SSLClientCertType"), this.ga.ToString());}if (!c.ContainsKey(PY.Fa("SSLMode"))){
			c.j(PY.FR("SSLMode"), this.gw.ToString());}if (!c.ContainsKey(PY.Fa("SSLServerCert"))){
			c.j(PY.FR("SSLServerCert"), this.gR.ToString());}if (!c.ContainsKey(PY.Fa("SSOExchangeUrl"))){
			c.j(PY.FR("SSOExchangeUrl"), this.gV.ToString());}if (!c.ContainsKey(PY.Fa("SSOLoginURL"))){
			c.j(PY.FR("SSOLoginURL"), this.gb.ToString());}if (!c.ContainsKey(PY.Fa("SSOProperties"))){
			c.j(PY.FR("SSOProperties"), this.gt.ToString());}if (!c.ContainsKey(PY.Fa("StorageBaseURL"))){
			c.j(PY.FR("StorageBaseURL"), this.gs.ToString());}if (!c.ContainsKey(PY.Fa("StringDecode"))){
			c.j(PY.FR("StringDecode"), this.S.ToString());}if (!c.ContainsKey(PY.Fa("Tables"))){
			c.j(PY.FR("Tables"), this.go.ToString());}if (!c.ContainsKey(PY.Fa("TemporaryTokenDuration"))){
			c.j(PY.FR("TemporaryTokenDuration"), this.gM.ToString());}if (!c.ContainsKey(PY.Fa("Timeout"))){
			c.j(PY.FR("Timeout"), this.ldw.ToString());}if (!c.ContainsKey(PY.Fa("TypeDetectionScheme"))){
			c.j(PY.FR("TypeDetectionScheme"), this.gd.ToString());}if (!c.ContainsKey(PY.Fa("URI"))){
			c.j(PY.FR("URI"), this.gh.ToString());}if (!c.ContainsKey(PY.Fa("UseFastInsert"))){
			c.j(PY.FR("UseFastInsert"), this.ldy.ToString());}if (!c.ContainsKey(PY.Fa("UseLakeFormation"))){
			c.j(PY.FR("UseLakeFormation"), this.j.ToString());}if (!c.ContainsKey(PY.Fa("User"))){
			c.j(PY.FR("User"), this.gX.ToString());}if (!c.ContainsKey(PY.Fa("UserDefinedViews"))){
			c.j(PY.FR("UserDefinedViews"), this.gi.ToString());}if (!c.ContainsKey(PY.Fa("UseVirtualHosting"))){
			c.j(PY.FR("UseVirtualHosting"), this.H.ToString());}if (!c.ContainsKey(PY.Fa("Views"))){
			// This is the last default. After it, every property name that has a block above is
			// certain to be present in c.
			c.j(PY.FR("Views"), this.gE.ToString());}}
}
}
