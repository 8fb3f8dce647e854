/*
 * Stores a fixed set of 25 connection settings in the class's fields and lets callers reset, read,
 * write, list and validate them by name. Every name test goes through nameComparer, and the
 * methods accept different spellings: ResetProperty and GetPropertyNames use spaced display names,
 * IsKnownProperty and GetCanonicalName accept both spaced and spaceless forms, and TryGetProperty
 * and TrySetProperty test against lowercase spaceless keys. GetCanonicalName turns either accepted
 * spelling into the display name that ResetProperty matches. FillMissingDefaults copies the
 * current field values into a UserInputCollection for any keyword it lacks. Default values are
 * written in two places, ResetDefaults and ResetProperty, so the two must change together.
 */
using System;
using System.Collections.Generic;

namespace App.Data
{

	/// <summary>
	/// Each override walks the same 25 settings in the same order, and all name matching is left to
	/// nameComparer; this class supplies only the strings to compare against.
	/// </summary>
	internal sealed class ConnectionProperties : PlatformPropertyManager
	{

		/// <summary>
		/// Assigns every one of the 25 fields, using the same values that ResetProperty assigns one
		/// name at a time; changing a default here without changing it there makes a full reset and
		/// a single reset disagree.
		/// </summary>
		public override void ResetDefaults()
		{
			// Settings with a fixed set of choices, such as this one, getColumnsMetadata and
			// showDescriptions, are held as plain strings, so nothing here checks that a value is
			// one of the choices.
			authScheme = "Auto";
			this.browsableSchemas = "";
			// Held as the string "FALSE", not as a bool like enforceColumnValues, so
			// FillMissingDefaults writes it in capitals while the bool fields come out as "False"
			// or "True".
			this.displayValue = "FALSE";
			// The default holds a {0} composite-format placeholder; this class only stores and
			// returns the text and never formats it.
			displayValueColumnName = "{0}_display_value";
			enforceColumnValues = false;
			excludeReferenceLink = false;
			getColumnsMetadata = "OnUse";
			includeDatabaseViews = false;
			// The only bool setting whose default is true; the other four bool fields start as
			// false.
			includeSystemTables = true;
			// Negative default; TrySetProperty later accepts any Int32 here with no range check,
			// so this value can be restored only by ResetDefaults or ResetProperty.
			maxRows = -1;
			// Credential and endpoint strings start empty rather than null, so FillMissingDefaults
			// can call ToString on them right after a reset.
			oauthClientId = "";
			oauthClientSecret = "";
			oauthGrantType = "CODE";
			// pagesize and timeout are the int settings besides maxRows; TrySetProperty converts
			// them with Convert.ToInt32.
			pagesize = 5000;
			password = "";
			pseudoColumns = "";
			showDescriptions = "NONE";
			sslServerCert = "";
			this.ssoLoginUrl = "";
			this.ssoProperties = "";
			timeout = 60;
			this.url = "";
			useDisplayTableNames = false;
			this.user = "";
			// Verbosity is a string even though its default looks numeric, so setting it to the
			// int 3 stores the text "3".
			this.verbosity = "1";
		}

		/// <summary>
		/// Matches only the spaced display names that GetPropertyNames lists and GetCanonicalName
		/// returns; for example GetCanonicalName("MaxRows") gives "Max Rows", and
		/// ResetProperty("Max Rows") then sets maxRows to -1 and returns true. A spaceless name
		/// such as "MaxRows" matches here only if nameComparer treats the two spellings as equal.
		/// </summary>
		public override bool ResetProperty(string name)
		{
			// The chain is tested from top to bottom and the first match returns, so each name
			// touches at most one field.
			if ((0) == (nameComparer.Compare(name, "Auth Scheme")))
			{
				authScheme = "Auto";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Browsable Schemas")))
			{
				this.browsableSchemas = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Display Value")))
			{
				this.displayValue = "FALSE";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Display Value Column Name")))
			{
				displayValueColumnName = "{0}_display_value";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Enforce Column Values")))
			{
				enforceColumnValues = false;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Exclude Reference Link")))
			{
				excludeReferenceLink = false;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Get Columns Metadata")))
			{
				getColumnsMetadata = "OnUse";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Include Database Views")))
			{
				includeDatabaseViews = false;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Include System Tables")))
			{
				// Unlike the other bool settings, this one resets to true.
				includeSystemTables = true;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Max Rows")))
			{
				maxRows = -1;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "OAuth Client Id")))
			{
				oauthClientId = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "OAuth Client Secret")))
			{
				oauthClientSecret = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "OAuth Grant Type")))
			{
				oauthGrantType = "CODE";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Pagesize")))
			{
				// Keeps the same 5000 as ResetDefaults; the int defaults here and there must stay
				// equal.
				pagesize = 5000;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Password")))
			{
				password = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Pseudo Columns")))
			{
				pseudoColumns = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Show Descriptions")))
			{
				showDescriptions = "NONE";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "SSL Server Cert")))
			{
				sslServerCert = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "SSO Login URL")))
			{
				this.ssoLoginUrl = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "SSO Properties")))
			{
				this.ssoProperties = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Timeout")))
			{
				timeout = 60;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "URL")))
			{
				this.url = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Use Display Table Names")))
			{
				useDisplayTableNames = false;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "User")))
			{
				this.user = "";
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Verbosity")))
			{
				this.verbosity = "1";
				return true;
			}
			else
			{
				// An unknown name leaves every field as it was and only reports false.
				return false;
			}
		}

		/// <summary>
		/// Builds the list of all 25 display names, in the same order as the chains in the other
		/// methods.
		/// </summary>
		public override System.Collections.Generic.List<string> GetPropertyNames()
		{
			// A new list is built on every call, so a caller can add to or remove from it without
			// affecting later calls or the settings themselves.
			var t = new System.Collections.Generic.List<string>();
			t.Add("Auth Scheme");
			t.Add("Browsable Schemas");
			t.Add("Display Value");
			t.Add("Display Value Column Name");
			t.Add("Enforce Column Values");
			t.Add("Exclude Reference Link");
			t.Add("Get Columns Metadata");
			t.Add("Include Database Views");
			t.Add("Include System Tables");
			t.Add("Max Rows");
			t.Add("OAuth Client Id");
			t.Add("OAuth Client Secret");
			t.Add("OAuth Grant Type");
			t.Add("Pagesize");
			t.Add("Password");
			t.Add("Pseudo Columns");
			t.Add("Show Descriptions");
			t.Add("SSL Server Cert");
			t.Add("SSO Login URL");
			t.Add("SSO Properties");
			t.Add("Timeout");
			t.Add("URL");
			t.Add("Use Display Table Names");
			t.Add("User");
			t.Add("Verbosity");
			// Every name returned here is accepted by ResetProperty, IsKnownProperty and
			// GetCanonicalName.
			return t;
		}

		/// <summary>
		/// Each setting is tested under two spellings, the spaceless keyword and the spaced display
		/// name, so both "OAuthClientId" and "OAuth Client Id" return true.
		/// </summary>
		public override bool IsKnownProperty(string name)
		{
			if ((0) == (nameComparer.Compare(name, "AuthScheme")) || (0) == (nameComparer.Compare(name, "Auth Scheme")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "BrowsableSchemas")) || (0) == (nameComparer.Compare(name, "Browsable Schemas")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "DisplayValue")) || (0) == (nameComparer.Compare(name, "Display Value")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "DisplayValueColumnName")) || (0) == (nameComparer.Compare(name, "Display Value Column Name")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "EnforceColumnValues")) || (0) == (nameComparer.Compare(name, "Enforce Column Values")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "ExcludeReferenceLink")) || (0) == (nameComparer.Compare(name, "Exclude Reference Link")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "GetColumnsMetadata")) || (0) == (nameComparer.Compare(name, "Get Columns Metadata")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "IncludeDatabaseViews")) || (0) == (nameComparer.Compare(name, "Include Database Views")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "IncludeSystemTables")) || (0) == (nameComparer.Compare(name, "Include System Tables")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "MaxRows")) || (0) == (nameComparer.Compare(name, "Max Rows")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "OAuthClientId")) || (0) == (nameComparer.Compare(name, "OAuth Client Id")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "OAuthClientSecret")) || (0) == (nameComparer.Compare(name, "OAuth Client Secret")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "OAuthGrantType")) || (0) == (nameComparer.Compare(name, "OAuth Grant Type")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Pagesize")) || (0) == (nameComparer.Compare(name, "Pagesize")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Password")) || (0) == (nameComparer.Compare(name, "Password")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "PseudoColumns")) || (0) == (nameComparer.Compare(name, "Pseudo Columns")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "ShowDescriptions")) || (0) == (nameComparer.Compare(name, "Show Descriptions")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "SSLServerCert")) || (0) == (nameComparer.Compare(name, "SSL Server Cert")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "SSOLoginURL")) || (0) == (nameComparer.Compare(name, "SSO Login URL")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "SSOProperties")) || (0) == (nameComparer.Compare(name, "SSO Properties")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Timeout")) || (0) == (nameComparer.Compare(name, "Timeout")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "URL")) || (0) == (nameComparer.Compare(name, "URL")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "UseDisplayTableNames")) || (0) == (nameComparer.Compare(name, "Use Display Table Names")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "User")) || (0) == (nameComparer.Compare(name, "User")))
			{
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "Verbosity")) || (0) == (nameComparer.Compare(name, "Verbosity")))
			{
				return true;
			}
			else
			{
				// Names outside the 25 settings, including the empty string, reach this branch
				// unless nameComparer equates them with a listed spelling.
				return false;
			}
		}

		/// <summary>
		/// Looks up a setting by its lowercase spaceless key, such as "maxrows", not by the spaced
		/// display name, and hands back the field as an object, so bool and int fields arrive
		/// boxed.
		/// </summary>
		public override bool TryGetProperty(string name, out object value)
		{
			// The out value is cleared before any test, so a caller that ignores the false result
			// sees null rather than a leftover value.
			value = null;
			if ((0) == (nameComparer.Compare(name, "authscheme")))
			{
				value = authScheme;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "browsableschemas")))
			{
				value = this.browsableSchemas;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "displayvalue")))
			{
				value = this.displayValue;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "displayvaluecolumnname")))
			{
				value = displayValueColumnName;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "enforcecolumnvalues")))
			{
				value = enforceColumnValues;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "excludereferencelink")))
			{
				value = excludeReferenceLink;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "getcolumnsmetadata")))
			{
				value = getColumnsMetadata;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "includedatabaseviews")))
			{
				value = includeDatabaseViews;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "includesystemtables")))
			{
				value = includeSystemTables;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "maxrows")))
			{
				// After a reset this returns a boxed int -1, which a caller has to unbox or
				// convert as an int, not as a string.
				value = maxRows;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "oauthclientid")))
			{
				value = oauthClientId;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "oauthclientsecret")))
			{
				value = oauthClientSecret;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "oauthgranttype")))
			{
				value = oauthGrantType;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "pagesize")))
			{
				value = pagesize;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "password")))
			{
				value = password;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "pseudocolumns")))
			{
				value = pseudoColumns;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "showdescriptions")))
			{
				value = showDescriptions;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "sslservercert")))
			{
				value = sslServerCert;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "ssologinurl")))
			{
				value = this.ssoLoginUrl;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "ssoproperties")))
			{
				value = this.ssoProperties;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "timeout")))
			{
				value = timeout;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "url")))
			{
				value = this.url;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "usedisplaytablenames")))
			{
				value = useDisplayTableNames;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "user")))
			{
				value = this.user;
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "verbosity")))
			{
				value = this.verbosity;
				return true;
			}
			else
			{
				// Unknown names return false with value still null from the first step.
				return false;
			}
		}

		/// <summary>
		/// Matches the same lowercase spaceless keys as TryGetProperty and converts the incoming
		/// object with System.Convert, choosing ToString, ToBoolean or ToInt32 by the field's type.
		/// A conversion that throws leaves the field unchanged, because the assignment never
		/// happens and the exception reaches the caller instead of a false result.
		/// </summary>
		public override bool TrySetProperty(string name, object value)
		{
			if ((0) == (nameComparer.Compare(name, "authscheme")))
			{
				// Convert.ToString turns a null object into an empty string, so a string field
				// never holds null after being set here.
				authScheme = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "browsableschemas")))
			{
				this.browsableSchemas = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "displayvalue")))
			{
				this.displayValue = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "displayvaluecolumnname")))
			{
				displayValueColumnName = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "enforcecolumnvalues")))
			{
				// Convert.ToBoolean reads "true" or "FALSE" in any letter case, returns false for
				// null, and throws FormatException for text such as "yes" or "1"; a boxed int is
				// true when it is non-zero.
				enforceColumnValues = global::System.Convert.ToBoolean(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "excludereferencelink")))
			{
				excludeReferenceLink = global::System.Convert.ToBoolean(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "getcolumnsmetadata")))
			{
				getColumnsMetadata = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "includedatabaseviews")))
			{
				includeDatabaseViews = global::System.Convert.ToBoolean(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "includesystemtables")))
			{
				includeSystemTables = global::System.Convert.ToBoolean(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "maxrows")))
			{
				// Convert.ToInt32 turns "250" into 250, null into 0, and the double 2.5 into 2 by
				// rounding to even, and it throws OverflowException for "3000000000" and
				// FormatException for "abc".
				maxRows = global::System.Convert.ToInt32(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "oauthclientid")))
			{
				oauthClientId = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "oauthclientsecret")))
			{
				oauthClientSecret = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "oauthgranttype")))
			{
				oauthGrantType = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "pagesize")))
			{
				// There is no range check, so 0 or a negative page size is stored as given.
				pagesize = global::System.Convert.ToInt32(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "password")))
			{
				password = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "pseudocolumns")))
			{
				pseudoColumns = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "showdescriptions")))
			{
				showDescriptions = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "sslservercert")))
			{
				sslServerCert = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "ssologinurl")))
			{
				this.ssoLoginUrl = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "ssoproperties")))
			{
				this.ssoProperties = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "timeout")))
			{
				timeout = global::System.Convert.ToInt32(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "url")))
			{
				this.url = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "usedisplaytablenames")))
			{
				useDisplayTableNames = global::System.Convert.ToBoolean(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "user")))
			{
				this.user = global::System.Convert.ToString(value);
				return true;
			}
			else if ((0) == (nameComparer.Compare(name, "verbosity")))
			{
				// Any object is accepted and stored as its string form, so setting verbosity to
				// the int 3 stores "3".
				this.verbosity = global::System.Convert.ToString(value);
				return true;
			}
			else
			{
				// An unknown name changes no field and does not convert the value, so a value that
				// would not convert raises nothing.
				return false;
			}
		}

		/// <summary>
		/// Maps either accepted spelling to the spaced display name, which is the form
		/// GetPropertyNames lists and ResetProperty matches.
		/// </summary>
		public override string GetCanonicalName(string name)
		{
			if ((0) == (nameComparer.Compare(name, "AuthScheme")) || (0) == (nameComparer.Compare(name, "Auth Scheme")))
			{
				// Both "AuthScheme" and "Auth Scheme" map to "Auth Scheme", so calling this method
				// again on its own output returns the same name.
				return "Auth Scheme";
			}
			else if ((0) == (nameComparer.Compare(name, "BrowsableSchemas")) || (0) == (nameComparer.Compare(name, "Browsable Schemas")))
			{
				return "Browsable Schemas";
			}
			else if ((0) == (nameComparer.Compare(name, "DisplayValue")) || (0) == (nameComparer.Compare(name, "Display Value")))
			{
				return "Display Value";
			}
			else if ((0) == (nameComparer.Compare(name, "DisplayValueColumnName")) || (0) == (nameComparer.Compare(name, "Display Value Column Name")))
			{
				return "Display Value Column Name";
			}
			else if ((0) == (nameComparer.Compare(name, "EnforceColumnValues")) || (0) == (nameComparer.Compare(name, "Enforce Column Values")))
			{
				return "Enforce Column Values";
			}
			else if ((0) == (nameComparer.Compare(name, "ExcludeReferenceLink")) || (0) == (nameComparer.Compare(name, "Exclude Reference Link")))
			{
				return "Exclude Reference Link";
			}
			else if ((0) == (nameComparer.Compare(name, "GetColumnsMetadata")) || (0) == (nameComparer.Compare(name, "Get Columns Metadata")))
			{
				return "Get Columns Metadata";
			}
			else if ((0) == (nameComparer.Compare(name, "IncludeDatabaseViews")) || (0) == (nameComparer.Compare(name, "Include Database Views")))
			{
				return "Include Database Views";
			}
			else if ((0) == (nameComparer.Compare(name, "IncludeSystemTables")) || (0) == (nameComparer.Compare(name, "Include System Tables")))
			{
				return "Include System Tables";
			}
			else if ((0) == (nameComparer.Compare(name, "MaxRows")) || (0) == (nameComparer.Compare(name, "Max Rows")))
			{
				return "Max Rows";
			}
			else if ((0) == (nameComparer.Compare(name, "OAuthClientId")) || (0) == (nameComparer.Compare(name, "OAuth Client Id")))
			{
				return "OAuth Client Id";
			}
			else if ((0) == (nameComparer.Compare(name, "OAuthClientSecret")) || (0) == (nameComparer.Compare(name, "OAuth Client Secret")))
			{
				return "OAuth Client Secret";
			}
			else if ((0) == (nameComparer.Compare(name, "OAuthGrantType")) || (0) == (nameComparer.Compare(name, "OAuth Grant Type")))
			{
				return "OAuth Grant Type";
			}
			else if ((0) == (nameComparer.Compare(name, "Pagesize")) || (0) == (nameComparer.Compare(name, "Pagesize")))
			{
				return "Pagesize";
			}
			else if ((0) == (nameComparer.Compare(name, "Password")) || (0) == (nameComparer.Compare(name, "Password")))
			{
				return "Password";
			}
			else if ((0) == (nameComparer.Compare(name, "PseudoColumns")) || (0) == (nameComparer.Compare(name, "Pseudo Columns")))
			{
				return "Pseudo Columns";
			}
			else if ((0) == (nameComparer.Compare(name, "ShowDescriptions")) || (0) == (nameComparer.Compare(name, "Show Descriptions")))
			{
				return "Show Descriptions";
			}
			else if ((0) == (nameComparer.Compare(name, "SSLServerCert")) || (0) == (nameComparer.Compare(name, "SSL Server Cert")))
			{
				return "SSL Server Cert";
			}
			else if ((0) == (nameComparer.Compare(name, "SSOLoginURL")) || (0) == (nameComparer.Compare(name, "SSO Login URL")))
			{
				// For example "SSOLoginURL" maps to "SSO Login URL", keeping the capitals of the
				// acronyms.
				return "SSO Login URL";
			}
			else if ((0) == (nameComparer.Compare(name, "SSOProperties")) || (0) == (nameComparer.Compare(name, "SSO Properties")))
			{
				return "SSO Properties";
			}
			else if ((0) == (nameComparer.Compare(name, "Timeout")) || (0) == (nameComparer.Compare(name, "Timeout")))
			{
				return "Timeout";
			}
			else if ((0) == (nameComparer.Compare(name, "URL")) || (0) == (nameComparer.Compare(name, "URL")))
			{
				return "URL";
			}
			else if ((0) == (nameComparer.Compare(name, "UseDisplayTableNames")) || (0) == (nameComparer.Compare(name, "Use Display Table Names")))
			{
				return "Use Display Table Names";
			}
			else if ((0) == (nameComparer.Compare(name, "User")) || (0) == (nameComparer.Compare(name, "User")))
			{
				return "User";
			}
			else if ((0) == (nameComparer.Compare(name, "Verbosity")) || (0) == (nameComparer.Compare(name, "Verbosity")))
			{
				return "Verbosity";
			}
			else
			{
				// Unknown names give an empty string rather than null, so callers must test for
				// empty to detect a miss.
				return "";
			}
		}

		/// <summary>
		/// For each of the 25 keywords missing from input, writes the current field value as text.
		/// Keys that input already holds are never overwritten. The values written are whatever the
		/// fields hold now, so a value set through TrySetProperty since the last ResetDefaults is
		/// what gets written, not the default.
		/// </summary>
		public override void FillMissingDefaults(UserInputCollection input)
		{
			// Presence is tested with the lookup key from KeywordValidator, while the write uses
			// the display key, so the test and the write go through two different KeywordValidator
			// calls for the same keyword.
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("AuthScheme")))
			{
				// ToString on the string fields requires them to be non-null, which holds after
				// ResetDefaults or TrySetProperty because both store only non-null strings.
				input.Set(KeywordValidator.GetDisplayKey("AuthScheme"), this.authScheme.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("BrowsableSchemas")))
			{
				input.Set(KeywordValidator.GetDisplayKey("BrowsableSchemas"), this.browsableSchemas.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("DisplayValue")))
			{
				input.Set(KeywordValidator.GetDisplayKey("DisplayValue"), this.displayValue.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("DisplayValueColumnName")))
			{
				input.Set(KeywordValidator.GetDisplayKey("DisplayValueColumnName"), this.displayValueColumnName.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("EnforceColumnValues")))
			{
				// bool.ToString gives "True" or "False", so a false enforceColumnValues is written
				// as "False".
				input.Set(KeywordValidator.GetDisplayKey("EnforceColumnValues"), this.enforceColumnValues.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("ExcludeReferenceLink")))
			{
				input.Set(KeywordValidator.GetDisplayKey("ExcludeReferenceLink"), this.excludeReferenceLink.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("GetColumnsMetadata")))
			{
				input.Set(KeywordValidator.GetDisplayKey("GetColumnsMetadata"), this.getColumnsMetadata.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("IncludeDatabaseViews")))
			{
				input.Set(KeywordValidator.GetDisplayKey("IncludeDatabaseViews"), this.includeDatabaseViews.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("IncludeSystemTables")))
			{
				input.Set(KeywordValidator.GetDisplayKey("IncludeSystemTables"), this.includeSystemTables.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("MaxRows")))
			{
				// The int is written in its plain text form, so the default maxRows becomes "-1"
				// and the default pagesize becomes "5000".
				input.Set(KeywordValidator.GetDisplayKey("MaxRows"), this.maxRows.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("OAuthClientId")))
			{
				input.Set(KeywordValidator.GetDisplayKey("OAuthClientId"), this.oauthClientId.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("OAuthClientSecret")))
			{
				input.Set(KeywordValidator.GetDisplayKey("OAuthClientSecret"), this.oauthClientSecret.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("OAuthGrantType")))
			{
				input.Set(KeywordValidator.GetDisplayKey("OAuthGrantType"), this.oauthGrantType.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("Pagesize")))
			{
				input.Set(KeywordValidator.GetDisplayKey("Pagesize"), this.pagesize.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("Password")))
			{
				input.Set(KeywordValidator.GetDisplayKey("Password"), this.password.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("PseudoColumns")))
			{
				input.Set(KeywordValidator.GetDisplayKey("PseudoColumns"), this.pseudoColumns.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("ShowDescriptions")))
			{
				input.Set(KeywordValidator.GetDisplayKey("ShowDescriptions"), this.showDescriptions.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("SSLServerCert")))
			{
				input.Set(KeywordValidator.GetDisplayKey("SSLServerCert"), this.sslServerCert.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("SSOLoginURL")))
			{
				input.Set(KeywordValidator.GetDisplayKey("SSOLoginURL"), this.ssoLoginUrl.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("SSOProperties")))
			{
				input.Set(KeywordValidator.GetDisplayKey("SSOProperties"), this.ssoProperties.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("Timeout")))
			{
				input.Set(KeywordValidator.GetDisplayKey("Timeout"), this.timeout.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("URL")))
			{
				input.Set(KeywordValidator.GetDisplayKey("URL"), this.url.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("UseDisplayTableNames")))
			{
				input.Set(KeywordValidator.GetDisplayKey("UseDisplayTableNames"), this.useDisplayTableNames.ToString());
			}
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("User")))
			{
				input.Set(KeywordValidator.GetDisplayKey("User"), this.user.ToString());
			}
			// Verbosity is the last keyword checked; its string value, "1" by default, is copied
			// as it stands.
			if (!input.ContainsKey(KeywordValidator.GetLookupKey("Verbosity")))
			{
				input.Set(KeywordValidator.GetDisplayKey("Verbosity"), this.verbosity.ToString());
			}
		}
	}
}
