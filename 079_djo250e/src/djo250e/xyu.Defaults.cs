namespace djo250e {
	internal sealed partial class xyu : xyx
    {
		/// <summary>
		/// Fills in a default for every connection setting the caller left out of c. A key the
		/// caller already supplied is never overwritten, so an explicit value always wins over the
		/// default. Each key is looked up through wI.jW but written through wI.jj, so both must map
		/// a setting name the same way. If they diverge, the lookup misses a key that is really
		/// present and the default is added a second time.
		/// </summary>
		public override void EWf(QzL c) {
			// Every block below repeats one pattern: test with ContainsKey, then add the default
			// only when the key is absent. The test must come before the add so that a caller's
			// setting survives. Reordering the blocks changes nothing, because each one touches
			// only its own key.
			bool f = c.ContainsKey(wI.jW("AccessKey"));
			if (!f) {
				// The default is stored as text through ToString, so c holds string values only.
				// Numeric and boolean defaults such as MaxRows or ProxyAutoDetect reach c in their
				// ToString form and must be parsed back by whatever reads them.
				c.e(wI.jj("AccessKey"), P.ToString());
			}
			f = c.ContainsKey(wI.jW("ApiKey"));
			if (!f) {
				c.e(wI.jj("ApiKey"), V.ToString());
			}
			f = c.ContainsKey(wI.jW("AuthKey"));
			if (!f) {
				c.e(wI.jj("AuthKey"), k.ToString());
			}
			f = c.ContainsKey(wI.jW("AuthScheme"));
			if (!f) {
				c.e(wI.jj("AuthScheme"), F.ToString());
			}
			f = c.ContainsKey(wI.jW("AuthToken"));
			if (!f) {
				c.e(wI.jj("AuthToken"), I.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSAccessKey"));
			if (!f) {
				c.e(wI.jj("AWSAccessKey"), U.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSCertificate"));
			if (!f) {
				c.e(wI.jj("AWSCertificate"), M.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSCertificatePassword"));
			if (!f) {
				// Secret settings such as passwords, keys and tokens get a default here too when
				// absent. The key is therefore present afterwards, even if the caller never
				// supplied a value for it.
				c.e(wI.jj("AWSCertificatePassword"), g.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSCertificateType"));
			if (!f) {
				c.e(wI.jj("AWSCertificateType"), C.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSCredentialsFile"));
			if (!f) {
				c.e(wI.jj("AWSCredentialsFile"), w.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSCredentialsFileProfile"));
			if (!f) {
				c.e(wI.jj("AWSCredentialsFileProfile"), n.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSExternalId"));
			if (!f) {
				c.e(wI.jj("AWSExternalId"), e.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSPrincipalARN"));
			if (!f) {
				c.e(wI.jj("AWSPrincipalARN"), t.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSPrivateKey"));
			if (!f) {
				c.e(wI.jj("AWSPrivateKey"), D.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSPrivateKeyPassword"));
			if (!f) {
				c.e(wI.jj("AWSPrivateKeyPassword"), o.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSPrivateKeyType"));
			if (!f) {
				c.e(wI.jj("AWSPrivateKeyType"), L.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSProfileARN"));
			if (!f) {
				c.e(wI.jj("AWSProfileARN"), luz.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSRegion"));
			if (!f) {
				c.e(wI.jj("AWSRegion"), a.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSRoleARN"));
			if (!f) {
				c.e(wI.jj("AWSRoleARN"), b.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSSecretKey"));
			if (!f) {
				c.e(wI.jj("AWSSecretKey"), x.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSSessionDuration"));
			if (!f) {
				c.e(wI.jj("AWSSessionDuration"), lva.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSSessionToken"));
			if (!f) {
				c.e(wI.jj("AWSSessionToken"), J.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSTrustAnchorARN"));
			if (!f) {
				c.e(wI.jj("AWSTrustAnchorARN"), y.ToString());
			}
			f = c.ContainsKey(wI.jW("AWSWebIdentityToken"));
			if (!f) {
				c.e(wI.jj("AWSWebIdentityToken"), s.ToString());
			}
			f = c.ContainsKey(wI.jW("AzureAccessKey"));
			if (!f) {
				c.e(wI.jj("AzureAccessKey"), q.ToString());
			}
			f = c.ContainsKey(wI.jW("AzureEnvironment"));
			if (!f) {
				c.e(wI.jj("AzureEnvironment"), h.ToString());
			}
			f = c.ContainsKey(wI.jW("AzureSharedAccessSignature"));
			if (!f) {
				c.e(wI.jj("AzureSharedAccessSignature"), Z.ToString());
			}
			f = c.ContainsKey(wI.jW("AzureStorageAccount"));
			if (!f) {
				c.e(wI.jj("AzureStorageAccount"), VP.ToString());
			}
			f = c.ContainsKey(wI.jW("AzureTenant"));
			if (!f) {
				c.e(wI.jj("AzureTenant"), VV.ToString());
			}
			f = c.ContainsKey(wI.jW("BackwardsCompatibilityMode"));
			if (!f) {
				c.e(wI.jj("BackwardsCompatibilityMode"), lvb.ToString());
			}
			f = c.ContainsKey(wI.jW("BrowsableSchemas"));
			if (!f) {
				c.e(wI.jj("BrowsableSchemas"), Vk.ToString());
			}
			f = c.ContainsKey(wI.jW("Charset"));
			if (!f) {
				c.e(wI.jj("Charset"), Vg.ToString());
			}
			f = c.ContainsKey(wI.jW("ConnectionType"));
			if (!f) {
				c.e(wI.jj("ConnectionType"), VC.ToString());
			}
			f = c.ContainsKey(wI.jW("Culture"));
			if (!f) {
				c.e(wI.jj("Culture"), Vn.ToString());
			}
			f = c.ContainsKey(wI.jW("CustomHeaders"));
			if (!f) {
				c.e(wI.jj("CustomHeaders"), Ve.ToString());
			}
			f = c.ContainsKey(wI.jW("CustomURLParams"));
			if (!f) {
				c.e(wI.jj("CustomURLParams"), Vt.ToString());
			}
			f = c.ContainsKey(wI.jW("DataModel"));
			if (!f) {
				c.e(wI.jj("DataModel"), VD.ToString());
			}
			f = c.ContainsKey(wI.jW("EscapeXPathCharacters"));
			if (!f) {
				c.e(wI.jj("EscapeXPathCharacters"), lve.ToString());
			}
			f = c.ContainsKey(wI.jW("ExcludeFiles"));
			if (!f) {
				c.e(wI.jj("ExcludeFiles"), Vo.ToString());
			}
			f = c.ContainsKey(wI.jW("ExcludeStorageClasses"));
			if (!f) {
				c.e(wI.jj("ExcludeStorageClasses"), VL.ToString());
			}
			f = c.ContainsKey(wI.jW("FirewallPassword"));
			if (!f) {
				c.e(wI.jj("FirewallPassword"), Vr.ToString());
			}
			f = c.ContainsKey(wI.jW("FirewallPort"));
			if (!f) {
				// FirewallPort and ProxyPort are filled the same way as text. Code reading c sees
				// a key for them after this call whether or not the caller set one.
				c.e(wI.jj("FirewallPort"), R.ToString());
			}
			f = c.ContainsKey(wI.jW("FirewallServer"));
			if (!f) {
				c.e(wI.jj("FirewallServer"), Va.ToString());
			}
			f = c.ContainsKey(wI.jW("FirewallType"));
			if (!f) {
				c.e(wI.jj("FirewallType"), Vb.ToString());
			}
			f = c.ContainsKey(wI.jW("FirewallUser"));
			if (!f) {
				c.e(wI.jj("FirewallUser"), Vx.ToString());
			}
			f = c.ContainsKey(wI.jW("FlattenArrays"));
			if (!f) {
				c.e(wI.jj("FlattenArrays"), VJ.ToString());
			}
			f = c.ContainsKey(wI.jW("FlattenObjects"));
			if (!f) {
				c.e(wI.jj("FlattenObjects"), l.ToString());
			}
			f = c.ContainsKey(wI.jW("FlattenRowLimit"));
			if (!f) {
				c.e(wI.jj("FlattenRowLimit"), i.ToString());
			}
			f = c.ContainsKey(wI.jW("FolderId"));
			if (!f) {
				c.e(wI.jj("FolderId"), Vy.ToString());
			}
			f = c.ContainsKey(wI.jW("GenerateSchemaFiles"));
			if (!f) {
				c.e(wI.jj("GenerateSchemaFiles"), Vs.ToString());
			}
			f = c.ContainsKey(wI.jW("ImpersonateUserMode"));
			if (!f) {
				c.e(wI.jj("ImpersonateUserMode"), Vq.ToString());
			}
			f = c.ContainsKey(wI.jW("IncludeDropboxTeamResources"));
			if (!f) {
				c.e(wI.jj("IncludeDropboxTeamResources"), X.ToString());
			}
			f = c.ContainsKey(wI.jW("IncludeFiles"));
			if (!f) {
				c.e(wI.jj("IncludeFiles"), Vh.ToString());
			}
			f = c.ContainsKey(wI.jW("IncludeItemsFromAllDrives"));
			if (!f) {
				c.e(wI.jj("IncludeItemsFromAllDrives"), lvf.ToString());
			}
			f = c.ContainsKey(wI.jW("JSONFormat"));
			if (!f) {
				c.e(wI.jj("JSONFormat"), kP.ToString());
			}
			f = c.ContainsKey(wI.jW("JSONPath"));
			if (!f) {
				c.e(wI.jj("JSONPath"), kV.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosKDC"));
			if (!f) {
				c.e(wI.jj("KerberosKDC"), kk.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosKeytabFile"));
			if (!f) {
				c.e(wI.jj("KerberosKeytabFile"), kF.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosRealm"));
			if (!f) {
				c.e(wI.jj("KerberosRealm"), kI.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosServiceKDC"));
			if (!f) {
				c.e(wI.jj("KerberosServiceKDC"), kU.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosServiceRealm"));
			if (!f) {
				c.e(wI.jj("KerberosServiceRealm"), kM.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosSPN"));
			if (!f) {
				c.e(wI.jj("KerberosSPN"), kg.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosTicketCache"));
			if (!f) {
				c.e(wI.jj("KerberosTicketCache"), kC.ToString());
			}
			f = c.ContainsKey(wI.jW("KerberosUser"));
			if (!f) {
				c.e(wI.jj("KerberosUser"), kw.ToString());
			}
			f = c.ContainsKey(wI.jW("KeycloakRealmURL"));
			if (!f) {
				c.e(wI.jj("KeycloakRealmURL"), kn.ToString());
			}
			f = c.ContainsKey(wI.jW("Location"));
			if (!f) {
				c.e(wI.jj("Location"), ke.ToString());
			}
			f = c.ContainsKey(wI.jW("LogModules"));
			if (!f) {
				c.e(wI.jj("LogModules"), kD.ToString());
			}
			f = c.ContainsKey(wI.jW("MaxRows"));
			if (!f) {
				// MaxRows, Pagesize, Timeout and similar limits are filled here. Code that reads
				// them can rely on the key being present after this method has run.
				c.e(wI.jj("MaxRows"), lvg.ToString());
			}
			f = c.ContainsKey(wI.jW("MetadataDiscoveryURI"));
			if (!f) {
				c.e(wI.jj("MetadataDiscoveryURI"), kL.ToString());
			}
			f = c.ContainsKey(wI.jW("MFASerialNumber"));
			if (!f) {
				c.e(wI.jj("MFASerialNumber"), kr.ToString());
			}
			f = c.ContainsKey(wI.jW("MFAToken"));
			if (!f) {
				c.e(wI.jj("MFAToken"), ka.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthAccessTokenURL"));
			if (!f) {
				c.e(wI.jj("OAuthAccessTokenURL"), kJ.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthAuthorizationURL"));
			if (!f) {
				c.e(wI.jj("OAuthAuthorizationURL"), ky.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthClientId"));
			if (!f) {
				c.e(wI.jj("OAuthClientId"), ks.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthClientSecret"));
			if (!f) {
				c.e(wI.jj("OAuthClientSecret"), kq.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthIncludeCallbackURL"));
			if (!f) {
				c.e(wI.jj("OAuthIncludeCallbackURL"), j.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTAudience"));
			if (!f) {
				c.e(wI.jj("OAuthJWTAudience"), kZ.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTCert"));
			if (!f) {
				c.e(wI.jj("OAuthJWTCert"), FP.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTCertPassword"));
			if (!f) {
				c.e(wI.jj("OAuthJWTCertPassword"), FV.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTCertSubject"));
			if (!f) {
				c.e(wI.jj("OAuthJWTCertSubject"), Fk.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTCertType"));
			if (!f) {
				c.e(wI.jj("OAuthJWTCertType"), FF.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTPublicKeyId"));
			if (!f) {
				c.e(wI.jj("OAuthJWTPublicKeyId"), FI.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTSubject"));
			if (!f) {
				c.e(wI.jj("OAuthJWTSubject"), FU.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTSubjectType"));
			if (!f) {
				c.e(wI.jj("OAuthJWTSubjectType"), FM.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthJWTValidityTime"));
			if (!f) {
				c.e(wI.jj("OAuthJWTValidityTime"), lvh.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthParams"));
			if (!f) {
				c.e(wI.jj("OAuthParams"), Fg.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthPasswordGrantMode"));
			if (!f) {
				c.e(wI.jj("OAuthPasswordGrantMode"), FC.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthRefreshTokenURL"));
			if (!f) {
				c.e(wI.jj("OAuthRefreshTokenURL"), Fn.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthRequestTokenURL"));
			if (!f) {
				c.e(wI.jj("OAuthRequestTokenURL"), Fe.ToString());
			}
			f = c.ContainsKey(wI.jW("OAuthVersion"));
			if (!f) {
				c.e(wI.jj("OAuthVersion"), FL.ToString());
			}
			f = c.ContainsKey(wI.jW("OracleNamespace"));
			if (!f) {
				c.e(wI.jj("OracleNamespace"), Fr.ToString());
			}
			// Other is filled like any other key. Its default goes in as a single string, not as
			// separate entries.
			f = c.ContainsKey(wI.jW("Other"));
			if (!f) {
				c.e(wI.jj("Other"), Fa.ToString());
			}
			f = c.ContainsKey(wI.jW("Pagesize"));
			if (!f) {
				c.e(wI.jj("Pagesize"), lvj.ToString());
			}
			f = c.ContainsKey(wI.jW("Password"));
			if (!f) {
				c.e(wI.jj("Password"), Fb.ToString());
			}
			f = c.ContainsKey(wI.jW("PathSeparator"));
			if (!f) {
				c.e(wI.jj("PathSeparator"), Fx.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxyAuthScheme"));
			if (!f) {
				c.e(wI.jj("ProxyAuthScheme"), FJ.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxyAutoDetect"));
			if (!f) {
				c.e(wI.jj("ProxyAutoDetect"), lvn.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxyExceptions"));
			if (!f) {
				c.e(wI.jj("ProxyExceptions"), Fy.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxyPassword"));
			if (!f) {
				c.e(wI.jj("ProxyPassword"), Fs.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxyPort"));
			if (!f) {
				c.e(wI.jj("ProxyPort"), lvo.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxyServer"));
			if (!f) {
				c.e(wI.jj("ProxyServer"), Fq.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxySSLType"));
			if (!f) {
				c.e(wI.jj("ProxySSLType"), Fh.ToString());
			}
			f = c.ContainsKey(wI.jW("ProxyUser"));
			if (!f) {
				c.e(wI.jj("ProxyUser"), FZ.ToString());
			}
			f = c.ContainsKey(wI.jW("PseudoColumns"));
			if (!f) {
				c.e(wI.jj("PseudoColumns"), IP.ToString());
			}
			f = c.ContainsKey(wI.jW("QualifyColumns"));
			if (!f) {
				c.e(wI.jj("QualifyColumns"), IV.ToString());
			}
			f = c.ContainsKey(wI.jW("Region"));
			if (!f) {
				c.e(wI.jj("Region"), Ik.ToString());
			}
			f = c.ContainsKey(wI.jW("RowScanDepth"));
			if (!f) {
				c.e(wI.jj("RowScanDepth"), IF.ToString());
			}
			f = c.ContainsKey(wI.jW("Scope"));
			if (!f) {
				c.e(wI.jj("Scope"), IU.ToString());
			}
			f = c.ContainsKey(wI.jW("SecretKey"));
			if (!f) {
				c.e(wI.jj("SecretKey"), IM.ToString());
			}
			f = c.ContainsKey(wI.jW("ServerSideEncryption"));
			if (!f) {
				c.e(wI.jj("ServerSideEncryption"), Ig.ToString());
			}
			f = c.ContainsKey(wI.jW("SharePointEdition"));
			if (!f) {
				c.e(wI.jj("SharePointEdition"), IC.ToString());
			}
			f = c.ContainsKey(wI.jW("SimpleUploadLimit"));
			if (!f) {
				c.e(wI.jj("SimpleUploadLimit"), Iw.ToString());
			}
			f = c.ContainsKey(wI.jW("SortJSONObjects"));
			if (!f) {
				c.e(wI.jj("SortJSONObjects"), H.ToString());
			}
			f = c.ContainsKey(wI.jW("SSEContext"));
			if (!f) {
				c.e(wI.jj("SSEContext"), In.ToString());
			}
			f = c.ContainsKey(wI.jW("SSEEnableS3BucketKeys"));
			if (!f) {
				c.e(wI.jj("SSEEnableS3BucketKeys"), B.ToString());
			}
			f = c.ContainsKey(wI.jW("SSEKey"));
			if (!f) {
				c.e(wI.jj("SSEKey"), Ie.ToString());
			}
			f = c.ContainsKey(wI.jW("SSHAuthMode"));
			if (!f) {
				c.e(wI.jj("SSHAuthMode"), It.ToString());
			}
			f = c.ContainsKey(wI.jW("SSHClientCert"));
			if (!f) {
				c.e(wI.jj("SSHClientCert"), ID.ToString());
			}
			f = c.ContainsKey(wI.jW("SSHClientCertPassword"));
			if (!f) {
				c.e(wI.jj("SSHClientCertPassword"), Io.ToString());
			}
			f = c.ContainsKey(wI.jW("SSHClientCertSubject"));
			if (!f) {
				c.e(wI.jj("SSHClientCertSubject"), IL.ToString());
			}
			f = c.ContainsKey(wI.jW("SSHClientCertType"));
			if (!f) {
				c.e(wI.jj("SSHClientCertType"), Ir.ToString());
			}
			f = c.ContainsKey(wI.jW("SSHPassword"));
			if (!f) {
				c.e(wI.jj("SSHPassword"), Ia.ToString());
			}
			f = c.ContainsKey(wI.jW("SSHUser"));
			if (!f) {
				c.e(wI.jj("SSHUser"), Ib.ToString());
			}
			f = c.ContainsKey(wI.jW("SSLClientCert"));
			if (!f) {
				c.e(wI.jj("SSLClientCert"), Ix.ToString());
			}
			f = c.ContainsKey(wI.jW("SSLClientCertPassword"));
			if (!f) {
				c.e(wI.jj("SSLClientCertPassword"), IJ.ToString());
			}
			f = c.ContainsKey(wI.jW("SSLClientCertSubject"));
			if (!f) {
				c.e(wI.jj("SSLClientCertSubject"), Iy.ToString());
			}
			f = c.ContainsKey(wI.jW("SSLClientCertType"));
			if (!f) {
				c.e(wI.jj("SSLClientCertType"), Is.ToString());
			}
			f = c.ContainsKey(wI.jW("SSLMode"));
			if (!f) {
				c.e(wI.jj("SSLMode"), Iq.ToString());
			}
			f = c.ContainsKey(wI.jW("SSLServerCert"));
			if (!f) {
				c.e(wI.jj("SSLServerCert"), Ih.ToString());
			}
			f = c.ContainsKey(wI.jW("SSOExchangeURL"));
			if (!f) {
				c.e(wI.jj("SSOExchangeURL"), IZ.ToString());
			}
			f = c.ContainsKey(wI.jW("SSOLoginURL"));
			if (!f) {
				c.e(wI.jj("SSOLoginURL"), UP.ToString());
			}
			f = c.ContainsKey(wI.jW("SSOProperties"));
			if (!f) {
				c.e(wI.jj("SSOProperties"), UV.ToString());
			}
			f = c.ContainsKey(wI.jW("StorageBaseURL"));
			if (!f) {
				c.e(wI.jj("StorageBaseURL"), Uk.ToString());
			}
			f = c.ContainsKey(wI.jW("SubjectId"));
			if (!f) {
				c.e(wI.jj("SubjectId"), UF.ToString());
			}
			f = c.ContainsKey(wI.jW("SubjectType"));
			if (!f) {
				c.e(wI.jj("SubjectType"), UI.ToString());
			}
			f = c.ContainsKey(wI.jW("Tables"));
			if (!f) {
				c.e(wI.jj("Tables"), UU.ToString());
			}
			f = c.ContainsKey(wI.jW("TemporaryTokenDuration"));
			if (!f) {
				c.e(wI.jj("TemporaryTokenDuration"), UM.ToString());
			}
			f = c.ContainsKey(wI.jW("Timeout"));
			if (!f) {
				c.e(wI.jj("Timeout"), lvq.ToString());
			}
			f = c.ContainsKey(wI.jW("TypeDetectionScheme"));
			if (!f) {
				c.e(wI.jj("TypeDetectionScheme"), Ug.ToString());
			}
			f = c.ContainsKey(wI.jW("URI"));
			if (!f) {
				c.e(wI.jj("URI"), UC.ToString());
			}
			f = c.ContainsKey(wI.jW("URISeparator"));
			if (!f) {
				c.e(wI.jj("URISeparator"), Uw.ToString());
			}
			f = c.ContainsKey(wI.jW("UseLakeFormation"));
			if (!f) {
				c.e(wI.jj("UseLakeFormation"), lvs.ToString());
			}
			f = c.ContainsKey(wI.jW("User"));
			if (!f) {
				c.e(wI.jj("User"), Un.ToString());
			}
			f = c.ContainsKey(wI.jW("UserDefinedViews"));
			if (!f) {
				c.e(wI.jj("UserDefinedViews"), Ue.ToString());
			}
			f = c.ContainsKey(wI.jW("UseVirtualHosting"));
			if (!f) {
				c.e(wI.jj("UseVirtualHosting"), lvt.ToString());
			}
			f = c.ContainsKey(wI.jW("Views"));
			if (!f) {
				// Views is the last setting handled. A new setting needs its own ContainsKey
				// block, or it will have no default and may be missing from c.
				c.e(wI.jj("Views"), UD.ToString());
			}
		}
	}
}
