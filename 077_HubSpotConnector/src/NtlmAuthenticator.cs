/*
 * Builds the client side of an NTLM exchange on top of an NtlmTokenProvider. CreateNegotiateToken
 * makes the first message. The server's reply comes in through SetChallengeToken, and
 * CreateResponseToken turns it into the final message. Tokens and credentials are kept in
 * DataBuffer fields. Two Config switches control Base64: EncodeToken encodes tokens on the way
 * out, and DecodeToken decodes the challenge on the way in. The state field is 1 between the
 * negotiate and response steps and 0 otherwise, and the platform API setting cannot be changed
 * while it is 1.
 */
namespace HubSpotConnector
{
   internal sealed class NtlmAuthenticator : EmptyBytes
   {
      private NtlmTokenProvider provider;
      private bool encodeToken;
      private bool decodeToken;
      private bool usePlatformApi;
      /// <summary>
      /// 0 when idle. CreateNegotiateToken sets it to 1, and it goes back to 0 through
      /// CreateResponseToken or ClearTokens.
      /// </summary>
      private int state;
      private NtlmEventSink owner;
      private DataBuffer user = new DataBuffer();
      private DataBuffer password = new DataBuffer();
      private DataBuffer responseToken = new DataBuffer();
      private DataBuffer challengeToken = new DataBuffer();
      private DataBuffer negotiateToken = new DataBuffer();
      /// <summary>
      /// One scratch buffer is shared by all three token getters, and each getter that encodes
      /// overwrites it with its own Base64 output.
      /// </summary>
      private DataBuffer encodedBuffer = new DataBuffer();
      public NtlmAuthenticator(object events, object config) : base(config)
      {
         if (events is NtlmEventSink)
         {
            this.owner = (NtlmEventSink)events;
         }
         this.provider = new NtlmTokenProvider(false);
         // ClearTokens runs first so that state is 0, which keeps the busy check in
         // SetUsePlatformApi from firing during construction.
         this.ClearTokens();
         this.encodeToken = true;
         this.decodeToken = true;
         this.usePlatformApi = false;
         this.SetUsePlatformApi(this.usePlatformApi);
      }
      public void SetUser(string value)
      {
         this.user.SetText(value);
      }
      public string GetUser()
      {
         string result = this.user.GetText();
         return result;
      }
      public void SetPassword(string value)
      {
         this.password.SetText(value);
      }
      public string GetPassword()
      {
         string result = this.password.GetText();
         return result;
      }
      public void SetNtlmVersion(int version)
      {
         // Only 1 selects version 1; any other value, such as 0 or 3, selects version 2.
         if (version == 1)
         {
            this.provider.SetVersion2(false);
         }
         else
         {
            this.provider.SetVersion2(true);
         }
      }
      public int GetNtlmVersion()
      {
         int result = this.provider.IsVersion2() ? 2 : 1;
         return result;
      }
      public byte[] GetResponseToken()
      {
         byte[] result;
         // With EncodeToken on, the raw response bytes are Base64-encoded into encodedBuffer and
         // those bytes are returned instead of the raw token.
         if (this.encodeToken)
         {
            this.encodedBuffer.SetBytes(BinaryConverter.ToBase64(this.responseToken.GetBytes(), false));
            result = this.encodedBuffer.GetBytes();
         }
         else
         {
            result = this.responseToken.GetBytes();
         }
         return result;
      }
      public void SetChallengeToken(byte[] value)
      {
         this.challengeToken.SetBytes(value);
         // With DecodeToken on, the input is treated as Base64 and decoded in place, so
         // challengeToken holds raw bytes. GetChallengeToken re-encodes them only when EncodeToken
         // is on.
         if (this.decodeToken)
         {
            this.challengeToken.DecodeBase64();
         }
      }
      public byte[] GetChallengeToken()
      {
         byte[] result;
         if (this.encodeToken)
         {
            this.encodedBuffer.SetBytes(BinaryConverter.ToBase64(this.challengeToken.GetBytes(), false));
            result = this.encodedBuffer.GetBytes();
         }
         else
         {
            result = this.challengeToken.GetBytes();
         }
         return result;
      }
      public byte[] GetNegotiateToken()
      {
         byte[] result;
         if (this.encodeToken)
         {
            this.encodedBuffer.SetBytes(BinaryConverter.ToBase64(this.negotiateToken.GetBytes(), false));
            result = this.encodedBuffer.GetBytes();
         }
         else
         {
            result = this.negotiateToken.GetBytes();
         }
         return result;
      }
      public void SetUsePlatformApi(bool value)
      {
         // Changing the setting during an exchange (state 1) throws 101. Setting the same value
         // again is accepted in any state.
         if (this.state != 0 && this.usePlatformApi != value)
         {
            throw new AuthMechanismException(101, "Component is busy.");
         }
         this.usePlatformApi = value;
         this.provider.SetUsePlatformApi(this.usePlatformApi);
      }
      public Certificate GetCertificate()
      {
         Certificate result = this.provider.GetCertificate();
         return result;
      }
      public void SetCertificate(Certificate value)
      {
         // A null certificate only turns certificate use off; the certificate set earlier stays in
         // the provider.
         if (value != null)
         {
            this.provider.SetCertificate(value);
            this.provider.SetUseCertificate(true);
         }
         else
         {
            this.provider.SetUseCertificate(false);
         }
      }
      public void CreateNegotiateToken()
      {
         // This is the same BuildMessage call as the response step, but with EmptyBytes.Value in
         // place of a challenge. No credential check happens here.
         this.negotiateToken.SetBytes(this.provider.BuildMessage("NTLM", this.user.GetText(), "", this.password.GetText(), "", EmptyBytes.Value, (object)null));
         this.state = 1;
      }
      public void CreateResponseToken()
      {
         // A zero-length challenge throws 103 before the credentials are checked.
         if (this.challengeToken.Length() <= 0)
         {
            throw new AuthMechanismException(103, "ChallengeToken must be specified.");
         }
         // Credentials are required only when user and password are both empty and the platform
         // API is off. A user with an empty password passes.
         if (this.user.Length() <= 0 && this.password.Length() <= 0 && !this.usePlatformApi)
         {
            throw new AuthMechanismException(102, "User and password must be specified.");
         }
         this.responseToken.SetBytes(this.provider.BuildMessage("NTLM", this.user.GetText(), "", this.password.GetText(), "", this.challengeToken.GetBytes(), (object)null));
         // Finishing the response ends the exchange, so SetUsePlatformApi may change the setting
         // again.
         this.state = 0;
      }
      public void ResetState()
      {
         // Clears the credentials as well as the tokens, so SetUser and SetPassword must be called
         // again before the next exchange.
         this.ClearTokens();
      }
      protected internal override string Config(ConfigRequest request)
      {
         string result;
         if (request.IsProperty("UsePlatformNTLMAPI"))
         {
            if (request.IsGet())
            {
               result = (this.usePlatformApi ? "True" : "False");
            }
            else
            {
                // Turning the platform API on outside Windows throws 702. Turning it off is
                // allowed on every platform, subject to the busy check in SetUsePlatformApi.
                if (!EmptyBytes.IsWindowsPlatform() && request.GetBoolValue())
                {
                    throw new AuthMechanismException(702, "UsePlatformNTLMAPI is not supported on this operating system.");
                }
                this.SetUsePlatformApi(request.GetBoolValue());
               result = "";
            }
         }
         else if (request.IsProperty("Workstation"))
         {
            if (request.IsGet())
            {
               result = this.provider.GetWorkstation();
            }
            else
            {
               this.provider.SetWorkstation(request.GetValue());
               result = "";
            }
         }
         else if (request.IsProperty("EncodeToken"))
         {
            if (request.IsGet())
            {
               result = (this.encodeToken ? "True" : "False");
            }
            else
            {
               this.encodeToken = request.GetBoolValue();
               result = "";
            }
         }
         else if (request.IsProperty("DecodeToken"))
         {
            if (request.IsGet())
            {
               result = (this.decodeToken ? "True" : "False");
            }
            else
            {
               this.decodeToken = request.GetBoolValue();
               result = "";
            }
         }
         else if (request.IsProperty(""))
         {
            if (request.IsGet())
            {
               result = (this.provider.IsOptionEnabled() ? "True" : "False");
            }
            else
            {
               this.provider.SetOptionEnabled(request.GetBoolValue());
               result = "";
            }
         }
         else if (request.IsProperty("CurrentNTLMUser") && request.IsGet())
         {
            result = (this.provider == null) ? "" : this.provider.GetCurrentUser();
         }
         else
         {
            // Anything not handled above falls through to the base class, including an attempt to
            // set CurrentNTLMUser.
            result = base.Config(request);
         }
         return result;
      }
      private void ClearTokens()
      {
         this.user.Clear();
         this.password.Clear();
         this.negotiateToken.Clear();
         this.challengeToken.Clear();
         this.responseToken.Clear();
         this.encodedBuffer.Clear();
         this.state = 0;
      }
   }

}
