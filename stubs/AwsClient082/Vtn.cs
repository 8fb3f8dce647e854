// Stand-in for the AWS Cognito user-pool client of part 082's AWS library (no AWS service can be reached here).
using System;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// The Cognito user-pool tokens of a connection: O signs in (with the connection's user and
  /// password, by the basic or the SRP flow), P renews the tokens with the refresh token; w, OF and
  /// OO give the access, id and refresh tokens, z their lifetime in seconds. No AWS service can be
  /// reached in this build: signing in and renewing are refused with an error, and nothing is sent.
  /// </summary>
  public sealed class Vtn {
    public const string NotAvailable = "AWS Cognito sign-in is not available in this build: no request is sent to the Cognito user pool, so no tokens can be had.";

    private string accessToken = "";
    private string idToken = "";
    private string refreshToken = "";
    private string expiresIn = "";

    /// <summary>The tokens of this connection (none until a sign-in, which this build refuses).</summary>
    public Vtn(IDataConnection connection) {
    }

    /// <summary>Signs in: refused.</summary>
    public void O() {
      throw new InvalidOperationException(NotAvailable);
    }

    /// <summary>Renews the tokens: refused.</summary>
    public void P() {
      throw new InvalidOperationException(NotAvailable);
    }

    public string w() { return accessToken; }
    public string OF() { return idToken; }
    public string OO() { return refreshToken; }
    public string z() { return expiresIn; }
  }
}
