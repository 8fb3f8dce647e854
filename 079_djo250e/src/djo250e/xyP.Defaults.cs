/*
 * Supplies default values for a keyed settings collection. EWf overrides a member of xyx and runs
 * the same two-step block for 110 setting names in a fixed order. For each name, it asks
 * c.ContainsKey about TextUtil.jW of that name. When the answer is false, it calls c.e with
 * TextUtil.jj of the name and the ToString() text of one instance field. The fields are only read
 * and c is the only object acted on, so the blocks share no state except c. No block reads another
 * block's result, so the order of the blocks does not change the outcome.
 */
namespace djo250e {
  internal sealed partial class xyP : xyx {
    /// <summary>
    /// Fills every connection setting missing from c with this instance's default, so later stages
    /// can read any key without a presence check. A key already present is never overwritten, even
    /// when its value is empty, so anything the caller set always wins over a default. Each setting
    /// follows the same pattern: test presence through TextUtil.jW, then add through TextUtil.jj with the
    /// matching field rendered by ToString(). The lookup key and the insert key come from two
    /// different TextUtil methods, so a new setting must be added with both calls, or the presence test
    /// and the stored key may not refer to the same entry.
    /// </summary>
    public override void EWf(QzL c) {
      // The (object) cast binds the call to a ContainsKey that takes an object argument, so
      // whether a name counts as present is decided by c and by whatever TextUtil.jW returns, not
      // by this code. The flag f is reassigned right before every test, so no block can act on the
      // previous block's result.
      bool f = c.ContainsKey((object)TextUtil.jW("AccessKey"));
      if(!f) {
        // The value handed to c.e is always the string returned by ToString, never the field
        // itself. If that ToString or c.e throws, every later name is left unprocessed, while
        // names handled earlier keep whatever c.e already did with them.
        c.e(TextUtil.jj("AccessKey"), P.ToString());
      }
      // The names run in case-insensitive alphabetical order. Keeping a new name in its sorted
      // place is what makes a missing or doubled block easy to spot in this long run.
      f = c.ContainsKey((object)TextUtil.jW("ApiKey"));
      if(!f) {
        c.e(TextUtil.jj("ApiKey"), V.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AuthKey"));
      if(!f) {
        c.e(TextUtil.jj("AuthKey"), k.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AuthScheme"));
      if(!f) {
        c.e(TextUtil.jj("AuthScheme"), F.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AuthToken"));
      if(!f) {
        c.e(TextUtil.jj("AuthToken"), I.ToString());
      }
      // Under case-insensitive order, "AWSAccessKey" sorts after "AuthToken" because 'W' follows
      // 'u'. An ordinal sort would have placed it before "AccessKey". It is also a separate name
      // from "AccessKey": a caller who sets one still gets the field default for the other.
      f = c.ContainsKey((object)TextUtil.jW("AWSAccessKey"));
      if(!f) {
        c.e(TextUtil.jj("AWSAccessKey"), U.ToString());
      }
      // The certificate, password and type names are tested one by one. For example, a caller who
      // supplies only "AWSCertificate" still reaches c.e for "AWSCertificatePassword" with g and
      // for "AWSCertificateType" with C. The group can therefore end up mixing caller values and
      // defaults.
      f = c.ContainsKey((object)TextUtil.jW("AWSCertificate"));
      if(!f) {
        c.e(TextUtil.jj("AWSCertificate"), M.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSCertificatePassword"));
      if(!f) {
        c.e(TextUtil.jj("AWSCertificatePassword"), g.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSCertificateType"));
      if(!f) {
        c.e(TextUtil.jj("AWSCertificateType"), C.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSExternalId"));
      if(!f) {
        c.e(TextUtil.jj("AWSExternalId"), e.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSPrincipalARN"));
      if(!f) {
        c.e(TextUtil.jj("AWSPrincipalARN"), t.ToString());
      }
      // The private-key trio follows the same independent pattern as the certificate trio above.
      // Setting "AWSPrivateKey" alone does not stop the blocks for its password and type from
      // reaching c.e with o and L.
      f = c.ContainsKey((object)TextUtil.jW("AWSPrivateKey"));
      if(!f) {
        c.e(TextUtil.jj("AWSPrivateKey"), D.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSPrivateKeyPassword"));
      if(!f) {
        c.e(TextUtil.jj("AWSPrivateKeyPassword"), o.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSPrivateKeyType"));
      if(!f) {
        c.e(TextUtil.jj("AWSPrivateKeyType"), L.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSProfileARN"));
      if(!f) {
        // The default for "AWSProfileARN" comes from luz, whose text is whatever its ToString
        // produces. This code does no formatting or validation of its own.
        c.e(TextUtil.jj("AWSProfileARN"), luz.ToString());
      }
      // "AWSRegion" and the later "Region" are distinct names with distinct source fields a and
      // Ik. Presence of one is never consulted when testing the other.
      f = c.ContainsKey((object)TextUtil.jW("AWSRegion"));
      if(!f) {
        c.e(TextUtil.jj("AWSRegion"), a.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSRoleARN"));
      if(!f) {
        c.e(TextUtil.jj("AWSRoleARN"), b.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSSecretKey"));
      if(!f) {
        c.e(TextUtil.jj("AWSSecretKey"), x.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSSessionDuration"));
      if(!f) {
        c.e(TextUtil.jj("AWSSessionDuration"), lva.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSSessionToken"));
      if(!f) {
        c.e(TextUtil.jj("AWSSessionToken"), J.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSTrustAnchorARN"));
      if(!f) {
        c.e(TextUtil.jj("AWSTrustAnchorARN"), y.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AWSWebIdentityToken"));
      if(!f) {
        c.e(TextUtil.jj("AWSWebIdentityToken"), s.ToString());
      }
      // The Azure names start here. Their sorted place after the AWS block follows from comparing
      // the fourth letter case-insensitively: 'u' in "Azu" comes after 'S' read as 's' in "AWS".
      f = c.ContainsKey((object)TextUtil.jW("AzureAccessKey"));
      if(!f) {
        c.e(TextUtil.jj("AzureAccessKey"), q.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AzureEnvironment"));
      if(!f) {
        c.e(TextUtil.jj("AzureEnvironment"), h.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AzureSharedAccessSignature"));
      if(!f) {
        c.e(TextUtil.jj("AzureSharedAccessSignature"), Z.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AzureStorageAccount"));
      if(!f) {
        c.e(TextUtil.jj("AzureStorageAccount"), VP.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("AzureTenant"));
      if(!f) {
        c.e(TextUtil.jj("AzureTenant"), VV.ToString());
      }
      // The names from here onward no longer share a common prefix, but every block keeps the
      // identical test-then-call shape. Changing only one of the two string literals in a block
      // would make its test and its call name different settings.
      f = c.ContainsKey((object)TextUtil.jW("BackwardsCompatibilityMode"));
      if(!f) {
        c.e(TextUtil.jj("BackwardsCompatibilityMode"), lvb.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("BrowsableSchemas"));
      if(!f) {
        c.e(TextUtil.jj("BrowsableSchemas"), Vk.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("Charset"));
      if(!f) {
        c.e(TextUtil.jj("Charset"), Vg.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("ConnectionType"));
      if(!f) {
        c.e(TextUtil.jj("ConnectionType"), VC.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("Culture"));
      if(!f) {
        c.e(TextUtil.jj("Culture"), Vn.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("CustomHeaders"));
      if(!f) {
        c.e(TextUtil.jj("CustomHeaders"), Ve.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("CustomURLParams"));
      if(!f) {
        c.e(TextUtil.jj("CustomURLParams"), Vt.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("DataModel"));
      if(!f) {
        c.e(TextUtil.jj("DataModel"), VD.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("EscapeXPathCharacters"));
      if(!f) {
        c.e(TextUtil.jj("EscapeXPathCharacters"), lve.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("ExcludeFiles"));
      if(!f) {
        c.e(TextUtil.jj("ExcludeFiles"), Vo.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("ExcludeStorageClasses"));
      if(!f) {
        c.e(TextUtil.jj("ExcludeStorageClasses"), VL.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("FlattenArrays"));
      if(!f) {
        c.e(TextUtil.jj("FlattenArrays"), VJ.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("FlattenObjects"));
      if(!f) {
        c.e(TextUtil.jj("FlattenObjects"), l.ToString());
      }
      // "FlattenRowLimit", like "MaxRows", "Pagesize" and "Timeout" further down, is passed as
      // text like every other default. Any numeric reading of these values happens outside this
      // method.
      f = c.ContainsKey((object)TextUtil.jW("FlattenRowLimit"));
      if(!f) {
        c.e(TextUtil.jj("FlattenRowLimit"), i.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("FolderId"));
      if(!f) {
        c.e(TextUtil.jj("FolderId"), Vy.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("ImpersonateUserMode"));
      if(!f) {
        c.e(TextUtil.jj("ImpersonateUserMode"), Vq.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("IncludeDropboxTeamResources"));
      if(!f) {
        c.e(TextUtil.jj("IncludeDropboxTeamResources"), X.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("IncludeFiles"));
      if(!f) {
        c.e(TextUtil.jj("IncludeFiles"), Vh.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("IncludeItemsFromAllDrives"));
      if(!f) {
        c.e(TextUtil.jj("IncludeItemsFromAllDrives"), lvf.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("InitiateOAuth"));
      if(!f) {
        c.e(TextUtil.jj("InitiateOAuth"), VZ.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("JSONFormat"));
      if(!f) {
        c.e(TextUtil.jj("JSONFormat"), kP.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("JSONPath"));
      if(!f) {
        c.e(TextUtil.jj("JSONPath"), kV.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("KeycloakRealmURL"));
      if(!f) {
        c.e(TextUtil.jj("KeycloakRealmURL"), kn.ToString());
      }
      // Under the case-insensitive order, "MaxRows" precedes "MetadataDiscoveryURI" because 'a'
      // precedes 'e'. "MFASerialNumber" follows it because 'f' comes after 'e'.
      f = c.ContainsKey((object)TextUtil.jW("MaxRows"));
      if(!f) {
        c.e(TextUtil.jj("MaxRows"), lvg.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("MetadataDiscoveryURI"));
      if(!f) {
        c.e(TextUtil.jj("MetadataDiscoveryURI"), kL.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("MFASerialNumber"));
      if(!f) {
        c.e(TextUtil.jj("MFASerialNumber"), kr.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("MFAToken"));
      if(!f) {
        c.e(TextUtil.jj("MFAToken"), ka.ToString());
      }
      // The OAuth names are each tested alone. A caller who supplies only "OAuthClientId" still
      // reaches c.e for "OAuthClientSecret" with kq, and for the URLs with kJ and ky.
      f = c.ContainsKey((object)TextUtil.jW("OAuthAccessTokenURL"));
      if(!f) {
        c.e(TextUtil.jj("OAuthAccessTokenURL"), kJ.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthAuthorizationURL"));
      if(!f) {
        c.e(TextUtil.jj("OAuthAuthorizationURL"), ky.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthClientId"));
      if(!f) {
        c.e(TextUtil.jj("OAuthClientId"), ks.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthClientSecret"));
      if(!f) {
        c.e(TextUtil.jj("OAuthClientSecret"), kq.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTAudience"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTAudience"), kZ.ToString());
      }
      // The JWT certificate group repeats the per-name pattern. For example, with "OAuthJWTCert"
      // supplied but not "OAuthJWTCertType", FF still reaches c.e for the type, so the caller's
      // certificate is paired with a default type.
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTCert"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTCert"), FP.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTCertPassword"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTCertPassword"), FV.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTCertSubject"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTCertSubject"), Fk.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTCertType"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTCertType"), FF.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTPublicKeyId"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTPublicKeyId"), FI.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTSubject"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTSubject"), FU.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTSubjectType"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTSubjectType"), FM.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthJWTValidityTime"));
      if(!f) {
        c.e(TextUtil.jj("OAuthJWTValidityTime"), lvh.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OAuthPasswordGrantMode"));
      if(!f) {
        c.e(TextUtil.jj("OAuthPasswordGrantMode"), FC.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("OracleNamespace"));
      if(!f) {
        c.e(TextUtil.jj("OracleNamespace"), Fr.ToString());
      }
      // "Pagesize" is written with this exact casing in both TextUtil calls. Whether a caller's
      // entry under another casing counts as present depends on TextUtil.jW and on c's key
      // comparison, not on this method.
      f = c.ContainsKey((object)TextUtil.jW("Pagesize"));
      if(!f) {
        c.e(TextUtil.jj("Pagesize"), lvj.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("Password"));
      if(!f) {
        c.e(TextUtil.jj("Password"), Fb.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("PathSeparator"));
      if(!f) {
        c.e(TextUtil.jj("PathSeparator"), Fx.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("PseudoColumns"));
      if(!f) {
        c.e(TextUtil.jj("PseudoColumns"), IP.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("QualifyColumns"));
      if(!f) {
        c.e(TextUtil.jj("QualifyColumns"), IV.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("Region"));
      if(!f) {
        c.e(TextUtil.jj("Region"), Ik.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("RowScanDepth"));
      if(!f) {
        c.e(TextUtil.jj("RowScanDepth"), IF.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("Scope"));
      if(!f) {
        c.e(TextUtil.jj("Scope"), IU.ToString());
      }
      // "SecretKey" is a separate name from "AWSSecretKey" tested earlier, with its own field IM.
      // Supplying either one leaves the other's block to act on its own.
      f = c.ContainsKey((object)TextUtil.jW("SecretKey"));
      if(!f) {
        c.e(TextUtil.jj("SecretKey"), IM.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("ServerSideEncryption"));
      if(!f) {
        c.e(TextUtil.jj("ServerSideEncryption"), Ig.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SharePointEdition"));
      if(!f) {
        c.e(TextUtil.jj("SharePointEdition"), IC.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SimpleUploadLimit"));
      if(!f) {
        c.e(TextUtil.jj("SimpleUploadLimit"), Iw.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SortJSONObjects"));
      if(!f) {
        c.e(TextUtil.jj("SortJSONObjects"), H.ToString());
      }
      // "SSEContext" comes after "SortJSONObjects" because 's' follows 'o' when case is ignored.
      // That is also why the three SSE names sit between "SortJSONObjects" and the SSH names.
      f = c.ContainsKey((object)TextUtil.jW("SSEContext"));
      if(!f) {
        c.e(TextUtil.jj("SSEContext"), In.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSEEnableS3BucketKeys"));
      if(!f) {
        c.e(TextUtil.jj("SSEEnableS3BucketKeys"), B.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSEKey"));
      if(!f) {
        c.e(TextUtil.jj("SSEKey"), Ie.ToString());
      }
      // The SSH names form another group that is tested name by name. A caller who sets "SSHUser"
      // and "SSHPassword" still reaches c.e for each "SSHClientCert" name with the fields ID, Io,
      // IL and Ir.
      f = c.ContainsKey((object)TextUtil.jW("SSHAuthMode"));
      if(!f) {
        c.e(TextUtil.jj("SSHAuthMode"), It.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSHClientCert"));
      if(!f) {
        c.e(TextUtil.jj("SSHClientCert"), ID.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSHClientCertPassword"));
      if(!f) {
        c.e(TextUtil.jj("SSHClientCertPassword"), Io.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSHClientCertSubject"));
      if(!f) {
        c.e(TextUtil.jj("SSHClientCertSubject"), IL.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSHClientCertType"));
      if(!f) {
        c.e(TextUtil.jj("SSHClientCertType"), Ir.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSHPassword"));
      if(!f) {
        c.e(TextUtil.jj("SSHPassword"), Ia.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSHUser"));
      if(!f) {
        c.e(TextUtil.jj("SSHUser"), Ib.ToString());
      }
      // "SSLMode" and "SSLServerCert" are independent. Supplying a server certificate does not
      // stop the default from Iq reaching c.e for the mode.
      f = c.ContainsKey((object)TextUtil.jW("SSLMode"));
      if(!f) {
        c.e(TextUtil.jj("SSLMode"), Iq.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSLServerCert"));
      if(!f) {
        c.e(TextUtil.jj("SSLServerCert"), Ih.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSOExchangeURL"));
      if(!f) {
        c.e(TextUtil.jj("SSOExchangeURL"), IZ.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSOLoginURL"));
      if(!f) {
        c.e(TextUtil.jj("SSOLoginURL"), UP.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SSOProperties"));
      if(!f) {
        c.e(TextUtil.jj("SSOProperties"), UV.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("StorageBaseURL"));
      if(!f) {
        c.e(TextUtil.jj("StorageBaseURL"), Uk.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SubjectId"));
      if(!f) {
        c.e(TextUtil.jj("SubjectId"), UF.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("SubjectType"));
      if(!f) {
        c.e(TextUtil.jj("SubjectType"), UI.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("TemporaryTokenDuration"));
      if(!f) {
        c.e(TextUtil.jj("TemporaryTokenDuration"), UM.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("ThrowsKeyNotFound"));
      if(!f) {
        c.e(TextUtil.jj("ThrowsKeyNotFound"), lvp.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("Timeout"));
      if(!f) {
        c.e(TextUtil.jj("Timeout"), lvq.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("TypeDetectionScheme"));
      if(!f) {
        c.e(TextUtil.jj("TypeDetectionScheme"), Ug.ToString());
      }
      // "URI" and "URISeparator" are tested separately, each with its own literal. A present "URI"
      // entry is not what the "URISeparator" test asks about, and the reverse holds as well.
      f = c.ContainsKey((object)TextUtil.jW("URI"));
      if(!f) {
        c.e(TextUtil.jj("URI"), UC.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("URISeparator"));
      if(!f) {
        c.e(TextUtil.jj("URISeparator"), Uw.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("UseLakeFormation"));
      if(!f) {
        c.e(TextUtil.jj("UseLakeFormation"), lvs.ToString());
      }
      // "User" here and "SSHUser" above are different names with different fields, Un and Ib.
      // Setting one does not satisfy the test for the other.
      f = c.ContainsKey((object)TextUtil.jW("User"));
      if(!f) {
        c.e(TextUtil.jj("User"), Un.ToString());
      }
      f = c.ContainsKey((object)TextUtil.jW("UseVirtualHosting"));
      if(!f) {
        c.e(TextUtil.jj("UseVirtualHosting"), lvt.ToString());
      }
      // This is the last block. EWf returns nothing, so the caller sees its effect only through c.
      // By this point every name that tested absent has been passed to c.e once, and every name
      // that tested present has been left alone.
      f = c.ContainsKey((object)TextUtil.jW("Verbosity"));
      if(!f) {
        c.e(TextUtil.jj("Verbosity"), Ut.ToString());
      }
    }
  } // JSONProperties
} // djo250e
