/*
 * Keeps the settings of a MariaDB connection as typed fields and exposes each of them through
 * string names. The settings cover the server and database, user and OAuth credentials, SSL, an
 * SSH tunnel, date conversion, and row and time limits. ResetDefaults and ResetProperty put fields
 * back to fixed defaults, GetPropertyNames and GetDisplayName give the spaced display names, and
 * IsKnownProperty accepts a name in its compact or its spaced form. TryGetValue and TrySetValue
 * read and write fields by lowercase compact keys, converting incoming objects with
 * System.Convert, and AddMissingDefaults copies the current field values into a PropertyTable
 * wherever a key is absent. The fields are the only shared state, so adding a setting means
 * editing every one of these name tables and both default lists together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Authentication;
using System.Xml.Serialization;
using System.Data.Common;
using System.ComponentModel;
using System.Drawing.Design;

namespace EvdeFen.MariaDB {
  internal sealed partial class MariaDBConnectionProperties : ConnectionPropertiesBase {
    /// <summary>
    /// Puts all 32 fields back to their default values in one pass. ResetProperty repeats the same
    /// literals per property, so a changed default must be changed in both places or a single reset
    /// and a full reset will disagree. Strings default to an empty string rather than null, so
    /// AddMissingDefaults can call ToString on every field after a reset.
    /// </summary>
    public override void ResetDefaults() {
      this.allowUserVariables = false;
      // Both authScheme and sshAuthMode start as the text "Password". They are free strings, so
      // TrySetValue accepts any value for them and nothing here checks it against a list.
      this.authScheme = "Password";
      this.azureTenant = "";
      this.browsableSchemas = "";
      this.database = "";
      this.domain = "";
      // A negative row limit is the default here. TrySetValue can overwrite it with any Int32, and
      // a null passed there becomes 0, not -1.
      this.maxRows = -1;
      this.ntlmVersion = "1";
      this.oauthClientId = "";
      this.oauthClientSecret = "";
      this.password = "";
      // Ports are kept as strings, so 3306 here and 22 for the SSH port are text. TrySetValue
      // stores an integer 3307 as "3307" via Convert.ToString and does not check that it is a
      // number.
      this.port = "3306";
      this.replaceInvalidDatesWithNull = false;
      this.server = "";
      this.serverTimeZone = "";
      this.sshAuthMode = "Password";
      this.sshClientCert = "";
      this.sshClientCertPassword = "";
      // The client certificate subject defaults to a single asterisk, unlike the certificate and
      // its password, which default to empty.
      this.sshClientCertSubject = "*";
      this.sshClientCertType = "PEMKEY_BLOB";
      this.sshPassword = "";
      this.sshPort = "22";
      this.sshServer = "";
      this.sshServerFingerprint = "";
      this.sshUser = "";
      this.sslServerCert = "";
      // The timeout defaults to 30 and is an Int32, so TrySetValue turns text such as "45" into 45
      // and throws on text that is not a number.
      this.timeout = 30;
      this.user = "";
      this.useSSH = false;
      // useSSL is the only flag that starts out true; every other Boolean setting here starts
      // false.
      this.useSSL = true;
      this.verbosity = "1";
      this.zeroDatesToNull = false;
    }

    /// <summary>
    /// Restores one field to the same default ResetDefaults uses and returns true, or changes
    /// nothing and returns false when no branch matches. The name is compared only with the spaced
    /// display form, such as "Allow User Variables", while IsKnownProperty also tries the compact
    /// form. Whether "AllowUserVariables" resets anything therefore depends on how NameComparer
    /// treats spaces.
    /// </summary>
    public override bool ResetProperty(string name) {
      // Stays false unless a branch below matches, so an unknown or mistyped name is reported back
      // to the caller rather than thrown.
      bool result = false;

      // The chain is checked in order and stops at the first match, so each name needs a distinct
      // spelling under NameComparer. If two entries compared equal, the later one could never be
      // reached.
      if (NameComparer.Compare(name, "Allow User Variables") == 0) {
        this.allowUserVariables = false;

        result = true;
      } else if (NameComparer.Compare(name, "Auth Scheme") == 0) {
        this.authScheme = "Password";

        result = true;
      } else if (NameComparer.Compare(name, "Azure Tenant") == 0) {
        this.azureTenant = "";

        result = true;
      } else if (NameComparer.Compare(name, "Browsable Schemas") == 0) {
        this.browsableSchemas = "";

        result = true;
      } else if (NameComparer.Compare(name, "Database") == 0) {
        this.database = "";

        result = true;
      } else if (NameComparer.Compare(name, "Domain") == 0) {
        this.domain = "";

        result = true;
      } else if (NameComparer.Compare(name, "Max Rows") == 0) {
        this.maxRows = -1;

        result = true;
      } else if (NameComparer.Compare(name, "NTLM Version") == 0) {
        this.ntlmVersion = "1";

        result = true;
      } else if (NameComparer.Compare(name, "OAuth Client Id") == 0) {
        this.oauthClientId = "";

        result = true;
      } else if (NameComparer.Compare(name, "OAuth Client Secret") == 0) {
        this.oauthClientSecret = "";

        result = true;
      } else if (NameComparer.Compare(name, "Password") == 0) {
        this.password = "";

        result = true;
      } else if (NameComparer.Compare(name, "Port") == 0) {
        this.port = "3306";

        result = true;
      } else if (NameComparer.Compare(name, "Replace Invalid Dates With Null") == 0) {
        this.replaceInvalidDatesWithNull = false;

        result = true;
      } else if (NameComparer.Compare(name, "Server") == 0) {
        this.server = "";

        result = true;
      } else if (NameComparer.Compare(name, "Server Time Zone") == 0) {
        this.serverTimeZone = "";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Auth Mode") == 0) {
        this.sshAuthMode = "Password";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Client Cert") == 0) {
        this.sshClientCert = "";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Client Cert Password") == 0) {
        this.sshClientCertPassword = "";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Client Cert Subject") == 0) {
        this.sshClientCertSubject = "*";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Client Cert Type") == 0) {
        this.sshClientCertType = "PEMKEY_BLOB";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Password") == 0) {
        this.sshPassword = "";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Port") == 0) {
        this.sshPort = "22";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Server") == 0) {
        this.sshServer = "";

        result = true;
      } else if (NameComparer.Compare(name, "SSH Server Fingerprint") == 0) {
        this.sshServerFingerprint = "";

        result = true;
      } else if (NameComparer.Compare(name, "SSH User") == 0) {
        this.sshUser = "";

        result = true;
      } else if (NameComparer.Compare(name, "SSL Server Cert") == 0) {
        this.sslServerCert = "";

        result = true;
      } else if (NameComparer.Compare(name, "Timeout") == 0) {
        this.timeout = 30;

        result = true;
      } else if (NameComparer.Compare(name, "User") == 0) {
        this.user = "";

        result = true;
      } else if (NameComparer.Compare(name, "Use SSH") == 0) {
        this.useSSH = false;

        result = true;
      } else if (NameComparer.Compare(name, "Use SSL") == 0) {
        this.useSSL = true;

        result = true;
      } else if (NameComparer.Compare(name, "Verbosity") == 0) {
        this.verbosity = "1";

        result = true;
      } else if (NameComparer.Compare(name, "Zero Dates To Null") == 0) {
        this.zeroDatesToNull = false;

        result = true;
      }

      // A false result here means the name matched none of the 32 spaced names above and no field
      // was changed.
      return result;
    }

    /// <summary>
    /// Builds a new list on every call, so callers may add or remove entries without affecting
    /// later calls or this object. The names are the spaced display forms, listed in the same order
    /// as the branches of the other lookups. Each one, passed as written, matches a branch in
    /// ResetProperty, IsKnownProperty and GetDisplayName.
    /// </summary>
    public override List<string> GetPropertyNames() {
      // 32 names are added below, one for each field that ResetDefaults assigns.
      List<string> lstProps = new List<string>();

      lstProps.Add("Allow User Variables");
      lstProps.Add("Auth Scheme");
      lstProps.Add("Azure Tenant");
      lstProps.Add("Browsable Schemas");
      lstProps.Add("Database");
      lstProps.Add("Domain");
      lstProps.Add("Max Rows");
      lstProps.Add("NTLM Version");
      lstProps.Add("OAuth Client Id");
      lstProps.Add("OAuth Client Secret");
      lstProps.Add("Password");
      lstProps.Add("Port");
      lstProps.Add("Replace Invalid Dates With Null");
      lstProps.Add("Server");
      lstProps.Add("Server Time Zone");
      lstProps.Add("SSH Auth Mode");
      lstProps.Add("SSH Client Cert");
      lstProps.Add("SSH Client Cert Password");
      lstProps.Add("SSH Client Cert Subject");
      lstProps.Add("SSH Client Cert Type");
      lstProps.Add("SSH Password");
      lstProps.Add("SSH Port");
      lstProps.Add("SSH Server");
      lstProps.Add("SSH Server Fingerprint");
      lstProps.Add("SSH User");
      lstProps.Add("SSL Server Cert");
      lstProps.Add("Timeout");
      lstProps.Add("User");
      lstProps.Add("Use SSH");
      lstProps.Add("Use SSL");
      lstProps.Add("Verbosity");
      lstProps.Add("Zero Dates To Null");
      // The list holds exactly 32 entries with no duplicates, matching the count of fields reset
      // by ResetDefaults.
      return lstProps;
    }

    /// <summary>
    /// Answers whether a name belongs to this set of settings without reading or changing any
    /// field. Multi-word settings are tried twice: once in the compact form, such as "MaxRows", and
    /// once in the spaced form, such as "Max Rows". Single-word settings such as "Database" have
    /// only one spelling, so they get one comparison.
    /// </summary>
    public override bool IsKnownProperty(string name) {
      bool result = false;

      // Both spellings of a setting share one branch, so "AllowUserVariables" and "Allow User
      // Variables" give the same true answer.
      if (NameComparer.Compare(name, "AllowUserVariables") == 0 || NameComparer.Compare(name, "Allow User Variables") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "AuthScheme") == 0 || NameComparer.Compare(name, "Auth Scheme") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "AzureTenant") == 0 || NameComparer.Compare(name, "Azure Tenant") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "BrowsableSchemas") == 0 || NameComparer.Compare(name, "Browsable Schemas") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "Database") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "Domain") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "MaxRows") == 0 || NameComparer.Compare(name, "Max Rows") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "NTLMVersion") == 0 || NameComparer.Compare(name, "NTLM Version") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "OAuthClientId") == 0 || NameComparer.Compare(name, "OAuth Client Id") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "OAuthClientSecret") == 0 || NameComparer.Compare(name, "OAuth Client Secret") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "Password") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "Port") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "ReplaceInvalidDatesWithNull") == 0 || NameComparer.Compare(name, "Replace Invalid Dates With Null") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "Server") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "ServerTimeZone") == 0 || NameComparer.Compare(name, "Server Time Zone") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHAuthMode") == 0 || NameComparer.Compare(name, "SSH Auth Mode") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHClientCert") == 0 || NameComparer.Compare(name, "SSH Client Cert") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHClientCertPassword") == 0 || NameComparer.Compare(name, "SSH Client Cert Password") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHClientCertSubject") == 0 || NameComparer.Compare(name, "SSH Client Cert Subject") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHClientCertType") == 0 || NameComparer.Compare(name, "SSH Client Cert Type") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHPassword") == 0 || NameComparer.Compare(name, "SSH Password") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHPort") == 0 || NameComparer.Compare(name, "SSH Port") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHServer") == 0 || NameComparer.Compare(name, "SSH Server") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHServerFingerprint") == 0 || NameComparer.Compare(name, "SSH Server Fingerprint") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSHUser") == 0 || NameComparer.Compare(name, "SSH User") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "SSLServerCert") == 0 || NameComparer.Compare(name, "SSL Server Cert") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "Timeout") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "User") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "UseSSH") == 0 || NameComparer.Compare(name, "Use SSH") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "UseSSL") == 0 || NameComparer.Compare(name, "Use SSL") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "Verbosity") == 0) {
        result = true;

      } else if (NameComparer.Compare(name, "ZeroDatesToNull") == 0 || NameComparer.Compare(name, "Zero Dates To Null") == 0) {
        result = true;

      }

      // Returns false for any name outside the 32 settings.
      return result;
    }

    /// <summary>
    /// Reads a field by name into an object, boxing Booleans and Int32 values and handing back
    /// strings as they are. Unlike IsKnownProperty, it compares only with the lowercase compact
    /// form, such as "maxrows". Whether a caller's "MaxRows" or "Max Rows" finds a field therefore
    /// depends on how NameComparer handles case and spaces.
    /// </summary>
    public override bool TryGetValue(string name, out object value) {
      // value is cleared first so that a miss leaves the out parameter null; C# requires an out
      // parameter to be assigned on every path.
      value = null;
      bool result = false;

      // Each key is the field name lowercased. The keys here and in TrySetValue must stay
      // identical, or a value written under a name could not be read back under it.
      if (NameComparer.Compare(name, "allowuservariables") == 0) {
        value = this.allowUserVariables;
        result = true;

      } else if (NameComparer.Compare(name, "authscheme") == 0) {
        value = this.authScheme;
        result = true;

      } else if (NameComparer.Compare(name, "azuretenant") == 0) {
        value = this.azureTenant;
        result = true;

      } else if (NameComparer.Compare(name, "browsableschemas") == 0) {
        value = this.browsableSchemas;
        result = true;

      } else if (NameComparer.Compare(name, "database") == 0) {
        value = this.database;
        result = true;

      } else if (NameComparer.Compare(name, "domain") == 0) {
        value = this.domain;
        result = true;

      } else if (NameComparer.Compare(name, "maxrows") == 0) {
        // maxRows and timeout come back as a boxed Int32, for example -1 and 30 after
        // ResetDefaults, so callers must unbox or convert them rather than cast to string.
        value = this.maxRows;
        result = true;

      } else if (NameComparer.Compare(name, "ntlmversion") == 0) {
        value = this.ntlmVersion;
        result = true;

      } else if (NameComparer.Compare(name, "oauthclientid") == 0) {
        value = this.oauthClientId;
        result = true;

      } else if (NameComparer.Compare(name, "oauthclientsecret") == 0) {
        value = this.oauthClientSecret;
        result = true;

      } else if (NameComparer.Compare(name, "password") == 0) {
        value = this.password;
        result = true;

      } else if (NameComparer.Compare(name, "port") == 0) {
        value = this.port;
        result = true;

      } else if (NameComparer.Compare(name, "replaceinvaliddateswithnull") == 0) {
        value = this.replaceInvalidDatesWithNull;
        result = true;

      } else if (NameComparer.Compare(name, "server") == 0) {
        value = this.server;
        result = true;

      } else if (NameComparer.Compare(name, "servertimezone") == 0) {
        value = this.serverTimeZone;
        result = true;

      } else if (NameComparer.Compare(name, "sshauthmode") == 0) {
        value = this.sshAuthMode;
        result = true;

      } else if (NameComparer.Compare(name, "sshclientcert") == 0) {
        value = this.sshClientCert;
        result = true;

      } else if (NameComparer.Compare(name, "sshclientcertpassword") == 0) {
        value = this.sshClientCertPassword;
        result = true;

      } else if (NameComparer.Compare(name, "sshclientcertsubject") == 0) {
        value = this.sshClientCertSubject;
        result = true;

      } else if (NameComparer.Compare(name, "sshclientcerttype") == 0) {
        value = this.sshClientCertType;
        result = true;

      } else if (NameComparer.Compare(name, "sshpassword") == 0) {
        value = this.sshPassword;
        result = true;

      } else if (NameComparer.Compare(name, "sshport") == 0) {
        value = this.sshPort;
        result = true;

      } else if (NameComparer.Compare(name, "sshserver") == 0) {
        value = this.sshServer;
        result = true;

      } else if (NameComparer.Compare(name, "sshserverfingerprint") == 0) {
        value = this.sshServerFingerprint;
        result = true;

      } else if (NameComparer.Compare(name, "sshuser") == 0) {
        value = this.sshUser;
        result = true;

      } else if (NameComparer.Compare(name, "sslservercert") == 0) {
        value = this.sslServerCert;
        result = true;

      } else if (NameComparer.Compare(name, "timeout") == 0) {
        value = this.timeout;
        result = true;

      } else if (NameComparer.Compare(name, "user") == 0) {
        value = this.user;
        result = true;

      } else if (NameComparer.Compare(name, "usessh") == 0) {
        value = this.useSSH;
        result = true;

      } else if (NameComparer.Compare(name, "usessl") == 0) {
        value = this.useSSL;
        result = true;

      } else if (NameComparer.Compare(name, "verbosity") == 0) {
        value = this.verbosity;
        result = true;

      } else if (NameComparer.Compare(name, "zerodatestonull") == 0) {
        value = this.zeroDatesToNull;
        result = true;

      }

      // A true result means value holds the field's current content, which for a text setting is
      // an empty string after a reset.
      return result;
    }

    /// <summary>
    /// Writes a field by its lowercase compact name, converting value with System.Convert to the
    /// field's type. It uses ToBoolean for the five flags, ToInt32 for maxRows and timeout, and
    /// ToString for the rest. A failed conversion throws out of this method before the field is
    /// assigned, so the field keeps its old value and the caller gets the exception instead of
    /// false. A false return means only that the name matched no key.
    /// </summary>
    public override bool TrySetValue(string name, object value) {
      bool result = false;

      if (NameComparer.Compare(name, "allowuservariables") == 0) {
        // Convert.ToBoolean accepts a bool, a number (nonzero counts as true), or the text "True"
        // or "False" in any letter case. Other text, including "1" or "yes", throws
        // FormatException, and null gives false.
        this.allowUserVariables = System.Convert.ToBoolean(value);

        result = true;
      } else if (NameComparer.Compare(name, "authscheme") == 0) {
        // Convert.ToString returns an empty string for null, so clearing a text setting by passing
        // null leaves "" in the field.
        this.authScheme = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "azuretenant") == 0) {
        this.azureTenant = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "browsableschemas") == 0) {
        this.browsableSchemas = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "database") == 0) {
        this.database = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "domain") == 0) {
        this.domain = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "maxrows") == 0) {
        // Convert.ToInt32 turns "500" into 500, throws FormatException on "abc" and
        // OverflowException on numbers beyond the Int32 range. It turns null into 0, so passing
        // null sets the limit to 0 rather than the default -1.
        this.maxRows = System.Convert.ToInt32(value);

        result = true;
      } else if (NameComparer.Compare(name, "ntlmversion") == 0) {
        this.ntlmVersion = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "oauthclientid") == 0) {
        this.oauthClientId = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "oauthclientsecret") == 0) {
        this.oauthClientSecret = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "password") == 0) {
        this.password = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "port") == 0) {
        // The port is stored as text, so an int 3307 becomes "3307", and a value such as "abc" is
        // accepted without any check here.
        this.port = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "replaceinvaliddateswithnull") == 0) {
        this.replaceInvalidDatesWithNull = System.Convert.ToBoolean(value);

        result = true;
      } else if (NameComparer.Compare(name, "server") == 0) {
        this.server = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "servertimezone") == 0) {
        this.serverTimeZone = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshauthmode") == 0) {
        this.sshAuthMode = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshclientcert") == 0) {
        this.sshClientCert = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshclientcertpassword") == 0) {
        this.sshClientCertPassword = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshclientcertsubject") == 0) {
        this.sshClientCertSubject = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshclientcerttype") == 0) {
        this.sshClientCertType = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshpassword") == 0) {
        this.sshPassword = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshport") == 0) {
        this.sshPort = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshserver") == 0) {
        this.sshServer = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshserverfingerprint") == 0) {
        this.sshServerFingerprint = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sshuser") == 0) {
        this.sshUser = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "sslservercert") == 0) {
        this.sslServerCert = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "timeout") == 0) {
        // Uses the same Int32 conversion as maxRows. A double is rounded to the nearest even
        // integer, so 2.5 gives 2 while 3.5 gives 4.
        this.timeout = System.Convert.ToInt32(value);

        result = true;
      } else if (NameComparer.Compare(name, "user") == 0) {
        this.user = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "usessh") == 0) {
        this.useSSH = System.Convert.ToBoolean(value);

        result = true;
      } else if (NameComparer.Compare(name, "usessl") == 0) {
        this.useSSL = System.Convert.ToBoolean(value);

        result = true;
      } else if (NameComparer.Compare(name, "verbosity") == 0) {
        this.verbosity = System.Convert.ToString(value);

        result = true;
      } else if (NameComparer.Compare(name, "zerodatestonull") == 0) {
        this.zeroDatesToNull = System.Convert.ToBoolean(value);

        result = true;
      }

      // Reaching here with false means no key matched and no field changed.
      return result;
    }

    /// <summary>
    /// Maps either spelling of a setting to its spaced display name, for example
    /// "SSHServerFingerprint" or "SSH Server Fingerprint" to "SSH Server Fingerprint". The returned
    /// strings are the same ones GetPropertyNames lists and ResetProperty compares against, so a
    /// result can be passed straight to ResetProperty.
    /// </summary>
    public override string GetDisplayName(string name) {
      // Unknown names fall through every branch and return this initial empty string, not null and
      // not an exception.
      string result = "";

      // The conditions match IsKnownProperty branch for branch, so a name gets a display name here
      // exactly when IsKnownProperty returns true for it.
      if (NameComparer.Compare(name, "AllowUserVariables") == 0 || NameComparer.Compare(name, "Allow User Variables") == 0) {
        result = "Allow User Variables";
      } else if (NameComparer.Compare(name, "AuthScheme") == 0 || NameComparer.Compare(name, "Auth Scheme") == 0) {
        result = "Auth Scheme";
      } else if (NameComparer.Compare(name, "AzureTenant") == 0 || NameComparer.Compare(name, "Azure Tenant") == 0) {
        result = "Azure Tenant";
      } else if (NameComparer.Compare(name, "BrowsableSchemas") == 0 || NameComparer.Compare(name, "Browsable Schemas") == 0) {
        result = "Browsable Schemas";
      } else if (NameComparer.Compare(name, "Database") == 0) {
        result = "Database";
      } else if (NameComparer.Compare(name, "Domain") == 0) {
        result = "Domain";
      } else if (NameComparer.Compare(name, "MaxRows") == 0 || NameComparer.Compare(name, "Max Rows") == 0) {
        result = "Max Rows";
      } else if (NameComparer.Compare(name, "NTLMVersion") == 0 || NameComparer.Compare(name, "NTLM Version") == 0) {
        result = "NTLM Version";
      } else if (NameComparer.Compare(name, "OAuthClientId") == 0 || NameComparer.Compare(name, "OAuth Client Id") == 0) {
        result = "OAuth Client Id";
      } else if (NameComparer.Compare(name, "OAuthClientSecret") == 0 || NameComparer.Compare(name, "OAuth Client Secret") == 0) {
        result = "OAuth Client Secret";
      } else if (NameComparer.Compare(name, "Password") == 0) {
        result = "Password";
      } else if (NameComparer.Compare(name, "Port") == 0) {
        result = "Port";
      } else if (NameComparer.Compare(name, "ReplaceInvalidDatesWithNull") == 0 || NameComparer.Compare(name, "Replace Invalid Dates With Null") == 0) {
        result = "Replace Invalid Dates With Null";
      } else if (NameComparer.Compare(name, "Server") == 0) {
        result = "Server";
      } else if (NameComparer.Compare(name, "ServerTimeZone") == 0 || NameComparer.Compare(name, "Server Time Zone") == 0) {
        result = "Server Time Zone";
      } else if (NameComparer.Compare(name, "SSHAuthMode") == 0 || NameComparer.Compare(name, "SSH Auth Mode") == 0) {
        result = "SSH Auth Mode";
      } else if (NameComparer.Compare(name, "SSHClientCert") == 0 || NameComparer.Compare(name, "SSH Client Cert") == 0) {
        result = "SSH Client Cert";
      } else if (NameComparer.Compare(name, "SSHClientCertPassword") == 0 || NameComparer.Compare(name, "SSH Client Cert Password") == 0) {
        result = "SSH Client Cert Password";
      } else if (NameComparer.Compare(name, "SSHClientCertSubject") == 0 || NameComparer.Compare(name, "SSH Client Cert Subject") == 0) {
        result = "SSH Client Cert Subject";
      } else if (NameComparer.Compare(name, "SSHClientCertType") == 0 || NameComparer.Compare(name, "SSH Client Cert Type") == 0) {
        result = "SSH Client Cert Type";
      } else if (NameComparer.Compare(name, "SSHPassword") == 0 || NameComparer.Compare(name, "SSH Password") == 0) {
        result = "SSH Password";
      } else if (NameComparer.Compare(name, "SSHPort") == 0 || NameComparer.Compare(name, "SSH Port") == 0) {
        result = "SSH Port";
      } else if (NameComparer.Compare(name, "SSHServer") == 0 || NameComparer.Compare(name, "SSH Server") == 0) {
        result = "SSH Server";
      } else if (NameComparer.Compare(name, "SSHServerFingerprint") == 0 || NameComparer.Compare(name, "SSH Server Fingerprint") == 0) {
        result = "SSH Server Fingerprint";
      } else if (NameComparer.Compare(name, "SSHUser") == 0 || NameComparer.Compare(name, "SSH User") == 0) {
        result = "SSH User";
      } else if (NameComparer.Compare(name, "SSLServerCert") == 0 || NameComparer.Compare(name, "SSL Server Cert") == 0) {
        result = "SSL Server Cert";
      } else if (NameComparer.Compare(name, "Timeout") == 0) {
        result = "Timeout";
      } else if (NameComparer.Compare(name, "User") == 0) {
        result = "User";
      } else if (NameComparer.Compare(name, "UseSSH") == 0 || NameComparer.Compare(name, "Use SSH") == 0) {
        result = "Use SSH";
      } else if (NameComparer.Compare(name, "UseSSL") == 0 || NameComparer.Compare(name, "Use SSL") == 0) {
        result = "Use SSL";
      } else if (NameComparer.Compare(name, "Verbosity") == 0) {
        result = "Verbosity";
      } else if (NameComparer.Compare(name, "ZeroDatesToNull") == 0 || NameComparer.Compare(name, "Zero Dates To Null") == 0) {
        result = "Zero Dates To Null";
      }

      // The result is either one of the 32 display names or the initial empty string.
      return result;
    }

    /// <summary>
    /// Fills in every setting the table lacks, writing the current field value as text and leaving
    /// existing keys untouched, so values the caller supplied take precedence. The values written
    /// are whatever the fields hold at call time, which equal the defaults only if nothing has
    /// changed them since ResetDefaults. Booleans are written with bool.ToString, giving "True" or
    /// "False", and Int32 fields as decimal text.
    /// </summary>
    public override void AddMissingDefaults(PropertyTable properties) {
      // The presence test uses ToLookupKey while the write uses ToKeyName on the same compact
      // name. The two must yield keys the table treats as one entry, or the key written here would
      // not be found by this test on the next call.
      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("AllowUserVariables"))) {
        // ToString on a string field returns the string itself, so text settings are copied as
        // they are; an empty field still creates the key with an empty value.
        properties.Set(PropertyKeys.ToKeyName("AllowUserVariables"), this.allowUserVariables.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("AuthScheme"))) {
        properties.Set(PropertyKeys.ToKeyName("AuthScheme"), this.authScheme.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("AzureTenant"))) {
        properties.Set(PropertyKeys.ToKeyName("AzureTenant"), this.azureTenant.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("BrowsableSchemas"))) {
        properties.Set(PropertyKeys.ToKeyName("BrowsableSchemas"), this.browsableSchemas.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("Database"))) {
        properties.Set(PropertyKeys.ToKeyName("Database"), this.database.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("Domain"))) {
        properties.Set(PropertyKeys.ToKeyName("Domain"), this.domain.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("MaxRows"))) {
        // maxRows is written as signed text, so the default produces "-1" and a limit of 0
        // produces "0".
        properties.Set(PropertyKeys.ToKeyName("MaxRows"), this.maxRows.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("NTLMVersion"))) {
        properties.Set(PropertyKeys.ToKeyName("NTLMVersion"), this.ntlmVersion.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("OAuthClientId"))) {
        properties.Set(PropertyKeys.ToKeyName("OAuthClientId"), this.oauthClientId.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("OAuthClientSecret"))) {
        properties.Set(PropertyKeys.ToKeyName("OAuthClientSecret"), this.oauthClientSecret.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("Password"))) {
        properties.Set(PropertyKeys.ToKeyName("Password"), this.password.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("Port"))) {
        properties.Set(PropertyKeys.ToKeyName("Port"), this.port.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("ReplaceInvalidDatesWithNull"))) {
        // Booleans produce "True" or "False" with a capital first letter, which Convert.ToBoolean
        // in TrySetValue reads back unchanged.
        properties.Set(PropertyKeys.ToKeyName("ReplaceInvalidDatesWithNull"), this.replaceInvalidDatesWithNull.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("Server"))) {
        properties.Set(PropertyKeys.ToKeyName("Server"), this.server.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("ServerTimeZone"))) {
        properties.Set(PropertyKeys.ToKeyName("ServerTimeZone"), this.serverTimeZone.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHAuthMode"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHAuthMode"), this.sshAuthMode.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHClientCert"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHClientCert"), this.sshClientCert.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHClientCertPassword"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHClientCertPassword"), this.sshClientCertPassword.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHClientCertSubject"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHClientCertSubject"), this.sshClientCertSubject.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHClientCertType"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHClientCertType"), this.sshClientCertType.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHPassword"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHPassword"), this.sshPassword.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHPort"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHPort"), this.sshPort.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHServer"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHServer"), this.sshServer.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHServerFingerprint"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHServerFingerprint"), this.sshServerFingerprint.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSHUser"))) {
        properties.Set(PropertyKeys.ToKeyName("SSHUser"), this.sshUser.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("SSLServerCert"))) {
        properties.Set(PropertyKeys.ToKeyName("SSLServerCert"), this.sslServerCert.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("Timeout"))) {
        // The timeout is written as decimal text, "30" by default.
        properties.Set(PropertyKeys.ToKeyName("Timeout"), this.timeout.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("User"))) {
        properties.Set(PropertyKeys.ToKeyName("User"), this.user.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("UseSSH"))) {
        properties.Set(PropertyKeys.ToKeyName("UseSSH"), this.useSSH.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("UseSSL"))) {
        // After ResetDefaults this writes "True" for UseSSL, the only Boolean entry that starts
        // true.
        properties.Set(PropertyKeys.ToKeyName("UseSSL"), this.useSSL.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("Verbosity"))) {
        properties.Set(PropertyKeys.ToKeyName("Verbosity"), this.verbosity.ToString());
      }

      if (!properties.ContainsKey(PropertyKeys.ToLookupKey("ZeroDatesToNull"))) {
        // This last check covers ZeroDatesToNull. A setting added elsewhere in this class gets no
        // entry in the table unless a matching check is added to this sequence.
        properties.Set(PropertyKeys.ToKeyName("ZeroDatesToNull"), this.zeroDatesToNull.ToString());
      }
    }
  }
}
