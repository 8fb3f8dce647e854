/*
 * Supplies, through an override on the partial class xyP, a fixed list of human-readable setting
 * names written with spaces, such as "Auth Scheme" or "SSL Mode". The names include ones that
 * mention AWS, Azure, OAuth, SSO, SSH and SSL, and ones for how JSON data is flattened, scanned
 * and typed. The code only names these settings and neither reads nor checks any values for them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Data.Common;
using System.Data.CData.JSON;

namespace djo250e{
internal sealed partial class xyP : xyx{
/// <summary>
/// Builds a new list on every call, so a caller can add, remove or reorder entries without changing
/// what the next call returns. The 110 entries are string literals added in a fixed order with no
/// exact duplicates, and their casing and spacing are part of each name.
/// </summary>
public override List<String> lIo(){
List<String> names = new List<String>();
// Similar names such as "Access Key", "AWS Access Key" and "Azure Access Key" are separate
// entries, so a lookup must match the whole string.
names.Add("Access Key");
names.Add("Api Key");
names.Add("Auth Key");
names.Add("Auth Scheme");
names.Add("Auth Token");
names.Add("AWS Access Key");
names.Add("AWS Certificate");
names.Add("AWS Certificate Password");
names.Add("AWS Certificate Type");
names.Add("AWS External Id");
names.Add("AWS Principal ARN");
names.Add("AWS Private Key");
names.Add("AWS Private Key Password");
names.Add("AWS Private Key Type");
names.Add("AWS Profile ARN");
names.Add("AWS Region");
names.Add("AWS Role ARN");
names.Add("AWS Secret Key");
names.Add("AWS Session Duration");
names.Add("AWS Session Token");
names.Add("AWS Trust Anchor ARN");
names.Add("AWS Web Identity Token");
names.Add("Azure Access Key");
names.Add("Azure Environment");
names.Add("Azure Shared Access Signature");
names.Add("Azure Storage Account");
names.Add("Azure Tenant");
names.Add("Backwards Compatibility Mode");
names.Add("Browsable Schemas");
names.Add("Charset");
names.Add("Connection Type");
names.Add("Culture");
names.Add("Custom Headers");
names.Add("Custom URL Params");
names.Add("Data Model");
names.Add("Escape XPath Characters");
names.Add("Exclude Files");
names.Add("Exclude Storage Classes");
names.Add("Flatten Arrays");
names.Add("Flatten Objects");
names.Add("Flatten Row Limit");
names.Add("Folder Id");
names.Add("Impersonate User Mode");
names.Add("Include Dropbox Team Resources");
names.Add("Include Files");
names.Add("Include Items From All Drives");
names.Add("Initiate OAuth");
names.Add("JSON Format");
names.Add("JSON Path");
names.Add("Keycloak Realm URL");
names.Add("Max Rows");
names.Add("Metadata Discovery URI");
names.Add("MFA Serial Number");
names.Add("MFA Token");
names.Add("OAuth Access Token URL");
names.Add("OAuth Authorization URL");
names.Add("OAuth Client Id");
names.Add("OAuth Client Secret");
names.Add("OAuth JWT Audience");
names.Add("OAuth JWT Cert");
names.Add("OAuth JWT Cert Password");
names.Add("OAuth JWT Cert Subject");
names.Add("OAuth JWT Cert Type");
names.Add("OAuth JWT Public Key Id");
names.Add("OAuth JWT Subject");
names.Add("OAuth JWT Subject Type");
names.Add("OAuth JWT Validity Time");
names.Add("OAuth Password Grant Mode");
names.Add("Oracle Namespace");
names.Add("Pagesize");
names.Add("Password");
names.Add("Path Separator");
names.Add("Pseudo Columns");
names.Add("Qualify Columns");
names.Add("Region");
names.Add("Row Scan Depth");
names.Add("Scope");
names.Add("Secret Key");
names.Add("Server Side Encryption");
names.Add("Share Point Edition");
names.Add("Simple Upload Limit");
names.Add("Sort JSON Objects");
names.Add("SSE Context");
names.Add("SSE Enable S3 Bucket Keys");
names.Add("SSE Key");
names.Add("SSH Auth Mode");
names.Add("SSH Client Cert");
names.Add("SSH Client Cert Password");
names.Add("SSH Client Cert Subject");
names.Add("SSH Client Cert Type");
names.Add("SSH Password");
names.Add("SSH User");
names.Add("SSL Mode");
names.Add("SSL Server Cert");
names.Add("SSO Exchange URL");
names.Add("SSO Login URL");
names.Add("SSO Properties");
names.Add("Storage Base URL");
names.Add("Subject Id");
names.Add("Subject Type");
names.Add("Temporary Token Duration");
names.Add("Throws Key Not Found");
names.Add("Timeout");
names.Add("Type Detection Scheme");
names.Add("URI");
names.Add("URI Separator");
names.Add("Use Lake Formation");
names.Add("User");
names.Add("Use Virtual Hosting");
// Entries appear in the list in the order of these Add calls, and a new name only appears if it is
// added before the return below.
names.Add("Verbosity");
// result refers to the same list object as names rather than a copy, so the caller receives the
// list that was just filled.
List<String> result = names;
return result;
}   
}
}
