/*
 * Provides token providers for connections whose authscheme property Wr.Oy matches against the two
 * Cognito scheme names. Each provider obtains tokens through Vtn and stores them in the
 * _accessToken, _idToken and _refreshToken connection properties. It also writes tokens.z() under
 * credentialsexpiresin, along with a combined token string, to the context output. Bs yields a
 * provider built with refresh false, and BI one built with refresh true.
 */
namespace sr240k 
{ 
  internal class CognitoTokenProviderFactory : OVb 
  { 
    public IV Bs() 
    { 
      IV provider = new CognitoTokenProviderFactory.CognitoTokenProvider(); 
      return provider; 
    } 

    public IV BI() 
    { 
      IV provider = new CognitoTokenProviderFactory.CognitoTokenProvider(true); 
      return provider; 
    } 

    public bool Fr(EvdeFen.Sql.IDataConnection connection) 
    { 
      string[] schemes = new string[2]; 
      schemes[0] = "AwsCognitoBasic"; 
      schemes[1] = "AwsCognitoSrp"; 
      bool matches = Wr.Oy(schemes, connection.GetConnectionProperty("authscheme")); 
      return matches; 
    } 

    private sealed class CognitoTokenProvider : IV 
    { 
      private readonly bool refresh; 
      public CognitoTokenProvider() 
      { 
        this.refresh = false; 
      } 

      public CognitoTokenProvider(bool refresh) 
      { 
        this.refresh = refresh; 
      } 

      public void jW(qrJ context) 
      { 
        rr connection = (rr) context.kr("connection"); 
        Vtn tokens = new Vtn(connection); 
        // With refresh false, tokens.O runs; with refresh true, tokens.P runs. Everything after
        // this reads the same Vtn getters in either case.
        bool initial = !this.refresh; 
        if (!initial) 
        { 
          tokens.P(); 
        } 
        else 
          tokens.O(); 
        connection.SetConnectionProperty("_accessToken", tokens.w()); 
        connection.SetConnectionProperty("_idToken", tokens.OF()); 
        connection.SetConnectionProperty("_refreshToken", tokens.OO()); 
        context.Xk().Ay("credentialsexpiresin", tokens.z()); 
        qED output = context.Xk(); 
        string key = "credentialstoken"; 
        string format = "_accessToken={0};_idToken={1};_refreshToken={2};"; 
        string[] values = new string[3]; 
        values[0] = tokens.w(); 
        values[1] = tokens.OF(); 
        values[2] = tokens.OO(); 
        // The three tokens are joined into one semicolon-separated string whose keys match the
        // connection property names set above.
        output.Ay(key, Wr.UU(format, values)); 
        context.Xs(); 
      } 

      /// <summary>
      /// FX always returns null.
      /// </summary>
      public string FX() 
      { 
        string result = null; 
        return result; 
      } 
    } 
  } 
} 
