namespace djo250e {
  internal sealed partial class xyw : xyx {
    /// <summary>
    /// Fills in every supported option that the caller has not already set, using this builder's
    /// current value as text. An entry already in the set is never overwritten, so values the
    /// caller supplied win over the builder's own. With an empty set, every option listed here is
    /// added. The options are checked one after another in the order written. If any backing field
    /// is a null reference, its ToString call throws a NullReferenceException and the method stops
    /// partway, leaving the options before it added and the ones after it missing.
    /// </summary>
    public override void EWf(QzL properties) {
      // The presence check builds its key with wI.jW, while the insert below builds it with wI.jj.
      // The skip only works if both calls yield the same key for the same option name. Keep each
      // pair using the same literal so a changed name cannot make the check and the insert
      // disagree.
      bool exists = properties.ContainsKey(wI.jW("AccessKey"));
      if (!exists) {
        // The value is this.P rendered with ToString, so the text reflects the field at the moment
        // of the call. Later changes to the field are not carried into entries already added.
        properties.e(wI.jj("AccessKey"), this.P.ToString());
      }
      
      // Every block below repeats the same three steps: check the key, and only if it is absent,
      // add the name with the field's text. When adding a new option, copy this shape and give the
      // same string to both wI.jW and wI.jj.
      exists = properties.ContainsKey(wI.jW("ApiKey"));
      if (!exists) {
        properties.e(wI.jj("ApiKey"), this.V.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AuthKey"));
      if (!exists) {
        properties.e(wI.jj("AuthKey"), this.k.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AuthScheme"));
      if (!exists) {
        properties.e(wI.jj("AuthScheme"), this.F.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AuthToken"));
      if (!exists) {
        properties.e(wI.jj("AuthToken"), this.I.ToString());
      }
      
      // Values such as this.r are turned to text with the type's own ToString, so whatever format
      // that type produces is what ends up in the set. For a bool that is "True" or "False".
      exists = properties.ContainsKey(wI.jW("AutoCache"));
      if (!exists) {
        properties.e(wI.jj("AutoCache"), this.r.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSAccessKey"));
      if (!exists) {
        properties.e(wI.jj("AWSAccessKey"), this.U.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSCertificate"));
      if (!exists) {
        properties.e(wI.jj("AWSCertificate"), this.M.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSCertificatePassword"));
      if (!exists) {
        properties.e(wI.jj("AWSCertificatePassword"), this.g.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSCertificateType"));
      if (!exists) {
        properties.e(wI.jj("AWSCertificateType"), this.C.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSCredentialsFile"));
      if (!exists) {
        properties.e(wI.jj("AWSCredentialsFile"), this.w.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSCredentialsFileProfile"));
      if (!exists) {
        properties.e(wI.jj("AWSCredentialsFileProfile"), this.n.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSExternalId"));
      if (!exists) {
        properties.e(wI.jj("AWSExternalId"), this.e.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSPrincipalARN"));
      if (!exists) {
        properties.e(wI.jj("AWSPrincipalARN"), this.t.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSPrivateKey"));
      if (!exists) {
        properties.e(wI.jj("AWSPrivateKey"), this.D.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSPrivateKeyPassword"));
      if (!exists) {
        properties.e(wI.jj("AWSPrivateKeyPassword"), this.o.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSPrivateKeyType"));
      if (!exists) {
        properties.e(wI.jj("AWSPrivateKeyType"), this.L.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSProfileARN"));
      if (!exists) {
        properties.e(wI.jj("AWSProfileARN"), this.luz.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSRegion"));
      if (!exists) {
        properties.e(wI.jj("AWSRegion"), this.a.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSRoleARN"));
      if (!exists) {
        properties.e(wI.jj("AWSRoleARN"), this.b.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSSecretKey"));
      if (!exists) {
        properties.e(wI.jj("AWSSecretKey"), this.x.ToString());
      }
      
      // Duration, size and count fields like this.lva are written with their default ToString. No
      // format string or culture is passed, so the text follows that type's default formatting.
      exists = properties.ContainsKey(wI.jW("AWSSessionDuration"));
      if (!exists) {
        properties.e(wI.jj("AWSSessionDuration"), this.lva.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSSessionToken"));
      if (!exists) {
        properties.e(wI.jj("AWSSessionToken"), this.J.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSTrustAnchorARN"));
      if (!exists) {
        properties.e(wI.jj("AWSTrustAnchorARN"), this.y.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AWSWebIdentityToken"));
      if (!exists) {
        properties.e(wI.jj("AWSWebIdentityToken"), this.s.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AzureAccessKey"));
      if (!exists) {
        properties.e(wI.jj("AzureAccessKey"), this.q.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AzureEnvironment"));
      if (!exists) {
        properties.e(wI.jj("AzureEnvironment"), this.h.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AzureSharedAccessSignature"));
      if (!exists) {
        properties.e(wI.jj("AzureSharedAccessSignature"), this.Z.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AzureStorageAccount"));
      if (!exists) {
        properties.e(wI.jj("AzureStorageAccount"), this.VP.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("AzureTenant"));
      if (!exists) {
        properties.e(wI.jj("AzureTenant"), this.VV.ToString());
      }
      
      // Most backing fields have short names, but a few, such as this.lvb here, use a different
      // naming run. The option name in the string is the only link between a field and its key, so
      // check it when moving or renaming fields.
      exists = properties.ContainsKey(wI.jW("BackwardsCompatibilityMode"));
      if (!exists) {
        properties.e(wI.jj("BackwardsCompatibilityMode"), this.lvb.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("BatchSize"));
      if (!exists) {
        properties.e(wI.jj("BatchSize"), this.lvc.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("BrowsableSchemas"));
      if (!exists) {
        properties.e(wI.jj("BrowsableSchemas"), this.Vk.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CacheConnection"));
      if (!exists) {
        properties.e(wI.jj("CacheConnection"), this.VF.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CacheLocation"));
      if (!exists) {
        properties.e(wI.jj("CacheLocation"), this.VI.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CacheMetadata"));
      if (!exists) {
        properties.e(wI.jj("CacheMetadata"), this.Q.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CacheProvider"));
      if (!exists) {
        properties.e(wI.jj("CacheProvider"), this.VU.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CacheTolerance"));
      if (!exists) {
        properties.e(wI.jj("CacheTolerance"), this.E.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CallbackURL"));
      if (!exists) {
        properties.e(wI.jj("CallbackURL"), this.VM.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Charset"));
      if (!exists) {
        properties.e(wI.jj("Charset"), this.Vg.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ConnectionLifeTime"));
      if (!exists) {
        properties.e(wI.jj("ConnectionLifeTime"), this.lvd.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ConnectionType"));
      if (!exists) {
        properties.e(wI.jj("ConnectionType"), this.VC.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CredentialsLocation"));
      if (!exists) {
        properties.e(wI.jj("CredentialsLocation"), this.Vw.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Culture"));
      if (!exists) {
        properties.e(wI.jj("Culture"), this.Vn.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CustomHeaders"));
      if (!exists) {
        properties.e(wI.jj("CustomHeaders"), this.Ve.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("CustomURLParams"));
      if (!exists) {
        properties.e(wI.jj("CustomURLParams"), this.Vt.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("DataModel"));
      if (!exists) {
        properties.e(wI.jj("DataModel"), this.VD.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("EscapeXPathCharacters"));
      if (!exists) {
        properties.e(wI.jj("EscapeXPathCharacters"), this.lve.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ExcludeFiles"));
      if (!exists) {
        properties.e(wI.jj("ExcludeFiles"), this.Vo.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ExcludeStorageClasses"));
      if (!exists) {
        properties.e(wI.jj("ExcludeStorageClasses"), this.VL.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FirewallPassword"));
      if (!exists) {
        properties.e(wI.jj("FirewallPassword"), this.Vr.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FirewallPort"));
      if (!exists) {
        properties.e(wI.jj("FirewallPort"), this.R.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FirewallServer"));
      if (!exists) {
        properties.e(wI.jj("FirewallServer"), this.Va.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FirewallType"));
      if (!exists) {
        properties.e(wI.jj("FirewallType"), this.Vb.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FirewallUser"));
      if (!exists) {
        properties.e(wI.jj("FirewallUser"), this.Vx.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FlattenArrays"));
      if (!exists) {
        properties.e(wI.jj("FlattenArrays"), this.VJ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FlattenObjects"));
      if (!exists) {
        properties.e(wI.jj("FlattenObjects"), this.l.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FlattenRowLimit"));
      if (!exists) {
        properties.e(wI.jj("FlattenRowLimit"), this.i.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("FolderId"));
      if (!exists) {
        properties.e(wI.jj("FolderId"), this.Vy.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("GenerateSchemaFiles"));
      if (!exists) {
        properties.e(wI.jj("GenerateSchemaFiles"), this.Vs.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ImpersonateUserMode"));
      if (!exists) {
        properties.e(wI.jj("ImpersonateUserMode"), this.Vq.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("IncludeDropboxTeamResources"));
      if (!exists) {
        properties.e(wI.jj("IncludeDropboxTeamResources"), this.X.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("IncludeFiles"));
      if (!exists) {
        properties.e(wI.jj("IncludeFiles"), this.Vh.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("IncludeItemsFromAllDrives"));
      if (!exists) {
        properties.e(wI.jj("IncludeItemsFromAllDrives"), this.lvf.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("InitiateOAuth"));
      if (!exists) {
        properties.e(wI.jj("InitiateOAuth"), this.VZ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("JSONFormat"));
      if (!exists) {
        properties.e(wI.jj("JSONFormat"), this.kP.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("JSONPath"));
      if (!exists) {
        properties.e(wI.jj("JSONPath"), this.kV.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosKDC"));
      if (!exists) {
        properties.e(wI.jj("KerberosKDC"), this.kk.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosKeytabFile"));
      if (!exists) {
        properties.e(wI.jj("KerberosKeytabFile"), this.kF.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosRealm"));
      if (!exists) {
        properties.e(wI.jj("KerberosRealm"), this.kI.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosServiceKDC"));
      if (!exists) {
        properties.e(wI.jj("KerberosServiceKDC"), this.kU.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosServiceRealm"));
      if (!exists) {
        properties.e(wI.jj("KerberosServiceRealm"), this.kM.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosSPN"));
      if (!exists) {
        properties.e(wI.jj("KerberosSPN"), this.kg.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosTicketCache"));
      if (!exists) {
        properties.e(wI.jj("KerberosTicketCache"), this.kC.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KerberosUser"));
      if (!exists) {
        properties.e(wI.jj("KerberosUser"), this.kw.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("KeycloakRealmURL"));
      if (!exists) {
        properties.e(wI.jj("KeycloakRealmURL"), this.kn.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Location"));
      if (!exists) {
        properties.e(wI.jj("Location"), this.ke.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Logfile"));
      if (!exists) {
        properties.e(wI.jj("Logfile"), this.kt.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("LogModules"));
      if (!exists) {
        properties.e(wI.jj("LogModules"), this.kD.ToString());
      }
      
      // The two log limits read different fields, this.A and this.ko. Keep each option paired with
      // its own field when editing nearby blocks.
      exists = properties.ContainsKey(wI.jW("MaxLogFileCount"));
      if (!exists) {
        properties.e(wI.jj("MaxLogFileCount"), this.A.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("MaxLogFileSize"));
      if (!exists) {
        properties.e(wI.jj("MaxLogFileSize"), this.ko.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("MaxRows"));
      if (!exists) {
        properties.e(wI.jj("MaxRows"), this.lvg.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("MetadataDiscoveryURI"));
      if (!exists) {
        properties.e(wI.jj("MetadataDiscoveryURI"), this.kL.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("MFASerialNumber"));
      if (!exists) {
        properties.e(wI.jj("MFASerialNumber"), this.kr.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("MFAToken"));
      if (!exists) {
        properties.e(wI.jj("MFAToken"), this.ka.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthAccessToken"));
      if (!exists) {
        properties.e(wI.jj("OAuthAccessToken"), this.kb.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthAccessTokenSecret"));
      if (!exists) {
        properties.e(wI.jj("OAuthAccessTokenSecret"), this.kx.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthAccessTokenURL"));
      if (!exists) {
        properties.e(wI.jj("OAuthAccessTokenURL"), this.kJ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthAuthorizationURL"));
      if (!exists) {
        properties.e(wI.jj("OAuthAuthorizationURL"), this.ky.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthClientId"));
      if (!exists) {
        properties.e(wI.jj("OAuthClientId"), this.ks.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthClientSecret"));
      if (!exists) {
        properties.e(wI.jj("OAuthClientSecret"), this.kq.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthExpiresIn"));
      if (!exists) {
        properties.e(wI.jj("OAuthExpiresIn"), this.kh.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthIncludeCallbackURL"));
      if (!exists) {
        properties.e(wI.jj("OAuthIncludeCallbackURL"), this.j.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTAudience"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTAudience"), this.kZ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTCert"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTCert"), this.FP.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTCertPassword"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTCertPassword"), this.FV.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTCertSubject"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTCertSubject"), this.Fk.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTCertType"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTCertType"), this.FF.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTPublicKeyId"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTPublicKeyId"), this.FI.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTSubject"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTSubject"), this.FU.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTSubjectType"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTSubjectType"), this.FM.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthJWTValidityTime"));
      if (!exists) {
        properties.e(wI.jj("OAuthJWTValidityTime"), this.lvh.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthParams"));
      if (!exists) {
        properties.e(wI.jj("OAuthParams"), this.Fg.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthPasswordGrantMode"));
      if (!exists) {
        properties.e(wI.jj("OAuthPasswordGrantMode"), this.FC.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthRefreshToken"));
      if (!exists) {
        properties.e(wI.jj("OAuthRefreshToken"), this.Fw.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthRefreshTokenURL"));
      if (!exists) {
        properties.e(wI.jj("OAuthRefreshTokenURL"), this.Fn.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthRequestTokenURL"));
      if (!exists) {
        properties.e(wI.jj("OAuthRequestTokenURL"), this.Fe.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthSettingsLocation"));
      if (!exists) {
        properties.e(wI.jj("OAuthSettingsLocation"), this.Ft.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthTokenTimestamp"));
      if (!exists) {
        properties.e(wI.jj("OAuthTokenTimestamp"), this.FD.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthVerifier"));
      if (!exists) {
        properties.e(wI.jj("OAuthVerifier"), this.Fo.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OAuthVersion"));
      if (!exists) {
        properties.e(wI.jj("OAuthVersion"), this.FL.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Offline"));
      if (!exists) {
        properties.e(wI.jj("Offline"), this.lvi.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("OracleNamespace"));
      if (!exists) {
        properties.e(wI.jj("OracleNamespace"), this.Fr.ToString());
      }
      
      // "Other" is added like any other option. Its value is the whole text of this.Fa, with no
      // splitting or merging.
      exists = properties.ContainsKey(wI.jW("Other"));
      if (!exists) {
        properties.e(wI.jj("Other"), this.Fa.ToString());
      }
      
      // The key spelling here is "Pagesize", and further down it is "Readonly" and "Logfile".
      // These literals are the keys that get checked and added, so changing their case or spelling
      // changes which entry counts as present.
      exists = properties.ContainsKey(wI.jW("Pagesize"));
      if (!exists) {
        properties.e(wI.jj("Pagesize"), this.lvj.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Password"));
      if (!exists) {
        properties.e(wI.jj("Password"), this.Fb.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("PathSeparator"));
      if (!exists) {
        properties.e(wI.jj("PathSeparator"), this.Fx.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("PoolIdleTimeout"));
      if (!exists) {
        properties.e(wI.jj("PoolIdleTimeout"), this.lvk.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("PoolMaxSize"));
      if (!exists) {
        properties.e(wI.jj("PoolMaxSize"), this.lvl.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("PoolMinSize"));
      if (!exists) {
        properties.e(wI.jj("PoolMinSize"), this.p.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("PoolWaitTime"));
      if (!exists) {
        properties.e(wI.jj("PoolWaitTime"), this.lvm.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxyAuthScheme"));
      if (!exists) {
        properties.e(wI.jj("ProxyAuthScheme"), this.FJ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxyAutoDetect"));
      if (!exists) {
        properties.e(wI.jj("ProxyAutoDetect"), this.lvn.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxyExceptions"));
      if (!exists) {
        properties.e(wI.jj("ProxyExceptions"), this.Fy.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxyPassword"));
      if (!exists) {
        properties.e(wI.jj("ProxyPassword"), this.Fs.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxyPort"));
      if (!exists) {
        properties.e(wI.jj("ProxyPort"), this.lvo.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxyServer"));
      if (!exists) {
        properties.e(wI.jj("ProxyServer"), this.Fq.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxySSLType"));
      if (!exists) {
        properties.e(wI.jj("ProxySSLType"), this.Fh.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ProxyUser"));
      if (!exists) {
        properties.e(wI.jj("ProxyUser"), this.FZ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("PseudoColumns"));
      if (!exists) {
        properties.e(wI.jj("PseudoColumns"), this.IP.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("QualifyColumns"));
      if (!exists) {
        properties.e(wI.jj("QualifyColumns"), this.IV.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Readonly"));
      if (!exists) {
        properties.e(wI.jj("Readonly"), this.d.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Region"));
      if (!exists) {
        properties.e(wI.jj("Region"), this.Ik.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("RowScanDepth"));
      if (!exists) {
        properties.e(wI.jj("RowScanDepth"), this.IF.ToString());
      }
      
      // "RTK" is handled the same way as the other options. Its value is added only when the
      // caller left it out.
      exists = properties.ContainsKey(wI.jW("RTK"));
      if (!exists) {
        properties.e(wI.jj("RTK"), this.II.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Scope"));
      if (!exists) {
        properties.e(wI.jj("Scope"), this.IU.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SecretKey"));
      if (!exists) {
        properties.e(wI.jj("SecretKey"), this.IM.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("ServerSideEncryption"));
      if (!exists) {
        properties.e(wI.jj("ServerSideEncryption"), this.Ig.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SharePointEdition"));
      if (!exists) {
        properties.e(wI.jj("SharePointEdition"), this.IC.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SimpleUploadLimit"));
      if (!exists) {
        properties.e(wI.jj("SimpleUploadLimit"), this.Iw.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SortJSONObjects"));
      if (!exists) {
        properties.e(wI.jj("SortJSONObjects"), this.H.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSEContext"));
      if (!exists) {
        properties.e(wI.jj("SSEContext"), this.In.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSEEnableS3BucketKeys"));
      if (!exists) {
        properties.e(wI.jj("SSEEnableS3BucketKeys"), this.B.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSEKey"));
      if (!exists) {
        properties.e(wI.jj("SSEKey"), this.Ie.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSHAuthMode"));
      if (!exists) {
        properties.e(wI.jj("SSHAuthMode"), this.It.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSHClientCert"));
      if (!exists) {
        properties.e(wI.jj("SSHClientCert"), this.ID.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSHClientCertPassword"));
      if (!exists) {
        properties.e(wI.jj("SSHClientCertPassword"), this.Io.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSHClientCertSubject"));
      if (!exists) {
        properties.e(wI.jj("SSHClientCertSubject"), this.IL.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSHClientCertType"));
      if (!exists) {
        properties.e(wI.jj("SSHClientCertType"), this.Ir.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSHPassword"));
      if (!exists) {
        properties.e(wI.jj("SSHPassword"), this.Ia.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSHUser"));
      if (!exists) {
        properties.e(wI.jj("SSHUser"), this.Ib.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSLClientCert"));
      if (!exists) {
        properties.e(wI.jj("SSLClientCert"), this.Ix.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSLClientCertPassword"));
      if (!exists) {
        properties.e(wI.jj("SSLClientCertPassword"), this.IJ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSLClientCertSubject"));
      if (!exists) {
        properties.e(wI.jj("SSLClientCertSubject"), this.Iy.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSLClientCertType"));
      if (!exists) {
        properties.e(wI.jj("SSLClientCertType"), this.Is.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSLMode"));
      if (!exists) {
        properties.e(wI.jj("SSLMode"), this.Iq.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSLServerCert"));
      if (!exists) {
        properties.e(wI.jj("SSLServerCert"), this.Ih.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSOExchangeURL"));
      if (!exists) {
        properties.e(wI.jj("SSOExchangeURL"), this.IZ.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSOLoginURL"));
      if (!exists) {
        properties.e(wI.jj("SSOLoginURL"), this.UP.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SSOProperties"));
      if (!exists) {
        properties.e(wI.jj("SSOProperties"), this.UV.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("StorageBaseURL"));
      if (!exists) {
        properties.e(wI.jj("StorageBaseURL"), this.Uk.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SubjectId"));
      if (!exists) {
        properties.e(wI.jj("SubjectId"), this.UF.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("SubjectType"));
      if (!exists) {
        properties.e(wI.jj("SubjectType"), this.UI.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Tables"));
      if (!exists) {
        properties.e(wI.jj("Tables"), this.UU.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("TemporaryTokenDuration"));
      if (!exists) {
        properties.e(wI.jj("TemporaryTokenDuration"), this.UM.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Timeout"));
      if (!exists) {
        properties.e(wI.jj("Timeout"), this.lvq.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("TypeDetectionScheme"));
      if (!exists) {
        properties.e(wI.jj("TypeDetectionScheme"), this.Ug.ToString());
      }
      
      // "URI" and "URISeparator" are separate keys with separate checks. Having one of them does
      // not stop the other from being added.
      exists = properties.ContainsKey(wI.jW("URI"));
      if (!exists) {
        properties.e(wI.jj("URI"), this.UC.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("URISeparator"));
      if (!exists) {
        properties.e(wI.jj("URISeparator"), this.Uw.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("UseConnectionPooling"));
      if (!exists) {
        properties.e(wI.jj("UseConnectionPooling"), this.lvr.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("UseLakeFormation"));
      if (!exists) {
        properties.e(wI.jj("UseLakeFormation"), this.lvs.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("User"));
      if (!exists) {
        properties.e(wI.jj("User"), this.Un.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("UserDefinedViews"));
      if (!exists) {
        properties.e(wI.jj("UserDefinedViews"), this.Ue.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("UseVirtualHosting"));
      if (!exists) {
        properties.e(wI.jj("UseVirtualHosting"), this.lvt.ToString());
      }
      
      exists = properties.ContainsKey(wI.jW("Verbosity"));
      if (!exists) {
        properties.e(wI.jj("Verbosity"), this.Ut.ToString());
      }
      
      // This is the last option in the list. Once the method returns, every option named above is
      // present in the set, provided no ToString call threw along the way.
      exists = properties.ContainsKey(wI.jW("Views"));
      if (!exists) {
        properties.e(wI.jj("Views"), this.UD.ToString());
      }
    }
  }
}
