/*
 * Supplies xyw's override of lIo, which builds and returns a fixed list of 176 readable names with
 * spaces between words, such as "AWS Access Key" or "Proxy Server". Nothing is read from instance
 * state or parameters, so every call yields the same contents in the same order. The order is
 * alphabetical once spaces and letter case are ignored, and a new name placed by that same rule
 * keeps the list ordered.
 */
using System;
using System.Collections.Generic;

namespace djo250e {
  internal sealed partial class xyw : xyx {
    /// <summary>
    /// A new list is created on each call, so a caller that adds, removes or sorts entries changes
    /// only its own copy, and later calls still get the full sequence.
    /// </summary>
    public override List<string> lIo() {
      // Default capacity is used and the list grows as the Add calls run, so no size has to be
      // kept in step when names are added or removed.
      List<string> ret = new List<string>();
      // Names are stored exactly as written, including case and inner spaces. Nothing here trims,
      // normalises or filters duplicates, though every entry shown is distinct.
      ret.Add("Access Key");
      ret.Add("Api Key");
      ret.Add("Auth Key");
      ret.Add("Auth Scheme");
      ret.Add("Auth Token");
      ret.Add("Auto Cache");
      // Upper-case prefixes sort as if they were lower case. "AWS Access Key" follows "Auto Cache"
      // because, with spaces dropped, "autocache" and "awsaccesskey" first differ at 'u' versus
      // 'w'.
      ret.Add("AWS Access Key");
      ret.Add("AWS Certificate");
      ret.Add("AWS Certificate Password");
      ret.Add("AWS Certificate Type");
      ret.Add("AWS Credentials File");
      ret.Add("AWS Credentials File Profile");
      ret.Add("AWS External Id");
      ret.Add("AWS Principal ARN");
      ret.Add("AWS Private Key");
      ret.Add("AWS Private Key Password");
      ret.Add("AWS Private Key Type");
      ret.Add("AWS Profile ARN");
      ret.Add("AWS Region");
      ret.Add("AWS Role ARN");
      ret.Add("AWS Secret Key");
      ret.Add("AWS Session Duration");
      ret.Add("AWS Session Token");
      ret.Add("AWS Trust Anchor ARN");
      ret.Add("AWS Web Identity Token");
      ret.Add("Azure Access Key");
      ret.Add("Azure Environment");
      ret.Add("Azure Shared Access Signature");
      ret.Add("Azure Storage Account");
      ret.Add("Azure Tenant");
      ret.Add("Backwards Compatibility Mode");
      ret.Add("Batch Size");
      ret.Add("Browsable Schemas");
      ret.Add("Cache Connection");
      ret.Add("Cache Location");
      ret.Add("Cache Metadata");
      ret.Add("Cache Provider");
      ret.Add("Cache Tolerance");
      ret.Add("Callback URL");
      ret.Add("Charset");
      ret.Add("Connection Life Time");
      ret.Add("Connection Type");
      ret.Add("Credentials Location");
      ret.Add("Culture");
      ret.Add("Custom Headers");
      ret.Add("Custom URL Params");
      ret.Add("Data Model");
      ret.Add("Escape XPath Characters");
      ret.Add("Exclude Files");
      ret.Add("Exclude Storage Classes");
      ret.Add("Firewall Password");
      ret.Add("Firewall Port");
      ret.Add("Firewall Server");
      ret.Add("Firewall Type");
      ret.Add("Firewall User");
      ret.Add("Flatten Arrays");
      ret.Add("Flatten Objects");
      ret.Add("Flatten Row Limit");
      ret.Add("Folder Id");
      ret.Add("Generate Schema Files");
      ret.Add("Impersonate User Mode");
      ret.Add("Include Dropbox Team Resources");
      ret.Add("Include Files");
      ret.Add("Include Items From All Drives");
      // This is a worked example of the space-insensitive order. "Include Items From All Drives"
      // precedes "Initiate OAuth" because "includeitems..." and "initiateoauth" differ at the
      // third letter, and 'c' comes before 'i'.
      ret.Add("Initiate OAuth");
      ret.Add("JSON Format");
      ret.Add("JSON Path");
      ret.Add("Kerberos KDC");
      ret.Add("Kerberos Keytab File");
      ret.Add("Kerberos Realm");
      ret.Add("Kerberos Service KDC");
      ret.Add("Kerberos Service Realm");
      ret.Add("Kerberos SPN");
      ret.Add("Kerberos Ticket Cache");
      ret.Add("Kerberos User");
      ret.Add("Keycloak Realm URL");
      ret.Add("Location");
      ret.Add("Logfile");
      ret.Add("Log Modules");
      ret.Add("Max Log File Count");
      ret.Add("Max Log File Size");
      ret.Add("Max Rows");
      ret.Add("Metadata Discovery URI");
      ret.Add("MFA Serial Number");
      ret.Add("MFA Token");
      // The OAuth group runs from here to "OAuth Version". Within it, "OAuth Access Token Secret"
      // precedes "OAuth Access Token URL" because 's' sorts before 'u' once the shared
      // "accesstoken" prefix is passed.
      ret.Add("OAuth Access Token");
      ret.Add("OAuth Access Token Secret");
      ret.Add("OAuth Access Token URL");
      ret.Add("OAuth Authorization URL");
      ret.Add("OAuth Client Id");
      ret.Add("OAuth Client Secret");
      ret.Add("OAuth Expires In");
      ret.Add("OAuth Include Callback URL");
      ret.Add("OAuth JWT Audience");
      ret.Add("OAuth JWT Cert");
      ret.Add("OAuth JWT Cert Password");
      ret.Add("OAuth JWT Cert Subject");
      ret.Add("OAuth JWT Cert Type");
      ret.Add("OAuth JWT Public Key Id");
      ret.Add("OAuth JWT Subject");
      ret.Add("OAuth JWT Subject Type");
      ret.Add("OAuth JWT Validity Time");
      ret.Add("OAuth Params");
      ret.Add("OAuth Password Grant Mode");
      ret.Add("OAuth Refresh Token");
      ret.Add("OAuth Refresh Token URL");
      ret.Add("OAuth Request Token URL");
      ret.Add("OAuth Settings Location");
      ret.Add("OAuth Token Timestamp");
      ret.Add("OAuth Verifier");
      ret.Add("OAuth Version");
      ret.Add("Offline");
      ret.Add("Oracle Namespace");
      ret.Add("Other");
      // "Pagesize" is written as one word. It precedes "Password" because the two first differ at
      // the third letter, where 'g' comes before 's'.
      ret.Add("Pagesize");
      ret.Add("Password");
      ret.Add("Path Separator");
      ret.Add("Pool Idle Timeout");
      ret.Add("Pool Max Size");
      ret.Add("Pool Min Size");
      ret.Add("Pool Wait Time");
      ret.Add("Proxy Auth Scheme");
      ret.Add("Proxy Auto Detect");
      ret.Add("Proxy Exceptions");
      ret.Add("Proxy Password");
      ret.Add("Proxy Port");
      ret.Add("Proxy Server");
      ret.Add("Proxy SSL Type");
      ret.Add("Proxy User");
      ret.Add("Pseudo Columns");
      ret.Add("Qualify Columns");
      ret.Add("Readonly");
      ret.Add("Region");
      ret.Add("Row Scan Depth");
      ret.Add("RTK");
      ret.Add("Scope");
      ret.Add("Secret Key");
      ret.Add("Server Side Encryption");
      ret.Add("Share Point Edition");
      ret.Add("Simple Upload Limit");
      ret.Add("Sort JSON Objects");
      ret.Add("SSE Context");
      ret.Add("SSE Enable S3 Bucket Keys");
      ret.Add("SSE Key");
      ret.Add("SSH Auth Mode");
      ret.Add("SSH Client Cert");
      ret.Add("SSH Client Cert Password");
      ret.Add("SSH Client Cert Subject");
      ret.Add("SSH Client Cert Type");
      ret.Add("SSH Password");
      ret.Add("SSH User");
      ret.Add("SSL Client Cert");
      ret.Add("SSL Client Cert Password");
      ret.Add("SSL Client Cert Subject");
      ret.Add("SSL Client Cert Type");
      ret.Add("SSL Mode");
      ret.Add("SSL Server Cert");
      ret.Add("SSO Exchange URL");
      ret.Add("SSO Login URL");
      ret.Add("SSO Properties");
      ret.Add("Storage Base URL");
      ret.Add("Subject Id");
      ret.Add("Subject Type");
      ret.Add("Tables");
      ret.Add("Temporary Token Duration");
      ret.Add("Timeout");
      ret.Add("Type Detection Scheme");
      ret.Add("URI");
      ret.Add("URI Separator");
      ret.Add("Use Connection Pooling");
      ret.Add("Use Lake Formation");
      // Dropping spaces decides this position. "User" follows "Use Lake Formation" ('l' before
      // 'r') and comes before "Use Virtual Hosting", because "user" meets "usevirtual" at 'r'
      // versus 'v'.
      ret.Add("User");
      ret.Add("User Defined Views");
      ret.Add("Use Virtual Hosting");
      ret.Add("Verbosity");
      ret.Add("Views");
      // The caller receives the populated list directly. As built here it is never null and never
      // empty.
      return ret;
    }
  }
}
