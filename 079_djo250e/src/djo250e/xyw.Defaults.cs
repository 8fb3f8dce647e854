/*
 * Fills a caller-supplied property map with this instance's own values for each connection option
 * the caller has not already set, and leaves every existing entry as it was. The single override,
 * EWf, runs a fixed sequence of blocks, one per option name. Each block asks the map whether a key
 * built from that name is present. Only when the key is absent does it add a key built from the
 * same name, paired with the text of one field of this instance. Nothing is kept between calls
 * except what the map holds, and the map is changed in place, so the caller sees the new entries
 * after the method returns.
 */
namespace djo250e {
  internal sealed partial class xyw : xyx {
    /// <summary>
    /// Caller values win over this instance's fields, because a present key ends its block before
    /// the field is even read. For example, a caller passing a map that already holds User and
    /// Password gets those two entries back unchanged, while every other name below is added with
    /// this object's text. Running EWf a second time on the same map adds nothing, because every
    /// name is then present, as long as jW and jj keep producing matching keys. The method returns
    /// nothing; its whole effect is the entries written through e.
    /// </summary>
    public override void EWf(QzL properties) {
      // The presence check builds its key with TextUtil.jW, while the insert below builds it with TextUtil.jj.
      // The skip only works if both calls yield the same key for the same option name. Keep each
      // pair using the same literal so a changed name cannot make the check and the insert
      // disagree.
      bool exists = properties.ContainsKey(TextUtil.jW("AccessKey"));
      // The one bool exists is overwritten by each block's own ContainsKey call before its if
      // reads it, so every test reflects only the lookup directly above it. A new block that left
      // out its assignment would act on the previous option's answer instead, so keep the
      // assignment and the if next to each other.
      if (!exists) {
        // The inserted text is the field's ToString() result at the moment of the call. If the
        // field holds a null reference, that call throws NullReferenceException. Nothing in EWf
        // catches it, so entries added by earlier blocks remain in the map, later blocks never
        // run, and the map is left partly filled. The same holds if e itself throws for any
        // option.
        properties.e(TextUtil.jj("AccessKey"), this.P.ToString());
      }
      
      // Every block below repeats the same three steps: check the key, and only if it is absent,
      // add the name with the field's text. When adding a new option, copy this shape and give the
      // same string to both TextUtil.jW and TextUtil.jj.
      exists = properties.ContainsKey(TextUtil.jW("ApiKey"));
      if (!exists) {
        // jj is applied to the option name only. The value reaches e exactly as ToString returned
        // it, so nothing used here to shape keys is applied to values.
        properties.e(TextUtil.jj("ApiKey"), this.V.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AuthKey"));
      if (!exists) {
        properties.e(TextUtil.jj("AuthKey"), this.k.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AuthScheme"));
      if (!exists) {
        properties.e(TextUtil.jj("AuthScheme"), this.F.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AuthToken"));
      if (!exists) {
        properties.e(TextUtil.jj("AuthToken"), this.I.ToString());
      }
      
      // ContainsKey looks only at keys, so a caller entry counts as set whatever its value. An
      // entry the caller added with a blank or placeholder value is kept as it is and is not
      // replaced by this instance's text.
      exists = properties.ContainsKey(TextUtil.jW("AutoCache"));
      if (!exists) {
        properties.e(TextUtil.jj("AutoCache"), this.r.ToString());
      }
      
      // Blocks run in case-insensitive alphabetical order of their names, which is why AutoCache
      // comes before AWSAccessKey here. The final map does not depend on that order as long as
      // every name yields its own key. If two names ever yielded the same key, the earlier block
      // would insert it and the later block would find it present and skip, so the first field in
      // this order would win. Keeping new blocks in this order makes such clashes easy to see.
      exists = properties.ContainsKey(TextUtil.jW("AWSAccessKey"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSAccessKey"), this.U.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSCertificate"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSCertificate"), this.M.ToString());
      }
      
      // Related entries are decided one at a time. A caller that supplied AWSCertificate but not
      // AWSCertificatePassword or AWSCertificateType keeps its own certificate and receives this
      // instance's text for the other two beside it. Nothing here checks that the entries of one
      // group came from the same source or fit together.
      exists = properties.ContainsKey(TextUtil.jW("AWSCertificatePassword"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSCertificatePassword"), this.g.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSCertificateType"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSCertificateType"), this.C.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSCredentialsFile"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSCredentialsFile"), this.w.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSCredentialsFileProfile"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSCredentialsFileProfile"), this.n.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSExternalId"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSExternalId"), this.e.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSPrincipalARN"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSPrincipalARN"), this.t.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSPrivateKey"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSPrivateKey"), this.D.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSPrivateKeyPassword"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSPrivateKeyPassword"), this.o.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSPrivateKeyType"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSPrivateKeyType"), this.L.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSProfileARN"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSProfileARN"), this.luz.ToString());
      }
      
      // AWSRegion here and Region further down are separate literals and so separate keys. A
      // caller who set one still gets the other filled from this instance, and the two entries can
      // end up holding different text.
      exists = properties.ContainsKey(TextUtil.jW("AWSRegion"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSRegion"), this.a.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSRoleARN"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSRoleARN"), this.b.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSSecretKey"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSSecretKey"), this.x.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSSessionDuration"));
      if (!exists) {
        // The field read for each option follows no pattern from its name (lva here, luz a few
        // blocks up, mostly short letter pairs elsewhere). The pair of lines inside each block is
        // therefore the only place that ties an option to its field, so move or copy a block as a
        // whole to keep the name and field together.
        properties.e(TextUtil.jj("AWSSessionDuration"), this.lva.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSSessionToken"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSSessionToken"), this.J.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSTrustAnchorARN"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSTrustAnchorARN"), this.y.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AWSWebIdentityToken"));
      if (!exists) {
        properties.e(TextUtil.jj("AWSWebIdentityToken"), this.s.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AzureAccessKey"));
      if (!exists) {
        // AzureAccessKey here, and AWSAccessKey and AccessKey above, are three different names. A
        // map holding any one of them still receives the other two from this instance.
        properties.e(TextUtil.jj("AzureAccessKey"), this.q.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AzureEnvironment"));
      if (!exists) {
        properties.e(TextUtil.jj("AzureEnvironment"), this.h.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AzureSharedAccessSignature"));
      if (!exists) {
        properties.e(TextUtil.jj("AzureSharedAccessSignature"), this.Z.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AzureStorageAccount"));
      if (!exists) {
        properties.e(TextUtil.jj("AzureStorageAccount"), this.VP.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("AzureTenant"));
      if (!exists) {
        properties.e(TextUtil.jj("AzureTenant"), this.VV.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("BackwardsCompatibilityMode"));
      if (!exists) {
        properties.e(TextUtil.jj("BackwardsCompatibilityMode"), this.lvb.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("BatchSize"));
      if (!exists) {
        // If the field read here is a numeric type, the parameterless ToString formats it with the
        // current thread culture. If it is a bool, the call gives True or False with a capital
        // letter. The map therefore holds whatever that call yields on the running machine, not a
        // normalised form, and the same goes for every other block.
        properties.e(TextUtil.jj("BatchSize"), this.lvc.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("BrowsableSchemas"));
      if (!exists) {
        properties.e(TextUtil.jj("BrowsableSchemas"), this.Vk.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CacheConnection"));
      if (!exists) {
        properties.e(TextUtil.jj("CacheConnection"), this.VF.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CacheLocation"));
      if (!exists) {
        properties.e(TextUtil.jj("CacheLocation"), this.VI.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CacheMetadata"));
      if (!exists) {
        properties.e(TextUtil.jj("CacheMetadata"), this.Q.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CacheProvider"));
      if (!exists) {
        properties.e(TextUtil.jj("CacheProvider"), this.VU.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CacheTolerance"));
      if (!exists) {
        properties.e(TextUtil.jj("CacheTolerance"), this.E.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CallbackURL"));
      if (!exists) {
        properties.e(TextUtil.jj("CallbackURL"), this.VM.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Charset"));
      if (!exists) {
        properties.e(TextUtil.jj("Charset"), this.Vg.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ConnectionLifeTime"));
      if (!exists) {
        properties.e(TextUtil.jj("ConnectionLifeTime"), this.lvd.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ConnectionType"));
      if (!exists) {
        properties.e(TextUtil.jj("ConnectionType"), this.VC.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CredentialsLocation"));
      if (!exists) {
        properties.e(TextUtil.jj("CredentialsLocation"), this.Vw.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Culture"));
      if (!exists) {
        // Culture and Charset are filled like any other option. EWf does not use either of them
        // when formatting the values it writes, since every ToString call in this method takes no
        // arguments.
        properties.e(TextUtil.jj("Culture"), this.Vn.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CustomHeaders"));
      if (!exists) {
        properties.e(TextUtil.jj("CustomHeaders"), this.Ve.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("CustomURLParams"));
      if (!exists) {
        properties.e(TextUtil.jj("CustomURLParams"), this.Vt.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("DataModel"));
      if (!exists) {
        properties.e(TextUtil.jj("DataModel"), this.VD.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("EscapeXPathCharacters"));
      if (!exists) {
        properties.e(TextUtil.jj("EscapeXPathCharacters"), this.lve.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ExcludeFiles"));
      if (!exists) {
        properties.e(TextUtil.jj("ExcludeFiles"), this.Vo.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ExcludeStorageClasses"));
      if (!exists) {
        properties.e(TextUtil.jj("ExcludeStorageClasses"), this.VL.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FirewallPassword"));
      if (!exists) {
        properties.e(TextUtil.jj("FirewallPassword"), this.Vr.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FirewallPort"));
      if (!exists) {
        properties.e(TextUtil.jj("FirewallPort"), this.R.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FirewallServer"));
      if (!exists) {
        // The Firewall entries follow the same one-at-a-time rule. A map that already names a
        // FirewallServer still receives this instance's text for any of FirewallPassword,
        // FirewallPort, FirewallType or FirewallUser that it lacks.
        properties.e(TextUtil.jj("FirewallServer"), this.Va.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FirewallType"));
      if (!exists) {
        properties.e(TextUtil.jj("FirewallType"), this.Vb.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FirewallUser"));
      if (!exists) {
        properties.e(TextUtil.jj("FirewallUser"), this.Vx.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FlattenArrays"));
      if (!exists) {
        properties.e(TextUtil.jj("FlattenArrays"), this.VJ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FlattenObjects"));
      if (!exists) {
        properties.e(TextUtil.jj("FlattenObjects"), this.l.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FlattenRowLimit"));
      if (!exists) {
        properties.e(TextUtil.jj("FlattenRowLimit"), this.i.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("FolderId"));
      if (!exists) {
        properties.e(TextUtil.jj("FolderId"), this.Vy.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("GenerateSchemaFiles"));
      if (!exists) {
        properties.e(TextUtil.jj("GenerateSchemaFiles"), this.Vs.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ImpersonateUserMode"));
      if (!exists) {
        properties.e(TextUtil.jj("ImpersonateUserMode"), this.Vq.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("IncludeDropboxTeamResources"));
      if (!exists) {
        properties.e(TextUtil.jj("IncludeDropboxTeamResources"), this.X.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("IncludeFiles"));
      if (!exists) {
        properties.e(TextUtil.jj("IncludeFiles"), this.Vh.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("IncludeItemsFromAllDrives"));
      if (!exists) {
        properties.e(TextUtil.jj("IncludeItemsFromAllDrives"), this.lvf.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("InitiateOAuth"));
      if (!exists) {
        properties.e(TextUtil.jj("InitiateOAuth"), this.VZ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("JSONFormat"));
      if (!exists) {
        properties.e(TextUtil.jj("JSONFormat"), this.kP.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("JSONPath"));
      if (!exists) {
        properties.e(TextUtil.jj("JSONPath"), this.kV.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosKDC"));
      if (!exists) {
        properties.e(TextUtil.jj("KerberosKDC"), this.kk.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosKeytabFile"));
      if (!exists) {
        properties.e(TextUtil.jj("KerberosKeytabFile"), this.kF.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosRealm"));
      if (!exists) {
        properties.e(TextUtil.jj("KerberosRealm"), this.kI.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosServiceKDC"));
      if (!exists) {
        // KerberosKDC and KerberosServiceKDC, like KerberosRealm and KerberosServiceRealm, are
        // distinct names, so filling or skipping one has no effect on its partner.
        properties.e(TextUtil.jj("KerberosServiceKDC"), this.kU.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosServiceRealm"));
      if (!exists) {
        properties.e(TextUtil.jj("KerberosServiceRealm"), this.kM.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosSPN"));
      if (!exists) {
        properties.e(TextUtil.jj("KerberosSPN"), this.kg.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosTicketCache"));
      if (!exists) {
        properties.e(TextUtil.jj("KerberosTicketCache"), this.kC.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KerberosUser"));
      if (!exists) {
        properties.e(TextUtil.jj("KerberosUser"), this.kw.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("KeycloakRealmURL"));
      if (!exists) {
        properties.e(TextUtil.jj("KeycloakRealmURL"), this.kn.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Location"));
      if (!exists) {
        properties.e(TextUtil.jj("Location"), this.ke.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Logfile"));
      if (!exists) {
        properties.e(TextUtil.jj("Logfile"), this.kt.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("LogModules"));
      if (!exists) {
        properties.e(TextUtil.jj("LogModules"), this.kD.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("MaxLogFileCount"));
      if (!exists) {
        // MaxLogFileCount and MaxLogFileSize are written as separate entries. If a caller set only
        // one of them, the other comes from this instance, so the pair can mix caller and instance
        // values.
        properties.e(TextUtil.jj("MaxLogFileCount"), this.A.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("MaxLogFileSize"));
      if (!exists) {
        properties.e(TextUtil.jj("MaxLogFileSize"), this.ko.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("MaxRows"));
      if (!exists) {
        properties.e(TextUtil.jj("MaxRows"), this.lvg.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("MetadataDiscoveryURI"));
      if (!exists) {
        properties.e(TextUtil.jj("MetadataDiscoveryURI"), this.kL.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("MFASerialNumber"));
      if (!exists) {
        properties.e(TextUtil.jj("MFASerialNumber"), this.kr.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("MFAToken"));
      if (!exists) {
        properties.e(TextUtil.jj("MFAToken"), this.ka.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthAccessToken"));
      if (!exists) {
        // OAuthAccessToken, OAuthAccessTokenSecret and OAuthAccessTokenURL share a prefix, but
        // each is its own literal with its own check. An entry for the first does not stop the
        // other two from being checked and, if missing, added.
        properties.e(TextUtil.jj("OAuthAccessToken"), this.kb.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthAccessTokenSecret"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthAccessTokenSecret"), this.kx.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthAccessTokenURL"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthAccessTokenURL"), this.kJ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthAuthorizationURL"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthAuthorizationURL"), this.ky.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthClientId"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthClientId"), this.ks.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthClientSecret"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthClientSecret"), this.kq.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthExpiresIn"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthExpiresIn"), this.kh.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthIncludeCallbackURL"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthIncludeCallbackURL"), this.j.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTAudience"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTAudience"), this.kZ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTCert"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTCert"), this.FP.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTCertPassword"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTCertPassword"), this.FV.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTCertSubject"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTCertSubject"), this.Fk.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTCertType"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTCertType"), this.FF.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTPublicKeyId"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTPublicKeyId"), this.FI.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTSubject"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTSubject"), this.FU.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTSubjectType"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTSubjectType"), this.FM.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthJWTValidityTime"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthJWTValidityTime"), this.lvh.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthParams"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthParams"), this.Fg.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthPasswordGrantMode"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthPasswordGrantMode"), this.FC.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthRefreshToken"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthRefreshToken"), this.Fw.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthRefreshTokenURL"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthRefreshTokenURL"), this.Fn.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthRequestTokenURL"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthRequestTokenURL"), this.Fe.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthSettingsLocation"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthSettingsLocation"), this.Ft.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthTokenTimestamp"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthTokenTimestamp"), this.FD.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthVerifier"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthVerifier"), this.Fo.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OAuthVersion"));
      if (!exists) {
        properties.e(TextUtil.jj("OAuthVersion"), this.FL.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Offline"));
      if (!exists) {
        properties.e(TextUtil.jj("Offline"), this.lvi.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("OracleNamespace"));
      if (!exists) {
        properties.e(TextUtil.jj("OracleNamespace"), this.Fr.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Other"));
      if (!exists) {
        // Other is handled like every named option. If the caller supplied it, this instance's
        // text is not merged into it, and the caller's entry is kept whole.
        properties.e(TextUtil.jj("Other"), this.Fa.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Pagesize"));
      if (!exists) {
        properties.e(TextUtil.jj("Pagesize"), this.lvj.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Password"));
      if (!exists) {
        properties.e(TextUtil.jj("Password"), this.Fb.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("PathSeparator"));
      if (!exists) {
        properties.e(TextUtil.jj("PathSeparator"), this.Fx.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("PoolIdleTimeout"));
      if (!exists) {
        properties.e(TextUtil.jj("PoolIdleTimeout"), this.lvk.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("PoolMaxSize"));
      if (!exists) {
        // PoolMinSize and PoolMaxSize are filled independently, and nothing here compares them. A
        // caller who set only PoolMaxSize ends up with its own maximum beside this instance's
        // minimum.
        properties.e(TextUtil.jj("PoolMaxSize"), this.lvl.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("PoolMinSize"));
      if (!exists) {
        properties.e(TextUtil.jj("PoolMinSize"), this.p.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("PoolWaitTime"));
      if (!exists) {
        properties.e(TextUtil.jj("PoolWaitTime"), this.lvm.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxyAuthScheme"));
      if (!exists) {
        properties.e(TextUtil.jj("ProxyAuthScheme"), this.FJ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxyAutoDetect"));
      if (!exists) {
        // ProxyAutoDetect is added from this instance even when the caller supplied ProxyServer
        // and ProxyPort, and the reverse also holds, because each proxy entry is checked as a
        // separate option.
        properties.e(TextUtil.jj("ProxyAutoDetect"), this.lvn.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxyExceptions"));
      if (!exists) {
        properties.e(TextUtil.jj("ProxyExceptions"), this.Fy.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxyPassword"));
      if (!exists) {
        properties.e(TextUtil.jj("ProxyPassword"), this.Fs.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxyPort"));
      if (!exists) {
        properties.e(TextUtil.jj("ProxyPort"), this.lvo.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxyServer"));
      if (!exists) {
        properties.e(TextUtil.jj("ProxyServer"), this.Fq.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxySSLType"));
      if (!exists) {
        properties.e(TextUtil.jj("ProxySSLType"), this.Fh.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ProxyUser"));
      if (!exists) {
        properties.e(TextUtil.jj("ProxyUser"), this.FZ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("PseudoColumns"));
      if (!exists) {
        properties.e(TextUtil.jj("PseudoColumns"), this.IP.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("QualifyColumns"));
      if (!exists) {
        properties.e(TextUtil.jj("QualifyColumns"), this.IV.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Readonly"));
      if (!exists) {
        properties.e(TextUtil.jj("Readonly"), this.d.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Region"));
      if (!exists) {
        properties.e(TextUtil.jj("Region"), this.Ik.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("RowScanDepth"));
      if (!exists) {
        properties.e(TextUtil.jj("RowScanDepth"), this.IF.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("RTK"));
      if (!exists) {
        properties.e(TextUtil.jj("RTK"), this.II.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Scope"));
      if (!exists) {
        properties.e(TextUtil.jj("Scope"), this.IU.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SecretKey"));
      if (!exists) {
        // SecretKey and AWSSecretKey are separate names, and each block is skipped only by the key
        // built from its own name.
        properties.e(TextUtil.jj("SecretKey"), this.IM.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("ServerSideEncryption"));
      if (!exists) {
        properties.e(TextUtil.jj("ServerSideEncryption"), this.Ig.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SharePointEdition"));
      if (!exists) {
        properties.e(TextUtil.jj("SharePointEdition"), this.IC.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SimpleUploadLimit"));
      if (!exists) {
        properties.e(TextUtil.jj("SimpleUploadLimit"), this.Iw.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SortJSONObjects"));
      if (!exists) {
        properties.e(TextUtil.jj("SortJSONObjects"), this.H.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSEContext"));
      if (!exists) {
        properties.e(TextUtil.jj("SSEContext"), this.In.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSEEnableS3BucketKeys"));
      if (!exists) {
        properties.e(TextUtil.jj("SSEEnableS3BucketKeys"), this.B.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSEKey"));
      if (!exists) {
        properties.e(TextUtil.jj("SSEKey"), this.Ie.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSHAuthMode"));
      if (!exists) {
        properties.e(TextUtil.jj("SSHAuthMode"), this.It.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSHClientCert"));
      if (!exists) {
        properties.e(TextUtil.jj("SSHClientCert"), this.ID.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSHClientCertPassword"));
      if (!exists) {
        properties.e(TextUtil.jj("SSHClientCertPassword"), this.Io.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSHClientCertSubject"));
      if (!exists) {
        properties.e(TextUtil.jj("SSHClientCertSubject"), this.IL.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSHClientCertType"));
      if (!exists) {
        properties.e(TextUtil.jj("SSHClientCertType"), this.Ir.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSHPassword"));
      if (!exists) {
        properties.e(TextUtil.jj("SSHPassword"), this.Ia.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSHUser"));
      if (!exists) {
        properties.e(TextUtil.jj("SSHUser"), this.Ib.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSLClientCert"));
      if (!exists) {
        // The SSL client certificate names below match the SSH ones above name for name, with SSL
        // in place of SSH, but they read different fields. A value set for one family never fills
        // the other.
        properties.e(TextUtil.jj("SSLClientCert"), this.Ix.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSLClientCertPassword"));
      if (!exists) {
        properties.e(TextUtil.jj("SSLClientCertPassword"), this.IJ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSLClientCertSubject"));
      if (!exists) {
        properties.e(TextUtil.jj("SSLClientCertSubject"), this.Iy.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSLClientCertType"));
      if (!exists) {
        properties.e(TextUtil.jj("SSLClientCertType"), this.Is.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSLMode"));
      if (!exists) {
        properties.e(TextUtil.jj("SSLMode"), this.Iq.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSLServerCert"));
      if (!exists) {
        properties.e(TextUtil.jj("SSLServerCert"), this.Ih.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSOExchangeURL"));
      if (!exists) {
        properties.e(TextUtil.jj("SSOExchangeURL"), this.IZ.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSOLoginURL"));
      if (!exists) {
        properties.e(TextUtil.jj("SSOLoginURL"), this.UP.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SSOProperties"));
      if (!exists) {
        properties.e(TextUtil.jj("SSOProperties"), this.UV.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("StorageBaseURL"));
      if (!exists) {
        properties.e(TextUtil.jj("StorageBaseURL"), this.Uk.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SubjectId"));
      if (!exists) {
        properties.e(TextUtil.jj("SubjectId"), this.UF.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("SubjectType"));
      if (!exists) {
        properties.e(TextUtil.jj("SubjectType"), this.UI.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Tables"));
      if (!exists) {
        // Tables is stored as the single text returned by ToString. EWf does no splitting or
        // joining of this or any other value.
        properties.e(TextUtil.jj("Tables"), this.UU.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("TemporaryTokenDuration"));
      if (!exists) {
        properties.e(TextUtil.jj("TemporaryTokenDuration"), this.UM.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Timeout"));
      if (!exists) {
        properties.e(TextUtil.jj("Timeout"), this.lvq.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("TypeDetectionScheme"));
      if (!exists) {
        properties.e(TextUtil.jj("TypeDetectionScheme"), this.Ug.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("URI"));
      if (!exists) {
        properties.e(TextUtil.jj("URI"), this.UC.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("URISeparator"));
      if (!exists) {
        properties.e(TextUtil.jj("URISeparator"), this.Uw.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("UseConnectionPooling"));
      if (!exists) {
        properties.e(TextUtil.jj("UseConnectionPooling"), this.lvr.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("UseLakeFormation"));
      if (!exists) {
        properties.e(TextUtil.jj("UseLakeFormation"), this.lvs.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("User"));
      if (!exists) {
        // User sits among UseConnectionPooling, UseLakeFormation, UserDefinedViews and
        // UseVirtualHosting, but only the key that jW builds from User makes this block skip.
        properties.e(TextUtil.jj("User"), this.Un.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("UserDefinedViews"));
      if (!exists) {
        properties.e(TextUtil.jj("UserDefinedViews"), this.Ue.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("UseVirtualHosting"));
      if (!exists) {
        properties.e(TextUtil.jj("UseVirtualHosting"), this.lvt.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Verbosity"));
      if (!exists) {
        properties.e(TextUtil.jj("Verbosity"), this.Ut.ToString());
      }
      
      exists = properties.ContainsKey(TextUtil.jW("Views"));
      if (!exists) {
        // Views is the last block. Once it finishes, every name in this method is present in the
        // map, holding either the caller's value or this instance's text, and EWf returns without
        // touching the map again. An option added after this block follows the same rule.
        properties.e(TextUtil.jj("Views"), this.UD.ToString());
      }
    }
  }
}
