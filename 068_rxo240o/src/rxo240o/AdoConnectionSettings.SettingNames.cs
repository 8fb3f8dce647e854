using System;
using System.Collections.Generic;

using rxo240o;

namespace rxo240o {
  /// <summary>
  /// Sealed override of the ConnectionSettings key list that supplies the spreadsheet provider's full set of
  /// connection setting names, so callers can recognize provider-specific options.
  /// </summary>
  internal sealed partial class AdoConnectionSettings : ConnectionSettings {
    /// <summary>
    /// The keys that the user application can pass to set provider specific properties.
    /// </summary>
    public override List<string> GetSettingNames() {
      // A new list is built on every call, so a caller that adds or removes entries changes only
      // its own copy and never affects later calls.
      List<string> keys = new List<string>();

      // Each name is stored exactly as users write it, with spaces and mixed case. Renaming or
      // removing one changes which option name is listed, so existing connection strings that use
      // the old name may stop being recognized.
      keys.Add("Access Key");
      keys.Add("Aggregate Files");
      keys.Add("Allow Formula");
      keys.Add("Auth Key");
      keys.Add("Auth Scheme");
      keys.Add("Auth Token");
      keys.Add("Auto Cache");
      // The AWS, Azure, Kerberos, OAuth, SSH, SSL and proxy names form families with a shared
      // prefix. Adding a member of a family keeps it next to its siblings under this ordering.
      keys.Add("AWS Access Key");
      keys.Add("AWS External Id");
      keys.Add("AWS Principal ARN");
      keys.Add("AWS Region");
      keys.Add("AWS Role ARN");
      keys.Add("AWS Secret Key");
      keys.Add("AWS Session Token");
      keys.Add("AWS Web Identity Token");
      keys.Add("Azure Access Key");
      keys.Add("Azure Environment");
      keys.Add("Azure Shared Access Signature");
      keys.Add("Azure Storage Account");
      keys.Add("Azure Tenant");
      keys.Add("Batch Size");
      keys.Add("Browsable Schemas");
      keys.Add("Buffer Changes");
      keys.Add("Cache Connection");
      keys.Add("Cache Location");
      keys.Add("Cache Metadata");
      keys.Add("Cache Provider");
      keys.Add("Cache Tolerance");
      keys.Add("Callback URL");
      keys.Add("Charset");
      keys.Add("Client Culture");
      keys.Add("Connection Life Time");
      keys.Add("Connection Type");
      keys.Add("Credentials Location");
      keys.Add("Culture");
      keys.Add("Custom Headers");
      keys.Add("Custom Url Params");
      keys.Add("Define Tables");
      keys.Add("Directory Retrieval Depth");
      keys.Add("Empty Value Mode");
      keys.Add("Enable Ole Db Compatibility");
      keys.Add("Excel File");
      keys.Add("Firewall Password");
      keys.Add("Firewall Port");
      keys.Add("Firewall Server");
      keys.Add("Firewall Type");
      keys.Add("Firewall User");
      keys.Add("Folder Id");
      keys.Add("Generate Schema Files");
      keys.Add("Has Cross Sheet References");
      keys.Add("Header");
      keys.Add("Ignore Calc Error");
      keys.Add("Include Custom Names");
      keys.Add("Include Dropbox Team Resources");
      keys.Add("Include Items From All Drives");
      keys.Add("Include Subdirectories");
      keys.Add("Initiate OAuth");
      keys.Add("Kerberos KDC");
      keys.Add("Kerberos Keytab File");
      keys.Add("Kerberos Realm");
      keys.Add("Kerberos Service KDC");
      keys.Add("Kerberos Service Realm");
      keys.Add("Kerberos SPN");
      keys.Add("Kerberos Ticket Cache");
      keys.Add("Kerberos User");
      keys.Add("Location");
      keys.Add("Logfile");
      keys.Add("Log Modules");
      keys.Add("Max Log File Count");
      keys.Add("Max Log File Size");
      keys.Add("Max Rows");
      keys.Add("Metadata Discovery URI");
      keys.Add("MFA Serial Number");
      keys.Add("MFA Token");
      keys.Add("Null Value Mode");
      keys.Add("Null Values");
      keys.Add("OAuth Access Token");
      keys.Add("OAuth Access Token Secret");
      keys.Add("OAuth Access Token URL");
      keys.Add("OAuth Authorization URL");
      keys.Add("OAuth Client Id");
      keys.Add("OAuth Client Secret");
      keys.Add("OAuth Expires In");
      keys.Add("OAuth Grant Type");
      keys.Add("OAuth Include Callback URL");
      keys.Add("OAuth JWT Cert");
      keys.Add("OAuth JWT Cert Password");
      keys.Add("OAuth JWT Cert Subject");
      keys.Add("OAuth JWT Cert Type");
      keys.Add("OAuth JWT Issuer");
      keys.Add("OAuth JWT Subject");
      keys.Add("OAuth Params");
      keys.Add("OAuth Password Grant Mode");
      keys.Add("OAuth Refresh Token");
      keys.Add("OAuth Refresh Token URL");
      keys.Add("OAuth Request Token URL");
      keys.Add("OAuth Settings Location");
      keys.Add("OAuth Token Timestamp");
      keys.Add("OAuth Verifier");
      keys.Add("OAuth Version");
      keys.Add("Offline");
      keys.Add("Oracle Namespace");
      keys.Add("Orientation");
      keys.Add("Other");
      keys.Add("Password");
      keys.Add("Path Separator");
      keys.Add("Pool Idle Timeout");
      keys.Add("Pool Max Size");
      keys.Add("Pool Min Size");
      keys.Add("Pool Wait Time");
      keys.Add("Project Id");
      keys.Add("Proxy Auth Scheme");
      keys.Add("Proxy Auto Detect");
      keys.Add("Proxy Exceptions");
      keys.Add("Proxy Password");
      keys.Add("Proxy Port");
      keys.Add("Proxy Server");
      keys.Add("Proxy SSL Type");
      keys.Add("Proxy User");
      keys.Add("Pseudo Columns");
      keys.Add("Readonly");
      keys.Add("Recalculate");
      keys.Add("Region");
      keys.Add("Row Scan Depth");
      keys.Add("RTK");
      keys.Add("Scope");
      keys.Add("Secret Key");
      keys.Add("Share Point Edition");
      keys.Add("Show Empty Rows");
      keys.Add("Skip Top");
      keys.Add("SSH Auth Mode");
      keys.Add("SSH Client Cert");
      keys.Add("SSH Client Cert Password");
      keys.Add("SSH Client Cert Subject");
      keys.Add("SSH Client Cert Type");
      keys.Add("SSH Password");
      keys.Add("SSH User");
      keys.Add("SSL Client Cert");
      keys.Add("SSL Client Cert Password");
      keys.Add("SSL Client Cert Subject");
      keys.Add("SSL Client Cert Type");
      keys.Add("SSL Mode");
      keys.Add("SSL Server Cert");
      keys.Add("SSO Exchange Url");
      keys.Add("SSO Login URL");
      keys.Add("SSO Properties");
      keys.Add("Storage Base URL");
      keys.Add("String Decode");
      keys.Add("Tables");
      keys.Add("Temporary Token Duration");
      keys.Add("Timeout");
      keys.Add("Type Detection Scheme");
      keys.Add("URI");
      keys.Add("Use Connection Pooling");
      keys.Add("Use Fast Insert");
      keys.Add("Use Lake Formation");
      keys.Add("User");
      keys.Add("User Defined Views");
      keys.Add("Use Virtual Hosting");
      keys.Add("Verbosity");
      keys.Add("Views");

      // The list is never empty and holds only the literals above. It is not filtered by
      // connection type, so a caller gets every key whether or not it applies to the chosen
      // storage location.
      return keys;
    }
    
  }
}
