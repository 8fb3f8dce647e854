using rxo240o;

namespace rxo240o
{
    internal sealed partial class AdoConnectionSettings : ConnectionSettings
    {
        /// <summary>
        /// Adds a default for each connection setting the caller has not supplied. A key already in
        /// properties is never overwritten, so anything the caller set wins. Each block is
        /// independent, so adding or removing a setting means adding or removing one
        /// check-and-insert pair.
        /// </summary>
        public override void FillDefaults(SettingsMap properties)
        {
            // The presence check builds its key with PY.Fa and the insert with PY.FR. Both must
            // turn the same setting name into the same key. If they differ, a later call would not
            // find the entry an earlier call wrote and would add it again.
            bool present = properties.ContainsKey((object)PY.Fa("AccessKey"));
            if (!present)
            {
                // Every default is stored as the result of ToString on a field, so every field
                // read here must be non-null when this method runs. A null field throws
                // NullReferenceException partway through, after some defaults have already been
                // added.
                properties.j(PY.FR("AccessKey"), this.U.ToString());
            }
            // The same present flag is reused for every setting. Each check replaces its value
            // before it is read, so nothing carries over from the previous block.
            present = properties.ContainsKey((object)PY.Fa("AggregateFiles"));
            if (!present)
            {
                properties.j(PY.FR("AggregateFiles"), this.f.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AllowFormula"));
            if (!present)
            {
                properties.j(PY.FR("AllowFormula"), B.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AuthKey"));
            if (!present)
            {
                properties.j(PY.FR("AuthKey"), J.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AuthScheme"));
            if (!present)
            {
                properties.j(PY.FR("AuthScheme"), F.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AuthToken"));
            if (!present)
            {
                properties.j(PY.FR("AuthToken"), L.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AutoCache"));
            if (!present)
            {
                properties.j(PY.FR("AutoCache"), M.ToString());
            }
            // The AWS credential and role settings follow. Each is filled in on its own, so a
            // caller who sets only some of them gets defaults for the rest.
            present = properties.ContainsKey((object)PY.Fa("AWSAccessKey"));
            if (!present)
            {
                properties.j(PY.FR("AWSAccessKey"), this.g.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AWSExternalId"));
            if (!present)
            {
                properties.j(PY.FR("AWSExternalId"), a.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AWSPrincipalARN"));
            if (!present)
            {
                properties.j(PY.FR("AWSPrincipalARN"), w.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AWSRegion"));
            if (!present)
            {
                properties.j(PY.FR("AWSRegion"), R.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AWSRoleARN"));
            if (!present)
            {
                properties.j(PY.FR("AWSRoleARN"), V.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AWSSecretKey"));
            if (!present)
            {
                properties.j(PY.FR("AWSSecretKey"), b.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AWSSessionToken"));
            if (!present)
            {
                properties.j(PY.FR("AWSSessionToken"), t.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AWSWebIdentityToken"));
            if (!present)
            {
                properties.j(PY.FR("AWSWebIdentityToken"), s.ToString());
            }
            // The Azure storage and tenant settings are defaulted one by one, like the AWS group
            // above.
            present = properties.ContainsKey((object)PY.Fa("AzureAccessKey"));
            if (!present)
            {
                properties.j(PY.FR("AzureAccessKey"), o.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AzureEnvironment"));
            if (!present)
            {
                properties.j(PY.FR("AzureEnvironment"), lcz.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AzureSharedAccessSignature"));
            if (!present)
            {
                properties.j(PY.FR("AzureSharedAccessSignature"), d.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AzureStorageAccount"));
            if (!present)
            {
                properties.j(PY.FR("AzureStorageAccount"), h.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("AzureTenant"));
            if (!present)
            {
                properties.j(PY.FR("AzureTenant"), X.ToString());
            }
            // From here on, numeric and flag settings are mixed in with string ones. All of them
            // are written as text through ToString, so whatever reads them back has to parse that
            // text.
            present = properties.ContainsKey((object)PY.Fa("BatchSize"));
            if (!present)
            {
                properties.j(PY.FR("BatchSize"), lda.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("BrowsableSchemas"));
            if (!present)
            {
                properties.j(PY.FR("BrowsableSchemas"), this.i.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("BufferChanges"));
            if (!present)
            {
                properties.j(PY.FR("BufferChanges"), ldb.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CacheConnection"));
            if (!present)
            {
                properties.j(PY.FR("CacheConnection"), this.C.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CacheLocation"));
            if (!present)
            {
                properties.j(PY.FR("CacheLocation"), E.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CacheMetadata"));
            if (!present)
            {
                properties.j(PY.FR("CacheMetadata"), ldc.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CacheProvider"));
            if (!present)
            {
                properties.j(PY.FR("CacheProvider"), Q.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CacheTolerance"));
            if (!present)
            {
                properties.j(PY.FR("CacheTolerance"), ldd.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CallbackURL"));
            if (!present)
            {
                properties.j(PY.FR("CallbackURL"), p.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Charset"));
            if (!present)
            {
                properties.j(PY.FR("Charset"), K.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ClientCulture"));
            if (!present)
            {
                properties.j(PY.FR("ClientCulture"), y.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ConnectionLifeTime"));
            if (!present)
            {
                properties.j(PY.FR("ConnectionLifeTime"), lde.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ConnectionType"));
            if (!present)
            {
                properties.j(PY.FR("ConnectionType"), this.N.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CredentialsLocation"));
            if (!present)
            {
                properties.j(PY.FR("CredentialsLocation"), z.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Culture"));
            if (!present)
            {
                properties.j(PY.FR("Culture"), this.JU.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CustomHeaders"));
            if (!present)
            {
                properties.j(PY.FR("CustomHeaders"), JJ.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("CustomUrlParams"));
            if (!present)
            {
                properties.j(PY.FR("CustomUrlParams"), JF.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("DefineTables"));
            if (!present)
            {
                properties.j(PY.FR("DefineTables"), JL.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("DirectoryRetrievalDepth"));
            if (!present)
            {
                properties.j(PY.FR("DirectoryRetrievalDepth"), this.Jg.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("EmptyValueMode"));
            if (!present)
            {
                properties.j(PY.FR("EmptyValueMode"), Ja.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("EnableOleDbCompatibility"));
            if (!present)
            {
                properties.j(PY.FR("EnableOleDbCompatibility"), this.T.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ExcelFile"));
            if (!present)
            {
                properties.j(PY.FR("ExcelFile"), Jw.ToString());
            }
            // The firewall settings are defaulted one by one. Supplying FirewallServer alone
            // leaves FirewallPort, FirewallType and the credentials at their defaults.
            present = properties.ContainsKey((object)PY.Fa("FirewallPassword"));
            if (!present)
            {
                properties.j(PY.FR("FirewallPassword"), JR.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("FirewallPort"));
            if (!present)
            {
                properties.j(PY.FR("FirewallPort"), ldf.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("FirewallServer"));
            if (!present)
            {
                properties.j(PY.FR("FirewallServer"), JV.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("FirewallType"));
            if (!present)
            {
                properties.j(PY.FR("FirewallType"), Jb.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("FirewallUser"));
            if (!present)
            {
                properties.j(PY.FR("FirewallUser"), Jt.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("FolderId"));
            if (!present)
            {
                properties.j(PY.FR("FolderId"), Js.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("GenerateSchemaFiles"));
            if (!present)
            {
                properties.j(PY.FR("GenerateSchemaFiles"), Jo.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("HasCrossSheetReferences"));
            if (!present)
            {
                properties.j(PY.FR("HasCrossSheetReferences"), ldg.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Header"));
            if (!present)
            {
                properties.j(PY.FR("Header"), JM.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("IgnoreCalcError"));
            if (!present)
            {
                properties.j(PY.FR("IgnoreCalcError"), ldh.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("IncludeCustomNames"));
            if (!present)
            {
                properties.j(PY.FR("IncludeCustomNames"), P.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("IncludeDropboxTeamResources"));
            if (!present)
            {
                properties.j(PY.FR("IncludeDropboxTeamResources"), u.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("IncludeItemsFromAllDrives"));
            if (!present)
            {
                properties.j(PY.FR("IncludeItemsFromAllDrives"), this.D.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("IncludeSubdirectories"));
            if (!present)
            {
                properties.j(PY.FR("IncludeSubdirectories"), ldi.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("InitiateOAuth"));
            if (!present)
            {
                properties.j(PY.FR("InitiateOAuth"), Jd.ToString());
            }
            // The Kerberos settings follow. Each one is checked and filled in separately, with no
            // link between them.
            present = properties.ContainsKey((object)PY.Fa("KerberosKDC"));
            if (!present)
            {
                properties.j(PY.FR("KerberosKDC"), Jh.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("KerberosKeytabFile"));
            if (!present)
            {
                properties.j(PY.FR("KerberosKeytabFile"), JX.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("KerberosRealm"));
            if (!present)
            {
                properties.j(PY.FR("KerberosRealm"), this.Ji.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("KerberosServiceKDC"));
            if (!present)
            {
                properties.j(PY.FR("KerberosServiceKDC"), this.JC.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("KerberosServiceRealm"));
            if (!present)
            {
                properties.j(PY.FR("KerberosServiceRealm"), JE.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("KerberosSPN"));
            if (!present)
            {
                properties.j(PY.FR("KerberosSPN"), this.JQ.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("KerberosTicketCache"));
            if (!present)
            {
                properties.j(PY.FR("KerberosTicketCache"), Jp.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("KerberosUser"));
            if (!present)
            {
                properties.j(PY.FR("KerberosUser"), JK.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Location"));
            if (!present)
            {
                properties.j(PY.FR("Location"), Jy.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Logfile"));
            if (!present)
            {
                properties.j(PY.FR("Logfile"), this.JN.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("LogModules"));
            if (!present)
            {
                properties.j(PY.FR("LogModules"), Jz.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("MaxLogFileCount"));
            if (!present)
            {
                properties.j(PY.FR("MaxLogFileCount"), ldj.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("MaxLogFileSize"));
            if (!present)
            {
                properties.j(PY.FR("MaxLogFileSize"), FU.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("MaxRows"));
            if (!present)
            {
                properties.j(PY.FR("MaxRows"), ldk.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("MetadataDiscoveryURI"));
            if (!present)
            {
                properties.j(PY.FR("MetadataDiscoveryURI"), FJ.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("MFASerialNumber"));
            if (!present)
            {
                properties.j(PY.FR("MFASerialNumber"), FF.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("MFAToken"));
            if (!present)
            {
                properties.j(PY.FR("MFAToken"), FL.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("NullValueMode"));
            if (!present)
            {
                properties.j(PY.FR("NullValueMode"), Fg.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("NullValues"));
            if (!present)
            {
                properties.j(PY.FR("NullValues"), Fa.ToString());
            }
            // The OAuth settings are the largest group. Token, URL, JWT and grant settings are
            // each defaulted on their own, so a partly supplied OAuth setup is completed rather
            // than replaced.
            present = properties.ContainsKey((object)PY.Fa("OAuthAccessToken"));
            if (!present)
            {
                properties.j(PY.FR("OAuthAccessToken"), Fw.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthAccessTokenSecret"));
            if (!present)
            {
                properties.j(PY.FR("OAuthAccessTokenSecret"), FR.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthAccessTokenURL"));
            if (!present)
            {
                properties.j(PY.FR("OAuthAccessTokenURL"), FV.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthAuthorizationURL"));
            if (!present)
            {
                properties.j(PY.FR("OAuthAuthorizationURL"), Fb.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthClientId"));
            if (!present)
            {
                properties.j(PY.FR("OAuthClientId"), Ft.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthClientSecret"));
            if (!present)
            {
                properties.j(PY.FR("OAuthClientSecret"), Fs.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthExpiresIn"));
            if (!present)
            {
                properties.j(PY.FR("OAuthExpiresIn"), Fo.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthGrantType"));
            if (!present)
            {
                properties.j(PY.FR("OAuthGrantType"), FM.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthIncludeCallbackURL"));
            if (!present)
            {
                properties.j(PY.FR("OAuthIncludeCallbackURL"), ldl.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthJWTCert"));
            if (!present)
            {
                properties.j(PY.FR("OAuthJWTCert"), Fd.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthJWTCertPassword"));
            if (!present)
            {
                properties.j(PY.FR("OAuthJWTCertPassword"), Fh.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthJWTCertSubject"));
            if (!present)
            {
                properties.j(PY.FR("OAuthJWTCertSubject"), FX.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthJWTCertType"));
            if (!present)
            {
                properties.j(PY.FR("OAuthJWTCertType"), Fi.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthJWTIssuer"));
            if (!present)
            {
                properties.j(PY.FR("OAuthJWTIssuer"), FC.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthJWTSubject"));
            if (!present)
            {
                properties.j(PY.FR("OAuthJWTSubject"), FE.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthParams"));
            if (!present)
            {
                properties.j(PY.FR("OAuthParams"), FQ.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthPasswordGrantMode"));
            if (!present)
            {
                properties.j(PY.FR("OAuthPasswordGrantMode"), Fp.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthRefreshToken"));
            if (!present)
            {
                properties.j(PY.FR("OAuthRefreshToken"), FK.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthRefreshTokenURL"));
            if (!present)
            {
                properties.j(PY.FR("OAuthRefreshTokenURL"), Fy.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthRequestTokenURL"));
            if (!present)
            {
                properties.j(PY.FR("OAuthRequestTokenURL"), FN.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthSettingsLocation"));
            if (!present)
            {
                properties.j(PY.FR("OAuthSettingsLocation"), Fz.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthTokenTimestamp"));
            if (!present)
            {
                properties.j(PY.FR("OAuthTokenTimestamp"), LU.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthVerifier"));
            if (!present)
            {
                properties.j(PY.FR("OAuthVerifier"), LJ.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OAuthVersion"));
            if (!present)
            {
                properties.j(PY.FR("OAuthVersion"), LF.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Offline"));
            if (!present)
            {
                properties.j(PY.FR("Offline"), O.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("OracleNamespace"));
            if (!present)
            {
                properties.j(PY.FR("OracleNamespace"), LL.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Orientation"));
            if (!present)
            {
                properties.j(PY.FR("Orientation"), Lg.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Other"));
            if (!present)
            {
                properties.j(PY.FR("Other"), La.ToString());
            }
            // Credential settings such as Password get a default value only when absent. A value
            // supplied by the caller is left exactly as given.
            present = properties.ContainsKey((object)PY.Fa("Password"));
            if (!present)
            {
                properties.j(PY.FR("Password"), Lw.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("PathSeparator"));
            if (!present)
            {
                properties.j(PY.FR("PathSeparator"), LR.ToString());
            }
            // The pool settings are defaulted independently. Nothing here checks that PoolMinSize
            // and PoolMaxSize are consistent with each other.
            present = properties.ContainsKey((object)PY.Fa("PoolIdleTimeout"));
            if (!present)
            {
                properties.j(PY.FR("PoolIdleTimeout"), ldm.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("PoolMaxSize"));
            if (!present)
            {
                properties.j(PY.FR("PoolMaxSize"), ldn.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("PoolMinSize"));
            if (!present)
            {
                properties.j(PY.FR("PoolMinSize"), ldo.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("PoolWaitTime"));
            if (!present)
            {
                properties.j(PY.FR("PoolWaitTime"), ldp.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProjectId"));
            if (!present)
            {
                properties.j(PY.FR("ProjectId"), LV.ToString());
            }
            // The proxy settings are defaulted one by one, like the firewall group.
            present = properties.ContainsKey((object)PY.Fa("ProxyAuthScheme"));
            if (!present)
            {
                properties.j(PY.FR("ProxyAuthScheme"), Lb.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProxyAutoDetect"));
            if (!present)
            {
                properties.j(PY.FR("ProxyAutoDetect"), ldq.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProxyExceptions"));
            if (!present)
            {
                properties.j(PY.FR("ProxyExceptions"), Lt.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProxyPassword"));
            if (!present)
            {
                properties.j(PY.FR("ProxyPassword"), Ls.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProxyPort"));
            if (!present)
            {
                properties.j(PY.FR("ProxyPort"), ldr.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProxyServer"));
            if (!present)
            {
                properties.j(PY.FR("ProxyServer"), Lo.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProxySSLType"));
            if (!present)
            {
                properties.j(PY.FR("ProxySSLType"), LM.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ProxyUser"));
            if (!present)
            {
                properties.j(PY.FR("ProxyUser"), Ld.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("PseudoColumns"));
            if (!present)
            {
                properties.j(PY.FR("PseudoColumns"), Lh.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Readonly"));
            if (!present)
            {
                properties.j(PY.FR("Readonly"), n.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Recalculate"));
            if (!present)
            {
                properties.j(PY.FR("Recalculate"), lds.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Region"));
            if (!present)
            {
                properties.j(PY.FR("Region"), LX.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("RowScanDepth"));
            if (!present)
            {
                properties.j(PY.FR("RowScanDepth"), ldt.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("RTK"));
            if (!present)
            {
                properties.j(PY.FR("RTK"), Li.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Scope"));
            if (!present)
            {
                properties.j(PY.FR("Scope"), LC.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SecretKey"));
            if (!present)
            {
                properties.j(PY.FR("SecretKey"), LE.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SharePointEdition"));
            if (!present)
            {
                properties.j(PY.FR("SharePointEdition"), LQ.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("ShowEmptyRows"));
            if (!present)
            {
                properties.j(PY.FR("ShowEmptyRows"), ldu.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SkipTop"));
            if (!present)
            {
                properties.j(PY.FR("SkipTop"), ldv.ToString());
            }
            // The SSH settings are defaulted one by one. The client certificate, its password,
            // subject and type are separate keys.
            present = properties.ContainsKey((object)PY.Fa("SSHAuthMode"));
            if (!present)
            {
                properties.j(PY.FR("SSHAuthMode"), Lp.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSHClientCert"));
            if (!present)
            {
                properties.j(PY.FR("SSHClientCert"), LK.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSHClientCertPassword"));
            if (!present)
            {
                properties.j(PY.FR("SSHClientCertPassword"), Ly.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSHClientCertSubject"));
            if (!present)
            {
                properties.j(PY.FR("SSHClientCertSubject"), LN.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSHClientCertType"));
            if (!present)
            {
                properties.j(PY.FR("SSHClientCertType"), Lz.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSHPassword"));
            if (!present)
            {
                properties.j(PY.FR("SSHPassword"), this.gU.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSHUser"));
            if (!present)
            {
                properties.j(PY.FR("SSHUser"), this.gJ.ToString());
            }
            // The SSL client and server certificate settings follow the same pattern as the SSH
            // group.
            present = properties.ContainsKey((object)PY.Fa("SSLClientCert"));
            if (!present)
            {
                properties.j(PY.FR("SSLClientCert"), gF.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSLClientCertPassword"));
            if (!present)
            {
                properties.j(PY.FR("SSLClientCertPassword"), gL.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSLClientCertSubject"));
            if (!present)
            {
                properties.j(PY.FR("SSLClientCertSubject"), this.gg.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSLClientCertType"));
            if (!present)
            {
                properties.j(PY.FR("SSLClientCertType"), ga.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSLMode"));
            if (!present)
            {
                properties.j(PY.FR("SSLMode"), gw.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSLServerCert"));
            if (!present)
            {
                properties.j(PY.FR("SSLServerCert"), this.gR.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSOExchangeUrl"));
            if (!present)
            {
                properties.j(PY.FR("SSOExchangeUrl"), gV.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSOLoginURL"));
            if (!present)
            {
                properties.j(PY.FR("SSOLoginURL"), gb.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("SSOProperties"));
            if (!present)
            {
                properties.j(PY.FR("SSOProperties"), gt.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("StorageBaseURL"));
            if (!present)
            {
                properties.j(PY.FR("StorageBaseURL"), gs.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("StringDecode"));
            if (!present)
            {
                properties.j(PY.FR("StringDecode"), this.S.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Tables"));
            if (!present)
            {
                properties.j(PY.FR("Tables"), go.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("TemporaryTokenDuration"));
            if (!present)
            {
                properties.j(PY.FR("TemporaryTokenDuration"), this.gM.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Timeout"));
            if (!present)
            {
                properties.j(PY.FR("Timeout"), ldw.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("TypeDetectionScheme"));
            if (!present)
            {
                properties.j(PY.FR("TypeDetectionScheme"), gd.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("URI"));
            if (!present)
            {
                properties.j(PY.FR("URI"), this.gh.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("UseConnectionPooling"));
            if (!present)
            {
                properties.j(PY.FR("UseConnectionPooling"), ldx.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("UseFastInsert"));
            if (!present)
            {
                properties.j(PY.FR("UseFastInsert"), ldy.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("UseLakeFormation"));
            if (!present)
            {
                properties.j(PY.FR("UseLakeFormation"), j.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("User"));
            if (!present)
            {
                properties.j(PY.FR("User"), gX.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("UserDefinedViews"));
            if (!present)
            {
                properties.j(PY.FR("UserDefinedViews"), this.gi.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("UseVirtualHosting"));
            if (!present)
            {
                properties.j(PY.FR("UseVirtualHosting"), H.ToString());
            }
            present = properties.ContainsKey((object)PY.Fa("Verbosity"));
            if (!present)
            {
                properties.j(PY.FR("Verbosity"), this.gC.ToString());
            }
            // Views is the last setting. When this method returns, every key listed above is
            // present in properties, either from the caller or from these defaults.
            present = properties.ContainsKey((object)PY.Fa("Views"));
            if (!present)
            {
                properties.j(PY.FR("Views"), gE.ToString());
            }
        }
    }
}
