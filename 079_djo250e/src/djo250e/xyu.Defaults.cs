/*
 * Fills the caller's settings collection with defaults. The EWf override runs 146 steps, one per
 * setting name, and each asks c whether it already holds that name. Only if it does not, the step
 * passes the name and the ToString text of a member of this object to c.e. The method returns
 * nothing, so its output reaches the caller only through c, and values the caller adds to c
 * afterwards are never compared with what it wrote. Steps share no state except c and the reused
 * flag f, so each can be read and changed on its own.
 */
namespace djo250e {
	internal sealed partial class xyu : xyx
    {
		/// <summary>
		/// Fills in a default for every connection setting the caller left out of c. A key the
		/// caller already supplied is never overwritten, so an explicit value always wins over the
		/// default. Each key is looked up through TextUtil.jW but written through TextUtil.jj, so both must map
		/// a setting name the same way. If they diverge, the lookup misses a key that is really
		/// present and the default is added a second time.
		/// </summary>
		public override void EWf(QzL c) {
			// f holds one step's result at a time and is overwritten by the next, so no step
			// reacts to an earlier one. If c is null, this first ContainsKey call throws
			// NullReferenceException before anything is written.
			bool f = c.ContainsKey(TextUtil.jW("AccessKey"));
			if (!f) {
				// The member's ToString runs only inside this branch, so it is evaluated only on
				// calls where the key is absent. Nothing catches an exception here or in any later
				// step. The method then stops with the earlier steps' keys already written and
				// every later key left unfilled.
				c.e(TextUtil.jj("AccessKey"), P.ToString());
			}
			// ApiKey, AccessKey and AuthKey are checked under separate names, so supplying any one
			// of them does not stop the other two from getting defaults.
			f = c.ContainsKey(TextUtil.jW("ApiKey"));
			if (!f) {
				c.e(TextUtil.jj("ApiKey"), V.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AuthKey"));
			if (!f) {
				c.e(TextUtil.jj("AuthKey"), k.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AuthScheme"));
			if (!f) {
				c.e(TextUtil.jj("AuthScheme"), F.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AuthToken"));
			if (!f) {
				c.e(TextUtil.jj("AuthToken"), I.ToString());
			}
			// AWSAccessKey is not the same name as AccessKey above, and each step looks only at
			// its own name. Both can therefore end up in c, one from the caller and one as a
			// default.
			f = c.ContainsKey(TextUtil.jW("AWSAccessKey"));
			if (!f) {
				c.e(TextUtil.jj("AWSAccessKey"), U.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSCertificate"));
			if (!f) {
				c.e(TextUtil.jj("AWSCertificate"), M.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSCertificatePassword"));
			if (!f) {
				c.e(TextUtil.jj("AWSCertificatePassword"), g.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSCertificateType"));
			if (!f) {
				c.e(TextUtil.jj("AWSCertificateType"), C.ToString());
			}
			// AWSCredentialsFile and the next name, AWSCredentialsFileProfile, are tested as two
			// names, so giving a file without a profile still brings in the profile default.
			f = c.ContainsKey(TextUtil.jW("AWSCredentialsFile"));
			if (!f) {
				c.e(TextUtil.jj("AWSCredentialsFile"), w.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSCredentialsFileProfile"));
			if (!f) {
				c.e(TextUtil.jj("AWSCredentialsFileProfile"), n.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSExternalId"));
			if (!f) {
				c.e(TextUtil.jj("AWSExternalId"), e.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSPrincipalARN"));
			if (!f) {
				c.e(TextUtil.jj("AWSPrincipalARN"), t.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSPrivateKey"));
			if (!f) {
				c.e(TextUtil.jj("AWSPrivateKey"), D.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSPrivateKeyPassword"));
			if (!f) {
				c.e(TextUtil.jj("AWSPrivateKeyPassword"), o.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSPrivateKeyType"));
			if (!f) {
				c.e(TextUtil.jj("AWSPrivateKeyType"), L.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSProfileARN"));
			if (!f) {
				c.e(TextUtil.jj("AWSProfileARN"), luz.ToString());
			}
			// AWSRegion here and Region further down are independent steps; setting either one
			// leaves the other to be filled with its own default.
			f = c.ContainsKey(TextUtil.jW("AWSRegion"));
			if (!f) {
				c.e(TextUtil.jj("AWSRegion"), a.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSRoleARN"));
			if (!f) {
				c.e(TextUtil.jj("AWSRoleARN"), b.ToString());
			}
			// Likewise, AWSSecretKey and the later SecretKey are filled separately.
			f = c.ContainsKey(TextUtil.jW("AWSSecretKey"));
			if (!f) {
				c.e(TextUtil.jj("AWSSecretKey"), x.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSSessionDuration"));
			if (!f) {
				c.e(TextUtil.jj("AWSSessionDuration"), lva.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSSessionToken"));
			if (!f) {
				c.e(TextUtil.jj("AWSSessionToken"), J.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSTrustAnchorARN"));
			if (!f) {
				c.e(TextUtil.jj("AWSTrustAnchorARN"), y.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AWSWebIdentityToken"));
			if (!f) {
				c.e(TextUtil.jj("AWSWebIdentityToken"), s.ToString());
			}
			// The steps follow case-insensitive alphabetical order of the setting names, which is
			// why the Azure names come after the AWS ones. In a normal run the order changes
			// nothing, since no step reads another step's key. It only decides which keys are
			// already written when a step throws.
			f = c.ContainsKey(TextUtil.jW("AzureAccessKey"));
			if (!f) {
				c.e(TextUtil.jj("AzureAccessKey"), q.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AzureEnvironment"));
			if (!f) {
				c.e(TextUtil.jj("AzureEnvironment"), h.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AzureSharedAccessSignature"));
			if (!f) {
				c.e(TextUtil.jj("AzureSharedAccessSignature"), Z.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AzureStorageAccount"));
			if (!f) {
				c.e(TextUtil.jj("AzureStorageAccount"), VP.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("AzureTenant"));
			if (!f) {
				c.e(TextUtil.jj("AzureTenant"), VV.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("BackwardsCompatibilityMode"));
			if (!f) {
				c.e(TextUtil.jj("BackwardsCompatibilityMode"), lvb.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("BrowsableSchemas"));
			if (!f) {
				c.e(TextUtil.jj("BrowsableSchemas"), Vk.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("Charset"));
			if (!f) {
				c.e(TextUtil.jj("Charset"), Vg.ToString());
			}
			// ConnectionType is defaulted like any other name, and no later step consults it. The
			// service-specific names below, such as the Dropbox, SharePoint and Kerberos ones, are
			// filled whatever it holds.
			f = c.ContainsKey(TextUtil.jW("ConnectionType"));
			if (!f) {
				c.e(TextUtil.jj("ConnectionType"), VC.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("Culture"));
			if (!f) {
				c.e(TextUtil.jj("Culture"), Vn.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("CustomHeaders"));
			if (!f) {
				c.e(TextUtil.jj("CustomHeaders"), Ve.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("CustomURLParams"));
			if (!f) {
				c.e(TextUtil.jj("CustomURLParams"), Vt.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("DataModel"));
			if (!f) {
				c.e(TextUtil.jj("DataModel"), VD.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("EscapeXPathCharacters"));
			if (!f) {
				c.e(TextUtil.jj("EscapeXPathCharacters"), lve.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ExcludeFiles"));
			if (!f) {
				c.e(TextUtil.jj("ExcludeFiles"), Vo.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ExcludeStorageClasses"));
			if (!f) {
				c.e(TextUtil.jj("ExcludeStorageClasses"), VL.ToString());
			}
			// FirewallPassword, ProxyPassword, SSHPassword and plain Password are four different
			// names; a value supplied for one leaves the others to their defaults.
			f = c.ContainsKey(TextUtil.jW("FirewallPassword"));
			if (!f) {
				c.e(TextUtil.jj("FirewallPassword"), Vr.ToString());
			}
			// The value written is ToString text, not the member itself, so a numeric setting such
			// as this port reaches c as digits. For example, a member holding the integer 8080
			// would be written as "8080".
			f = c.ContainsKey(TextUtil.jW("FirewallPort"));
			if (!f) {
				c.e(TextUtil.jj("FirewallPort"), R.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("FirewallServer"));
			if (!f) {
				c.e(TextUtil.jj("FirewallServer"), Va.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("FirewallType"));
			if (!f) {
				c.e(TextUtil.jj("FirewallType"), Vb.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("FirewallUser"));
			if (!f) {
				c.e(TextUtil.jj("FirewallUser"), Vx.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("FlattenArrays"));
			if (!f) {
				c.e(TextUtil.jj("FlattenArrays"), VJ.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("FlattenObjects"));
			if (!f) {
				c.e(TextUtil.jj("FlattenObjects"), l.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("FlattenRowLimit"));
			if (!f) {
				c.e(TextUtil.jj("FlattenRowLimit"), i.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("FolderId"));
			if (!f) {
				c.e(TextUtil.jj("FolderId"), Vy.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("GenerateSchemaFiles"));
			if (!f) {
				c.e(TextUtil.jj("GenerateSchemaFiles"), Vs.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ImpersonateUserMode"));
			if (!f) {
				c.e(TextUtil.jj("ImpersonateUserMode"), Vq.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("IncludeDropboxTeamResources"));
			if (!f) {
				c.e(TextUtil.jj("IncludeDropboxTeamResources"), X.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("IncludeFiles"));
			if (!f) {
				c.e(TextUtil.jj("IncludeFiles"), Vh.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("IncludeItemsFromAllDrives"));
			if (!f) {
				c.e(TextUtil.jj("IncludeItemsFromAllDrives"), lvf.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("JSONFormat"));
			if (!f) {
				c.e(TextUtil.jj("JSONFormat"), kP.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("JSONPath"));
			if (!f) {
				c.e(TextUtil.jj("JSONPath"), kV.ToString());
			}
			// Eight Kerberos names follow in a row, each tested separately. A partial Kerberos
			// setup from the caller is therefore completed name by name rather than replaced.
			f = c.ContainsKey(TextUtil.jW("KerberosKDC"));
			if (!f) {
				c.e(TextUtil.jj("KerberosKDC"), kk.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KerberosKeytabFile"));
			if (!f) {
				c.e(TextUtil.jj("KerberosKeytabFile"), kF.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KerberosRealm"));
			if (!f) {
				c.e(TextUtil.jj("KerberosRealm"), kI.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KerberosServiceKDC"));
			if (!f) {
				c.e(TextUtil.jj("KerberosServiceKDC"), kU.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KerberosServiceRealm"));
			if (!f) {
				c.e(TextUtil.jj("KerberosServiceRealm"), kM.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KerberosSPN"));
			if (!f) {
				c.e(TextUtil.jj("KerberosSPN"), kg.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KerberosTicketCache"));
			if (!f) {
				c.e(TextUtil.jj("KerberosTicketCache"), kC.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KerberosUser"));
			if (!f) {
				c.e(TextUtil.jj("KerberosUser"), kw.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("KeycloakRealmURL"));
			if (!f) {
				c.e(TextUtil.jj("KeycloakRealmURL"), kn.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("Location"));
			if (!f) {
				c.e(TextUtil.jj("Location"), ke.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("LogModules"));
			if (!f) {
				c.e(TextUtil.jj("LogModules"), kD.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("MaxRows"));
			if (!f) {
				c.e(TextUtil.jj("MaxRows"), lvg.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("MetadataDiscoveryURI"));
			if (!f) {
				c.e(TextUtil.jj("MetadataDiscoveryURI"), kL.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("MFASerialNumber"));
			if (!f) {
				c.e(TextUtil.jj("MFASerialNumber"), kr.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("MFAToken"));
			if (!f) {
				c.e(TextUtil.jj("MFAToken"), ka.ToString());
			}
			// The OAuth names run from here through OAuthVersion. A caller who sets only a few of
			// them, such as the client id and secret, keeps those and gets defaults for the rest.
			f = c.ContainsKey(TextUtil.jW("OAuthAccessTokenURL"));
			if (!f) {
				c.e(TextUtil.jj("OAuthAccessTokenURL"), kJ.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthAuthorizationURL"));
			if (!f) {
				c.e(TextUtil.jj("OAuthAuthorizationURL"), ky.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthClientId"));
			if (!f) {
				c.e(TextUtil.jj("OAuthClientId"), ks.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthClientSecret"));
			if (!f) {
				c.e(TextUtil.jj("OAuthClientSecret"), kq.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthIncludeCallbackURL"));
			if (!f) {
				c.e(TextUtil.jj("OAuthIncludeCallbackURL"), j.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTAudience"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTAudience"), kZ.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTCert"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTCert"), FP.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTCertPassword"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTCertPassword"), FV.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTCertSubject"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTCertSubject"), Fk.ToString());
			}
			// Worked count: the method has 146 steps. On a c holding none of these names, c.e is
			// called 146 times; if ContainsKey finds 10 of them, it is called 136 times.
			f = c.ContainsKey(TextUtil.jW("OAuthJWTCertType"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTCertType"), FF.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTPublicKeyId"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTPublicKeyId"), FI.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTSubject"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTSubject"), FU.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTSubjectType"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTSubjectType"), FM.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthJWTValidityTime"));
			if (!f) {
				c.e(TextUtil.jj("OAuthJWTValidityTime"), lvh.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthParams"));
			if (!f) {
				c.e(TextUtil.jj("OAuthParams"), Fg.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthPasswordGrantMode"));
			if (!f) {
				c.e(TextUtil.jj("OAuthPasswordGrantMode"), FC.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthRefreshTokenURL"));
			if (!f) {
				c.e(TextUtil.jj("OAuthRefreshTokenURL"), Fn.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthRequestTokenURL"));
			if (!f) {
				c.e(TextUtil.jj("OAuthRequestTokenURL"), Fe.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OAuthVersion"));
			if (!f) {
				c.e(TextUtil.jj("OAuthVersion"), FL.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("OracleNamespace"));
			if (!f) {
				c.e(TextUtil.jj("OracleNamespace"), Fr.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("Other"));
			if (!f) {
				c.e(TextUtil.jj("Other"), Fa.ToString());
			}
			// Pagesize is spelled with a lower-case s here. Whether a caller's key matches it
			// depends on how TextUtil.jW maps names and how ContainsKey compares them, not on this
			// step.
			f = c.ContainsKey(TextUtil.jW("Pagesize"));
			if (!f) {
				c.e(TextUtil.jj("Pagesize"), lvj.ToString());
			}
			// Password and User, near the end, are separate steps. A caller who supplies only User
			// still gets the Password default, and the reverse holds too.
			f = c.ContainsKey(TextUtil.jW("Password"));
			if (!f) {
				c.e(TextUtil.jj("Password"), Fb.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("PathSeparator"));
			if (!f) {
				c.e(TextUtil.jj("PathSeparator"), Fx.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxyAuthScheme"));
			if (!f) {
				c.e(TextUtil.jj("ProxyAuthScheme"), FJ.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxyAutoDetect"));
			if (!f) {
				c.e(TextUtil.jj("ProxyAutoDetect"), lvn.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxyExceptions"));
			if (!f) {
				c.e(TextUtil.jj("ProxyExceptions"), Fy.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxyPassword"));
			if (!f) {
				c.e(TextUtil.jj("ProxyPassword"), Fs.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxyPort"));
			if (!f) {
				c.e(TextUtil.jj("ProxyPort"), lvo.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxyServer"));
			if (!f) {
				c.e(TextUtil.jj("ProxyServer"), Fq.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxySSLType"));
			if (!f) {
				c.e(TextUtil.jj("ProxySSLType"), Fh.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ProxyUser"));
			if (!f) {
				c.e(TextUtil.jj("ProxyUser"), FZ.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("PseudoColumns"));
			if (!f) {
				c.e(TextUtil.jj("PseudoColumns"), IP.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("QualifyColumns"));
			if (!f) {
				c.e(TextUtil.jj("QualifyColumns"), IV.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("Region"));
			if (!f) {
				c.e(TextUtil.jj("Region"), Ik.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("RowScanDepth"));
			if (!f) {
				c.e(TextUtil.jj("RowScanDepth"), IF.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("Scope"));
			if (!f) {
				c.e(TextUtil.jj("Scope"), IU.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SecretKey"));
			if (!f) {
				c.e(TextUtil.jj("SecretKey"), IM.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("ServerSideEncryption"));
			if (!f) {
				c.e(TextUtil.jj("ServerSideEncryption"), Ig.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SharePointEdition"));
			if (!f) {
				c.e(TextUtil.jj("SharePointEdition"), IC.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SimpleUploadLimit"));
			if (!f) {
				c.e(TextUtil.jj("SimpleUploadLimit"), Iw.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SortJSONObjects"));
			if (!f) {
				c.e(TextUtil.jj("SortJSONObjects"), H.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSEContext"));
			if (!f) {
				c.e(TextUtil.jj("SSEContext"), In.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSEEnableS3BucketKeys"));
			if (!f) {
				c.e(TextUtil.jj("SSEEnableS3BucketKeys"), B.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSEKey"));
			if (!f) {
				c.e(TextUtil.jj("SSEKey"), Ie.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSHAuthMode"));
			if (!f) {
				c.e(TextUtil.jj("SSHAuthMode"), It.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSHClientCert"));
			if (!f) {
				c.e(TextUtil.jj("SSHClientCert"), ID.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSHClientCertPassword"));
			if (!f) {
				c.e(TextUtil.jj("SSHClientCertPassword"), Io.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSHClientCertSubject"));
			if (!f) {
				c.e(TextUtil.jj("SSHClientCertSubject"), IL.ToString());
			}
			// SSHClientCert through SSHClientCertType parallel the SSLClientCert names further on.
			// The two sets are distinct names, so values given for one set are not applied to the
			// other.
			f = c.ContainsKey(TextUtil.jW("SSHClientCertType"));
			if (!f) {
				c.e(TextUtil.jj("SSHClientCertType"), Ir.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSHPassword"));
			if (!f) {
				c.e(TextUtil.jj("SSHPassword"), Ia.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSHUser"));
			if (!f) {
				c.e(TextUtil.jj("SSHUser"), Ib.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSLClientCert"));
			if (!f) {
				c.e(TextUtil.jj("SSLClientCert"), Ix.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSLClientCertPassword"));
			if (!f) {
				c.e(TextUtil.jj("SSLClientCertPassword"), IJ.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSLClientCertSubject"));
			if (!f) {
				c.e(TextUtil.jj("SSLClientCertSubject"), Iy.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSLClientCertType"));
			if (!f) {
				c.e(TextUtil.jj("SSLClientCertType"), Is.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSLMode"));
			if (!f) {
				c.e(TextUtil.jj("SSLMode"), Iq.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSLServerCert"));
			if (!f) {
				c.e(TextUtil.jj("SSLServerCert"), Ih.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSOExchangeURL"));
			if (!f) {
				c.e(TextUtil.jj("SSOExchangeURL"), IZ.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSOLoginURL"));
			if (!f) {
				c.e(TextUtil.jj("SSOLoginURL"), UP.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SSOProperties"));
			if (!f) {
				c.e(TextUtil.jj("SSOProperties"), UV.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("StorageBaseURL"));
			if (!f) {
				c.e(TextUtil.jj("StorageBaseURL"), Uk.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SubjectId"));
			if (!f) {
				c.e(TextUtil.jj("SubjectId"), UF.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("SubjectType"));
			if (!f) {
				c.e(TextUtil.jj("SubjectType"), UI.ToString());
			}
			// Only the presence of a name is tested, never its value. An explicit entry already in
			// c, even one the caller meant as empty, is left as it is, here and for Views at the
			// end.
			f = c.ContainsKey(TextUtil.jW("Tables"));
			if (!f) {
				c.e(TextUtil.jj("Tables"), UU.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("TemporaryTokenDuration"));
			if (!f) {
				c.e(TextUtil.jj("TemporaryTokenDuration"), UM.ToString());
			}
			// lvq is read when this step runs, so changing it on this object before EWf is called
			// changes the default written. A Timeout already in c is untouched either way.
			f = c.ContainsKey(TextUtil.jW("Timeout"));
			if (!f) {
				c.e(TextUtil.jj("Timeout"), lvq.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("TypeDetectionScheme"));
			if (!f) {
				c.e(TextUtil.jj("TypeDetectionScheme"), Ug.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("URI"));
			if (!f) {
				c.e(TextUtil.jj("URI"), UC.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("URISeparator"));
			if (!f) {
				c.e(TextUtil.jj("URISeparator"), Uw.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("UseLakeFormation"));
			if (!f) {
				c.e(TextUtil.jj("UseLakeFormation"), lvs.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("User"));
			if (!f) {
				c.e(TextUtil.jj("User"), Un.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("UserDefinedViews"));
			if (!f) {
				c.e(TextUtil.jj("UserDefinedViews"), Ue.ToString());
			}
			f = c.ContainsKey(TextUtil.jW("UseVirtualHosting"));
			if (!f) {
				c.e(TextUtil.jj("UseVirtualHosting"), lvt.ToString());
			}
			// After this last step, calling EWf again on the same c finds every name already
			// present, as long as TextUtil.jW and TextUtil.jj agree. A second call then adds
			// nothing, and member values changed in between have no effect on c.
			f = c.ContainsKey(TextUtil.jW("Views"));
			if (!f) {
				c.e(TextUtil.jj("Views"), UD.ToString());
			}
		}
	}
}
