namespace djo250e {
  internal sealed partial class xyP : xyx {
    /// <summary>
    /// Fills every connection setting missing from c with this instance's default, so later stages
    /// can read any key without a presence check. A key already present is never overwritten, even
    /// when its value is empty, so anything the caller set always wins over a default. Each setting
    /// follows the same pattern: test presence through wI.jW, then add through wI.jj with the
    /// matching field rendered by ToString(). The lookup key and the insert key come from two
    /// different wI methods, so a new setting must be added with both calls, or the presence test
    /// and the stored key may not refer to the same entry.
    /// </summary>
    public override void EWf(QzL c) {
      // The setting name is cast to object so the object-keyed ContainsKey overload is used. f is
      // reused for every setting below and only holds the result of the most recent check.
      bool f = c.ContainsKey((object)wI.jW("AccessKey"));
      if(!f) {
        // Every default is stored as a string through ToString(), so numeric, boolean and enum
        // defaults reach later stages as text and must be parsed there. A null field would throw
        // here, so each field read in this method must be non-null whenever EWf runs.
        c.e(wI.jj("AccessKey"), P.ToString());
      }
      f = c.ContainsKey((object)wI.jW("ApiKey"));
      if(!f) {
        c.e(wI.jj("ApiKey"), V.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AuthKey"));
      if(!f) {
        c.e(wI.jj("AuthKey"), k.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AuthScheme"));
      if(!f) {
        c.e(wI.jj("AuthScheme"), F.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AuthToken"));
      if(!f) {
        c.e(wI.jj("AuthToken"), I.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSAccessKey"));
      if(!f) {
        c.e(wI.jj("AWSAccessKey"), U.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSCertificate"));
      if(!f) {
        c.e(wI.jj("AWSCertificate"), M.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSCertificatePassword"));
      if(!f) {
        c.e(wI.jj("AWSCertificatePassword"), g.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSCertificateType"));
      if(!f) {
        c.e(wI.jj("AWSCertificateType"), C.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSExternalId"));
      if(!f) {
        c.e(wI.jj("AWSExternalId"), e.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSPrincipalARN"));
      if(!f) {
        c.e(wI.jj("AWSPrincipalARN"), t.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSPrivateKey"));
      if(!f) {
        c.e(wI.jj("AWSPrivateKey"), D.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSPrivateKeyPassword"));
      if(!f) {
        c.e(wI.jj("AWSPrivateKeyPassword"), o.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSPrivateKeyType"));
      if(!f) {
        c.e(wI.jj("AWSPrivateKeyType"), L.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSProfileARN"));
      if(!f) {
        c.e(wI.jj("AWSProfileARN"), luz.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSRegion"));
      if(!f) {
        c.e(wI.jj("AWSRegion"), a.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSRoleARN"));
      if(!f) {
        c.e(wI.jj("AWSRoleARN"), b.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSSecretKey"));
      if(!f) {
        c.e(wI.jj("AWSSecretKey"), x.ToString());
      }
      // lva is written as text, so a duration of 3600 would be stored as "3600".
      f = c.ContainsKey((object)wI.jW("AWSSessionDuration"));
      if(!f) {
        c.e(wI.jj("AWSSessionDuration"), lva.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSSessionToken"));
      if(!f) {
        c.e(wI.jj("AWSSessionToken"), J.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSTrustAnchorARN"));
      if(!f) {
        c.e(wI.jj("AWSTrustAnchorARN"), y.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AWSWebIdentityToken"));
      if(!f) {
        c.e(wI.jj("AWSWebIdentityToken"), s.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AzureAccessKey"));
      if(!f) {
        c.e(wI.jj("AzureAccessKey"), q.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AzureEnvironment"));
      if(!f) {
        c.e(wI.jj("AzureEnvironment"), h.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AzureSharedAccessSignature"));
      if(!f) {
        c.e(wI.jj("AzureSharedAccessSignature"), Z.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AzureStorageAccount"));
      if(!f) {
        c.e(wI.jj("AzureStorageAccount"), VP.ToString());
      }
      f = c.ContainsKey((object)wI.jW("AzureTenant"));
      if(!f) {
        c.e(wI.jj("AzureTenant"), VV.ToString());
      }
      // lvb, lve, lvf, lvg, lvh, lvj, lvp, lvq, lvs and lvt follow a different naming pattern from
      // the other fields, but they are written the same way, as their ToString() text.
      f = c.ContainsKey((object)wI.jW("BackwardsCompatibilityMode"));
      if(!f) {
        c.e(wI.jj("BackwardsCompatibilityMode"), lvb.ToString());
      }
      f = c.ContainsKey((object)wI.jW("BrowsableSchemas"));
      if(!f) {
        c.e(wI.jj("BrowsableSchemas"), Vk.ToString());
      }
      f = c.ContainsKey((object)wI.jW("Charset"));
      if(!f) {
        c.e(wI.jj("Charset"), Vg.ToString());
      }
      f = c.ContainsKey((object)wI.jW("ConnectionType"));
      if(!f) {
        c.e(wI.jj("ConnectionType"), VC.ToString());
      }
      f = c.ContainsKey((object)wI.jW("Culture"));
      if(!f) {
        c.e(wI.jj("Culture"), Vn.ToString());
      }
      f = c.ContainsKey((object)wI.jW("CustomHeaders"));
      if(!f) {
        c.e(wI.jj("CustomHeaders"), Ve.ToString());
      }
      f = c.ContainsKey((object)wI.jW("CustomURLParams"));
      if(!f) {
        c.e(wI.jj("CustomURLParams"), Vt.ToString());
      }
      f = c.ContainsKey((object)wI.jW("DataModel"));
      if(!f) {
        c.e(wI.jj("DataModel"), VD.ToString());
      }
      f = c.ContainsKey((object)wI.jW("EscapeXPathCharacters"));
      if(!f) {
        c.e(wI.jj("EscapeXPathCharacters"), lve.ToString());
      }
      f = c.ContainsKey((object)wI.jW("ExcludeFiles"));
      if(!f) {
        c.e(wI.jj("ExcludeFiles"), Vo.ToString());
      }
      f = c.ContainsKey((object)wI.jW("ExcludeStorageClasses"));
      if(!f) {
        c.e(wI.jj("ExcludeStorageClasses"), VL.ToString());
      }
      f = c.ContainsKey((object)wI.jW("FlattenArrays"));
      if(!f) {
        c.e(wI.jj("FlattenArrays"), VJ.ToString());
      }
      f = c.ContainsKey((object)wI.jW("FlattenObjects"));
      if(!f) {
        c.e(wI.jj("FlattenObjects"), l.ToString());
      }
      // i is converted with ToString(), so a limit of 100 is stored as "100" and a reader must
      // parse it back to a number.
      f = c.ContainsKey((object)wI.jW("FlattenRowLimit"));
      if(!f) {
        c.e(wI.jj("FlattenRowLimit"), i.ToString());
      }
      f = c.ContainsKey((object)wI.jW("FolderId"));
      if(!f) {
        c.e(wI.jj("FolderId"), Vy.ToString());
      }
      f = c.ContainsKey((object)wI.jW("ImpersonateUserMode"));
      if(!f) {
        c.e(wI.jj("ImpersonateUserMode"), Vq.ToString());
      }
      f = c.ContainsKey((object)wI.jW("IncludeDropboxTeamResources"));
      if(!f) {
        c.e(wI.jj("IncludeDropboxTeamResources"), X.ToString());
      }
      f = c.ContainsKey((object)wI.jW("IncludeFiles"));
      if(!f) {
        c.e(wI.jj("IncludeFiles"), Vh.ToString());
      }
      f = c.ContainsKey((object)wI.jW("IncludeItemsFromAllDrives"));
      if(!f) {
        c.e(wI.jj("IncludeItemsFromAllDrives"), lvf.ToString());
      }
      f = c.ContainsKey((object)wI.jW("InitiateOAuth"));
      if(!f) {
        c.e(wI.jj("InitiateOAuth"), VZ.ToString());
      }
      f = c.ContainsKey((object)wI.jW("JSONFormat"));
      if(!f) {
        c.e(wI.jj("JSONFormat"), kP.ToString());
      }
      f = c.ContainsKey((object)wI.jW("JSONPath"));
      if(!f) {
        c.e(wI.jj("JSONPath"), kV.ToString());
      }
      f = c.ContainsKey((object)wI.jW("KeycloakRealmURL"));
      if(!f) {
        c.e(wI.jj("KeycloakRealmURL"), kn.ToString());
      }
      // The MaxRows default is written only when the caller gave no MaxRows entry at all. A caller
      // value such as 0 or -1 is left as given.
      f = c.ContainsKey((object)wI.jW("MaxRows"));
      if(!f) {
        c.e(wI.jj("MaxRows"), lvg.ToString());
      }
      f = c.ContainsKey((object)wI.jW("MetadataDiscoveryURI"));
      if(!f) {
        c.e(wI.jj("MetadataDiscoveryURI"), kL.ToString());
      }
      f = c.ContainsKey((object)wI.jW("MFASerialNumber"));
      if(!f) {
        c.e(wI.jj("MFASerialNumber"), kr.ToString());
      }
      f = c.ContainsKey((object)wI.jW("MFAToken"));
      if(!f) {
        c.e(wI.jj("MFAToken"), ka.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthAccessTokenURL"));
      if(!f) {
        c.e(wI.jj("OAuthAccessTokenURL"), kJ.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthAuthorizationURL"));
      if(!f) {
        c.e(wI.jj("OAuthAuthorizationURL"), ky.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthClientId"));
      if(!f) {
        c.e(wI.jj("OAuthClientId"), ks.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthClientSecret"));
      if(!f) {
        c.e(wI.jj("OAuthClientSecret"), kq.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTAudience"));
      if(!f) {
        c.e(wI.jj("OAuthJWTAudience"), kZ.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTCert"));
      if(!f) {
        c.e(wI.jj("OAuthJWTCert"), FP.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTCertPassword"));
      if(!f) {
        c.e(wI.jj("OAuthJWTCertPassword"), FV.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTCertSubject"));
      if(!f) {
        c.e(wI.jj("OAuthJWTCertSubject"), Fk.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTCertType"));
      if(!f) {
        c.e(wI.jj("OAuthJWTCertType"), FF.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTPublicKeyId"));
      if(!f) {
        c.e(wI.jj("OAuthJWTPublicKeyId"), FI.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTSubject"));
      if(!f) {
        c.e(wI.jj("OAuthJWTSubject"), FU.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTSubjectType"));
      if(!f) {
        c.e(wI.jj("OAuthJWTSubjectType"), FM.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthJWTValidityTime"));
      if(!f) {
        c.e(wI.jj("OAuthJWTValidityTime"), lvh.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OAuthPasswordGrantMode"));
      if(!f) {
        c.e(wI.jj("OAuthPasswordGrantMode"), FC.ToString());
      }
      f = c.ContainsKey((object)wI.jW("OracleNamespace"));
      if(!f) {
        c.e(wI.jj("OracleNamespace"), Fr.ToString());
      }
      // The key is spelled "Pagesize" with a lower-case s. Lookups elsewhere that use a different
      // spelling will only find this entry if the key comparison of QzL ignores case.
      f = c.ContainsKey((object)wI.jW("Pagesize"));
      if(!f) {
        c.e(wI.jj("Pagesize"), lvj.ToString());
      }
      f = c.ContainsKey((object)wI.jW("Password"));
      if(!f) {
        c.e(wI.jj("Password"), Fb.ToString());
      }
      f = c.ContainsKey((object)wI.jW("PathSeparator"));
      if(!f) {
        c.e(wI.jj("PathSeparator"), Fx.ToString());
      }
      f = c.ContainsKey((object)wI.jW("PseudoColumns"));
      if(!f) {
        c.e(wI.jj("PseudoColumns"), IP.ToString());
      }
      f = c.ContainsKey((object)wI.jW("QualifyColumns"));
      if(!f) {
        c.e(wI.jj("QualifyColumns"), IV.ToString());
      }
      // "Region" is a separate key from "AWSRegion" above, and each one gets its own default only
      // when that exact key is absent.
      f = c.ContainsKey((object)wI.jW("Region"));
      if(!f) {
        c.e(wI.jj("Region"), Ik.ToString());
      }
      f = c.ContainsKey((object)wI.jW("RowScanDepth"));
      if(!f) {
        c.e(wI.jj("RowScanDepth"), IF.ToString());
      }
      f = c.ContainsKey((object)wI.jW("Scope"));
      if(!f) {
        c.e(wI.jj("Scope"), IU.ToString());
      }
      // "SecretKey" and "AccessKey" are separate keys from the AWS- and Azure-prefixed ones above,
      // and each is defaulted on its own.
      f = c.ContainsKey((object)wI.jW("SecretKey"));
      if(!f) {
        c.e(wI.jj("SecretKey"), IM.ToString());
      }
      f = c.ContainsKey((object)wI.jW("ServerSideEncryption"));
      if(!f) {
        c.e(wI.jj("ServerSideEncryption"), Ig.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SharePointEdition"));
      if(!f) {
        c.e(wI.jj("SharePointEdition"), IC.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SimpleUploadLimit"));
      if(!f) {
        c.e(wI.jj("SimpleUploadLimit"), Iw.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SortJSONObjects"));
      if(!f) {
        c.e(wI.jj("SortJSONObjects"), H.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSEContext"));
      if(!f) {
        c.e(wI.jj("SSEContext"), In.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSEEnableS3BucketKeys"));
      if(!f) {
        c.e(wI.jj("SSEEnableS3BucketKeys"), B.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSEKey"));
      if(!f) {
        c.e(wI.jj("SSEKey"), Ie.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSHAuthMode"));
      if(!f) {
        c.e(wI.jj("SSHAuthMode"), It.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSHClientCert"));
      if(!f) {
        c.e(wI.jj("SSHClientCert"), ID.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSHClientCertPassword"));
      if(!f) {
        c.e(wI.jj("SSHClientCertPassword"), Io.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSHClientCertSubject"));
      if(!f) {
        c.e(wI.jj("SSHClientCertSubject"), IL.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSHClientCertType"));
      if(!f) {
        c.e(wI.jj("SSHClientCertType"), Ir.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSHPassword"));
      if(!f) {
        c.e(wI.jj("SSHPassword"), Ia.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSHUser"));
      if(!f) {
        c.e(wI.jj("SSHUser"), Ib.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSLMode"));
      if(!f) {
        c.e(wI.jj("SSLMode"), Iq.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSLServerCert"));
      if(!f) {
        c.e(wI.jj("SSLServerCert"), Ih.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSOExchangeURL"));
      if(!f) {
        c.e(wI.jj("SSOExchangeURL"), IZ.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSOLoginURL"));
      if(!f) {
        c.e(wI.jj("SSOLoginURL"), UP.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SSOProperties"));
      if(!f) {
        c.e(wI.jj("SSOProperties"), UV.ToString());
      }
      f = c.ContainsKey((object)wI.jW("StorageBaseURL"));
      if(!f) {
        c.e(wI.jj("StorageBaseURL"), Uk.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SubjectId"));
      if(!f) {
        c.e(wI.jj("SubjectId"), UF.ToString());
      }
      f = c.ContainsKey((object)wI.jW("SubjectType"));
      if(!f) {
        c.e(wI.jj("SubjectType"), UI.ToString());
      }
      f = c.ContainsKey((object)wI.jW("TemporaryTokenDuration"));
      if(!f) {
        c.e(wI.jj("TemporaryTokenDuration"), UM.ToString());
      }
      // ThrowsKeyNotFound is defaulted like any other setting. The value stored here is lvp
      // rendered as text.
      f = c.ContainsKey((object)wI.jW("ThrowsKeyNotFound"));
      if(!f) {
        c.e(wI.jj("ThrowsKeyNotFound"), lvp.ToString());
      }
      // The Timeout default is written as text from lvq, so a reader gets a string and must parse
      // it before using it as a number.
      f = c.ContainsKey((object)wI.jW("Timeout"));
      if(!f) {
        c.e(wI.jj("Timeout"), lvq.ToString());
      }
      f = c.ContainsKey((object)wI.jW("TypeDetectionScheme"));
      if(!f) {
        c.e(wI.jj("TypeDetectionScheme"), Ug.ToString());
      }
      f = c.ContainsKey((object)wI.jW("URI"));
      if(!f) {
        c.e(wI.jj("URI"), UC.ToString());
      }
      f = c.ContainsKey((object)wI.jW("URISeparator"));
      if(!f) {
        c.e(wI.jj("URISeparator"), Uw.ToString());
      }
      f = c.ContainsKey((object)wI.jW("UseLakeFormation"));
      if(!f) {
        c.e(wI.jj("UseLakeFormation"), lvs.ToString());
      }
      f = c.ContainsKey((object)wI.jW("User"));
      if(!f) {
        c.e(wI.jj("User"), Un.ToString());
      }
      f = c.ContainsKey((object)wI.jW("UseVirtualHosting"));
      if(!f) {
        c.e(wI.jj("UseVirtualHosting"), lvt.ToString());
      }
      // Verbosity is the last setting filled. Because no step reads a value written by an earlier
      // step, the order of the blocks does not change the result, and a new setting can be placed
      // anywhere in the sequence.
      f = c.ContainsKey((object)wI.jW("Verbosity"));
      if(!f) {
        c.e(wI.jj("Verbosity"), Ut.ToString());
      }
    }
  } // JSONProperties
} // djo250e
