using System.Collections.Generic;

namespace rxo240o
{
    internal sealed partial class PlatformConnectionSettings : ConnectionSettings
    {
        /// <summary>
        /// Builds and returns the full set of connection setting names that this provider accepts,
        /// with spaces and capitalisation exactly as written here. Every call returns a new list,
        /// so a caller can sort, filter or add to its copy without changing what later calls
        /// return. The list is never empty and holds no duplicate names, so matching a setting
        /// against it gives at most one hit.
        /// </summary>
        public override List<string> GetSettingNames()
        {
            // Names are added in a case-insensitive alphabetical order, so "AWS" follows "Auth"
            // and "MFA" follows "Metadata". A new name should be placed among its neighbours by
            // hand, because nothing here sorts the list.
            List<string> propertyNames = new List<string>();
            // The generic key names near the top serve alongside the vendor-prefixed AWS and Azure
            // names that follow, so both forms must stay in the list.
            propertyNames.Add("Access Key");
            propertyNames.Add("Aggregate Files");
            propertyNames.Add("Allow Formula");
            propertyNames.Add("Auth Key");
            propertyNames.Add("Auth Scheme");
            propertyNames.Add("Auth Token");
            // The AWS names, from access keys to session and web identity tokens, form one group
            // that is kept together by the shared prefix.
            propertyNames.Add("AWS Access Key");
            propertyNames.Add("AWS External Id");
            propertyNames.Add("AWS Principal ARN");
            propertyNames.Add("AWS Region");
            propertyNames.Add("AWS Role ARN");
            propertyNames.Add("AWS Secret Key");
            propertyNames.Add("AWS Session Token");
            propertyNames.Add("AWS Web Identity Token");
            propertyNames.Add("Azure Access Key");
            propertyNames.Add("Azure Environment");
            propertyNames.Add("Azure Shared Access Signature");
            propertyNames.Add("Azure Storage Account");
            propertyNames.Add("Azure Tenant");
            propertyNames.Add("Browsable Schemas");
            propertyNames.Add("Buffer Changes");
            propertyNames.Add("Charset");
            propertyNames.Add("Client Culture");
            propertyNames.Add("Connection Type");
            propertyNames.Add("Culture");
            propertyNames.Add("Custom Headers");
            propertyNames.Add("Custom Url Params");
            propertyNames.Add("Define Tables");
            propertyNames.Add("Directory Retrieval Depth");
            propertyNames.Add("Empty Value Mode");
            propertyNames.Add("Enable Ole Db Compatibility");
            propertyNames.Add("Excel File");
            // The firewall names cover type, server, port, user and password as a set, so adding
            // or removing one usually means touching the others.
            propertyNames.Add("Firewall Password");
            propertyNames.Add("Firewall Port");
            propertyNames.Add("Firewall Server");
            propertyNames.Add("Firewall Type");
            propertyNames.Add("Firewall User");
            propertyNames.Add("Folder Id");
            propertyNames.Add("Generate Schema Files");
            propertyNames.Add("Has Cross Sheet References");
            propertyNames.Add("Header");
            propertyNames.Add("Ignore Calc Error");
            propertyNames.Add("Include Custom Names");
            propertyNames.Add("Include Dropbox Team Resources");
            propertyNames.Add("Include Items From All Drives");
            propertyNames.Add("Include Subdirectories");
            // The Kerberos names cover both the user side (KDC, realm, keytab, ticket cache) and
            // the service side (service KDC, service realm, SPN).
            propertyNames.Add("Kerberos KDC");
            propertyNames.Add("Kerberos Keytab File");
            propertyNames.Add("Kerberos Realm");
            propertyNames.Add("Kerberos Service KDC");
            propertyNames.Add("Kerberos Service Realm");
            propertyNames.Add("Kerberos SPN");
            propertyNames.Add("Kerberos Ticket Cache");
            propertyNames.Add("Kerberos User");
            propertyNames.Add("Location");
            propertyNames.Add("Log Modules");
            propertyNames.Add("Max Rows");
            propertyNames.Add("Metadata Discovery URI");
            propertyNames.Add("MFA Serial Number");
            propertyNames.Add("MFA Token");
            propertyNames.Add("Null Value Mode");
            propertyNames.Add("Null Values");
            // The OAuth names include the endpoint URLs, the client credentials, the JWT
            // certificate options and the grant mode, all under one shared prefix.
            propertyNames.Add("OAuth Access Token URL");
            propertyNames.Add("OAuth Authorization URL");
            propertyNames.Add("OAuth Client Id");
            propertyNames.Add("OAuth Client Secret");
            propertyNames.Add("OAuth Grant Type");
            propertyNames.Add("OAuth Include Callback URL");
            propertyNames.Add("OAuth JWT Cert");
            propertyNames.Add("OAuth JWT Cert Password");
            propertyNames.Add("OAuth JWT Cert Subject");
            propertyNames.Add("OAuth JWT Cert Type");
            propertyNames.Add("OAuth JWT Issuer");
            propertyNames.Add("OAuth JWT Subject");
            propertyNames.Add("OAuth Params");
            propertyNames.Add("OAuth Password Grant Mode");
            propertyNames.Add("OAuth Refresh Token URL");
            propertyNames.Add("OAuth Request Token URL");
            propertyNames.Add("OAuth Version");
            propertyNames.Add("Oracle Namespace");
            propertyNames.Add("Orientation");
            propertyNames.Add("Other");
            propertyNames.Add("Password");
            propertyNames.Add("Path Separator");
            propertyNames.Add("Project Id");
            // The proxy names parallel the firewall group and add auto-detect, exceptions, auth
            // scheme and SSL type.
            propertyNames.Add("Proxy Auth Scheme");
            propertyNames.Add("Proxy Auto Detect");
            propertyNames.Add("Proxy Exceptions");
            propertyNames.Add("Proxy Password");
            propertyNames.Add("Proxy Port");
            propertyNames.Add("Proxy Server");
            propertyNames.Add("Proxy SSL Type");
            propertyNames.Add("Proxy User");
            propertyNames.Add("Pseudo Columns");
            propertyNames.Add("Recalculate");
            propertyNames.Add("Region");
            propertyNames.Add("Row Scan Depth");
            propertyNames.Add("Scope");
            propertyNames.Add("Secret Key");
            propertyNames.Add("Share Point Edition");
            propertyNames.Add("Show Empty Rows");
            propertyNames.Add("Skip Top");
            // The SSH and SSL client certificate names use the same four suffixes: none, Password,
            // Subject and Type.
            propertyNames.Add("SSH Auth Mode");
            propertyNames.Add("SSH Client Cert");
            propertyNames.Add("SSH Client Cert Password");
            propertyNames.Add("SSH Client Cert Subject");
            propertyNames.Add("SSH Client Cert Type");
            propertyNames.Add("SSH Password");
            propertyNames.Add("SSH User");
            propertyNames.Add("SSL Client Cert");
            propertyNames.Add("SSL Client Cert Password");
            propertyNames.Add("SSL Client Cert Subject");
            propertyNames.Add("SSL Client Cert Type");
            propertyNames.Add("SSL Mode");
            propertyNames.Add("SSL Server Cert");
            propertyNames.Add("SSO Exchange Url");
            propertyNames.Add("SSO Login URL");
            propertyNames.Add("SSO Properties");
            propertyNames.Add("Storage Base URL");
            propertyNames.Add("String Decode");
            propertyNames.Add("Tables");
            propertyNames.Add("Temporary Token Duration");
            propertyNames.Add("Timeout");
            propertyNames.Add("Type Detection Scheme");
            propertyNames.Add("URI");
            propertyNames.Add("Use Fast Insert");
            propertyNames.Add("Use Lake Formation");
            propertyNames.Add("User");
            propertyNames.Add("User Defined Views");
            propertyNames.Add("Use Virtual Hosting");
            propertyNames.Add("Views");
            // The extra local only aliases the same list, so the caller receives the instance that
            // was filled above.
            List<string> lista = propertyNames;
            return lista;
        }
    }
}
