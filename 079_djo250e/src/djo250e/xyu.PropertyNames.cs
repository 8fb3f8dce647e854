/*
 * Produces a fixed list of 146 human-readable property names for xyu, overriding a member
 * inherited from xyx. Each name is a space-separated, title-cased string. The single method builds
 * the list from scratch with one Add per name and returns it, so no state is kept between calls
 * and no call order is required. The names cover credentials and authentication for several
 * schemes, proxy and firewall routing, encryption options, and settings that shape how JSON and
 * tabular data are read.
 */
using System;
using System.Collections.Generic;

namespace djo250e {
    internal sealed partial class xyu : xyx {
        /// <summary>
        /// Each call returns a new List, so a caller may add, remove or reorder entries without
        /// changing what the next call sees; the list always holds 146 entries, none null or empty.
        /// </summary>
        public override List<string> lIo() {
            // Capacity is left at the default, so the list reallocates a few times while the 146
            // names are appended; the contents come out the same either way.
            var properties = new List<string>();
            // Entries are appended in the order written, which is the order callers read them
            // back; index 0 is "Access Key" and index 145 is "Views".
            properties.Add("Access Key");
            properties.Add("Api Key");
            properties.Add("Auth Key");
            properties.Add("Auth Scheme");
            properties.Add("Auth Token");
            // Provider-prefixed names are separate entries from their unprefixed counterparts, so
            // "AWS Access Key" and "Access Key" both appear, as do "AWS Region" and "Region".
            properties.Add("AWS Access Key");
            properties.Add("AWS Certificate");
            properties.Add("AWS Certificate Password");
            properties.Add("AWS Certificate Type");
            properties.Add("AWS Credentials File");
            properties.Add("AWS Credentials File Profile");
            properties.Add("AWS External Id");
            properties.Add("AWS Principal ARN");
            properties.Add("AWS Private Key");
            properties.Add("AWS Private Key Password");
            properties.Add("AWS Private Key Type");
            properties.Add("AWS Profile ARN");
            properties.Add("AWS Region");
            properties.Add("AWS Role ARN");
            properties.Add("AWS Secret Key");
            properties.Add("AWS Session Duration");
            properties.Add("AWS Session Token");
            properties.Add("AWS Trust Anchor ARN");
            properties.Add("AWS Web Identity Token");
            properties.Add("Azure Access Key");
            properties.Add("Azure Environment");
            properties.Add("Azure Shared Access Signature");
            properties.Add("Azure Storage Account");
            properties.Add("Azure Tenant");
            properties.Add("Backwards Compatibility Mode");
            properties.Add("Browsable Schemas");
            properties.Add("Charset");
            properties.Add("Connection Type");
            properties.Add("Culture");
            properties.Add("Custom Headers");
            properties.Add("Custom URL Params");
            properties.Add("Data Model");
            properties.Add("Escape XPath Characters");
            properties.Add("Exclude Files");
            properties.Add("Exclude Storage Classes");
            properties.Add("Firewall Password");
            properties.Add("Firewall Port");
            properties.Add("Firewall Server");
            properties.Add("Firewall Type");
            properties.Add("Firewall User");
            properties.Add("Flatten Arrays");
            properties.Add("Flatten Objects");
            properties.Add("Flatten Row Limit");
            properties.Add("Folder Id");
            properties.Add("Generate Schema Files");
            properties.Add("Impersonate User Mode");
            properties.Add("Include Dropbox Team Resources");
            properties.Add("Include Files");
            properties.Add("Include Items From All Drives");
            properties.Add("JSON Format");
            properties.Add("JSON Path");
            // The Kerberos settings run as one contiguous block of eight entries, from "Kerberos
            // KDC" to "Kerberos User".
            properties.Add("Kerberos KDC");
            properties.Add("Kerberos Keytab File");
            properties.Add("Kerberos Realm");
            properties.Add("Kerberos Service KDC");
            properties.Add("Kerberos Service Realm");
            properties.Add("Kerberos SPN");
            properties.Add("Kerberos Ticket Cache");
            properties.Add("Kerberos User");
            properties.Add("Keycloak Realm URL");
            properties.Add("Location");
            properties.Add("Log Modules");
            properties.Add("Max Rows");
            properties.Add("Metadata Discovery URI");
            properties.Add("MFA Serial Number");
            properties.Add("MFA Token");
            // The OAuth entries form the largest contiguous block, nineteen names from "OAuth
            // Access Token URL" through "OAuth Version".
            properties.Add("OAuth Access Token URL");
            properties.Add("OAuth Authorization URL");
            properties.Add("OAuth Client Id");
            properties.Add("OAuth Client Secret");
            properties.Add("OAuth Include Callback URL");
            properties.Add("OAuth JWT Audience");
            properties.Add("OAuth JWT Cert");
            properties.Add("OAuth JWT Cert Password");
            properties.Add("OAuth JWT Cert Subject");
            properties.Add("OAuth JWT Cert Type");
            properties.Add("OAuth JWT Public Key Id");
            properties.Add("OAuth JWT Subject");
            properties.Add("OAuth JWT Subject Type");
            properties.Add("OAuth JWT Validity Time");
            properties.Add("OAuth Params");
            properties.Add("OAuth Password Grant Mode");
            properties.Add("OAuth Refresh Token URL");
            properties.Add("OAuth Request Token URL");
            properties.Add("OAuth Version");
            properties.Add("Oracle Namespace");
            properties.Add("Other");
            properties.Add("Pagesize");
            properties.Add("Password");
            properties.Add("Path Separator");
            // The eight proxy names sit together here, while the firewall names appear earlier
            // under their own prefix, so the two routing groups are not adjacent.
            properties.Add("Proxy Auth Scheme");
            properties.Add("Proxy Auto Detect");
            properties.Add("Proxy Exceptions");
            properties.Add("Proxy Password");
            properties.Add("Proxy Port");
            properties.Add("Proxy Server");
            properties.Add("Proxy SSL Type");
            properties.Add("Proxy User");
            properties.Add("Pseudo Columns");
            properties.Add("Qualify Columns");
            properties.Add("Region");
            properties.Add("Row Scan Depth");
            properties.Add("Scope");
            properties.Add("Secret Key");
            properties.Add("Server Side Encryption");
            properties.Add("Share Point Edition");
            properties.Add("Simple Upload Limit");
            properties.Add("Sort JSON Objects");
            properties.Add("SSE Context");
            properties.Add("SSE Enable S3 Bucket Keys");
            properties.Add("SSE Key");
            // The SSH and SSL client-certificate entries use the same four suffixes, Cert, Cert
            // Password, Cert Subject and Cert Type, which the "OAuth JWT Cert" entries also
            // follow.
            properties.Add("SSH Auth Mode");
            properties.Add("SSH Client Cert");
            properties.Add("SSH Client Cert Password");
            properties.Add("SSH Client Cert Subject");
            properties.Add("SSH Client Cert Type");
            properties.Add("SSH Password");
            properties.Add("SSH User");
            properties.Add("SSL Client Cert");
            properties.Add("SSL Client Cert Password");
            properties.Add("SSL Client Cert Subject");
            properties.Add("SSL Client Cert Type");
            properties.Add("SSL Mode");
            properties.Add("SSL Server Cert");
            properties.Add("SSO Exchange URL");
            properties.Add("SSO Login URL");
            properties.Add("SSO Properties");
            properties.Add("Storage Base URL");
            properties.Add("Subject Id");
            properties.Add("Subject Type");
            properties.Add("Tables");
            properties.Add("Temporary Token Duration");
            properties.Add("Timeout");
            properties.Add("Type Detection Scheme");
            properties.Add("URI");
            properties.Add("URI Separator");
            // The names are not in strict ordinal order: "Use Lake Formation" precedes "User", and
            // "Use Virtual Hosting" follows "User Defined Views", so code that needs sorted names,
            // such as a binary search, must sort a copy first.
            properties.Add("Use Lake Formation");
            properties.Add("User");
            properties.Add("User Defined Views");
            properties.Add("Use Virtual Hosting");
            properties.Add("Views");
            // The caller receives the list itself rather than a read-only wrapper, which is why
            // building a fresh list on every call matters.
            return properties;
        }
    }
}
