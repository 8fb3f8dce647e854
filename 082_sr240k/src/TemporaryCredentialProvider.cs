/*
 * Provides credential providers for connections that VKt.v accepts, while BI supplies none. Ei
 * passes context.Xh() and its credentials set to Wr.lU, marks the set UseOriginalCredentials and
 * hands it to VKt.w. It then calls VKt.K unless connection.DW reports BypassTemporaryCreds as
 * true.
 */
namespace sr240k 
{ 
  internal class TemporaryCredentialProvider : OVb 
  { 
    public IV Bs() 
    { 
      IV provider = new TemporaryCredentialProvider.Ei(); 
      return provider; 
    } 

    public IV BI() 
    { 
      IV provider = null; 
      return provider; 
    } 

    public bool Fr(EvdeFen.Sql.IDataConnection connection) 
    { 
      bool result = VKt.v((rr) connection); 
      return result; 
    } 

    public sealed class Ei : IV 
    { 
      public void jW(qrJ context) 
      { 
        rr connection = (rr) context.kr("connection"); 
        qED credentials = context.XI(); 
        Wr.lU(context.Xh(), credentials, false); 
        credentials.Ay("UseOriginalCredentials", "true"); 
        VKt.w(credentials, connection); 
        bool bypassTemporaryCreds = connection.DW("BypassTemporaryCreds", false); 
        if (!bypassTemporaryCreds) 
        { 
          VKt.K(context, connection, credentials); 
        } 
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
