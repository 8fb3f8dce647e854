/*
 * Declares the private fields that hold one connection's settings: switches as bool, maxRows and
 * timeout as int, and every other setting, ports included, as string.
 */
namespace EvdeFen.MariaDB {
  /// <summary>
  /// The settings MariaDBConnectionProperties keeps (its other file holds only the methods that
  /// read and write them; ResetDefaults gives their starting values).
  /// </summary>
  internal sealed partial class MariaDBConnectionProperties {
    private bool allowUserVariables;
    private string authScheme;
    private string azureTenant;
    private string browsableSchemas;
    private string database;
    private string domain;
    private int maxRows;
    private string ntlmVersion;
    private string oauthClientId;
    private string oauthClientSecret;
    private string password;
    /// <summary>
    /// The port is kept as text, as sshPort is, so any value given is stored without being parsed
    /// as a number.
    /// </summary>
    private string port;
    private bool replaceInvalidDatesWithNull;
    private string server;
    private string serverTimeZone;
    private string sshAuthMode;
    private string sshClientCert;
    private string sshClientCertPassword;
    private string sshClientCertSubject;
    private string sshClientCertType;
    private string sshPassword;
    private string sshPort;
    private string sshServer;
    private string sshServerFingerprint;
    private string sshUser;
    private string sslServerCert;
    private int timeout;
    private string user;
    private bool useSSH;
    private bool useSSL;
    private string verbosity;
    private bool zeroDatesToNull;
  }
}
