/*
 * Adapts an nlJ object held in fbw to a set of typed setters and relays its callbacks to an
 * optional Trr listener. The constructor creates nlJ with the wrapper and an owner, the wrapper
 * itself when none is given, and writes starting values. Several of those values go through the
 * same members that later setters use. The string setters for proxy type, auth method, cache
 * policy and storage provider check the text, match it case-insensitively to an integer code, and
 * pass that code to the matching *Code setter. Every setter, as well as ProcessValue and
 * GetStatus, rethrows RequestException as ClientException, but GetSessionBytes lets it through.
 * All fbw-based methods need fbw to be non-null, so none may be called after Dispose.
 */
using System;
using FacebookConnector;
using nbP;
namespace FacebookConnector {

internal partial class ConnectionWrapper                        :nlr, nbO, IRequestCallback, System.IDisposable {
	/// <summary>
	/// Optional target for the On* relays; when it is null, every relay does nothing.
	/// </summary>
	private             Trr                                                 listener   ;

																				/// <summary>
																				/// Chains with a null listener and a null owner.
																				/// </summary>
																				public                          ConnectionWrapper() : this((Trr)null)       {                                           }
																				public                          ConnectionWrapper(Trr listener) : this(listener, null)       {
																				                                }
																				/// <summary>
																				/// A null owner falls back to this, so nlJ always
																				/// receives a non-null owner.
																				/// </summary>
																				public                          ConnectionWrapper(Trr listener, object owner)        {
																					// fbw starts out null. If nlJ's constructor throws
																					// RequestException, the field keeps that null and
																					// Dispose skips it.
																					fbw                     =   null                                    ;

																					this.listener           =   null                                    ;

																					this.listener           =   listener                                ;
																					// A RequestException anywhere in this block is
																					// caught and dropped. The remaining starting values
																					// are then skipped, and construction still succeeds.
																					try           {
																					fbw                     =   new nlJ(this, owner ?? this)            ;
																					fbw.K("")                                                           ;
																					// T is called twice with 0. The second call, through
																					// the nyZ cast on the next line, binds to the T that
																					// nyZ exposes, which can be a different member from
																					// this one.
																					fbw.T(0)                                                            ;
																					// q is the member that SetUser writes; it starts as
																					// an empty string.
																					fbw.q("")                                                           ;
																					((nyZ)fbw).T(0)                                                     ;
																					fbw.aH(0)                                                           ;
																					fbw.G("")                                                           ;
																					// K(bool) is what SetUseSsl sets, so its starting
																					// value is false. The K("") call above is a separate
																					// string overload.
																					fbw.K(false)                                                        ;
																					// XJ is the member SetRegion writes, and "us-east-1"
																					// is its starting value.
																					fbw.XJ("us-east-1")                                                 ;
																					fbw.Xs("")                                                          ;
																					// lB is the member SetTimeout writes, and 60 is its
																					// starting value.
																					fbw.lB(60)                                                          ;
																				                                }catch(RequestException){                                                 }
																				                                }

																				/// <summary>
																				/// Disposes fbw once and nulls it, so repeated calls
																				/// are harmless. After this, every fbw-based method
																				/// would dereference null.
																				/// </summary>
																				public                          void                        Dispose()       {
																					bool isDisposed             =   fbw == null                             ;
																					if (!isDisposed)                                                        {
																					fbw.Dispose()                                                       ;
																					fbw                     =   null                                    ;
																					}
																				                                }
																				/// <summary>
																				/// Overwrites the empty value the constructor gave q.
																				/// A RequestException comes back as ClientException.
																				/// </summary>
																				public                          void                        SetUser(string value)     {
																					try           {
																					fbw.q(value)                                                        ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				                                }
																				/// <summary>
																				/// Writes a raw code through the object that fbw.em()
																				/// returns. SetProxyType is the checked way to reach
																				/// it, and the server, user, port and password
																				/// setters below go through em() as well.
																				/// </summary>
																				public                          void                        SetProxyTypeCode(int value)        {
																					try           {
																					fbw.em().y(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				                                }
																				/// <summary>
																				/// The value is upper-cased before matching, so any
																				/// letter case is accepted: "socks4a" becomes
																				/// "SOCKS4A" and sends 10 to SetProxyTypeCode. A null
																				/// or unmatched value throws RequestException inside
																				/// the try, and the catch turns it into
																				/// ClientException.
																				/// </summary>
																				public                          void                        SetProxyType(string value)     {
																				try           {
																					bool  hasValue = value != null                                      ;
																					if (!hasValue)   {
																						throw new RequestException("The Enum string value can't be null.");
																					}                                                                       ;

																					switch (value.ToUpper()) {
																						// The codes are not consecutive: SOCKS4A maps to 10,
																						// and the other names map to 0 through 3.
																						case "NONE":      SetProxyTypeCode(0)                               ; break;
																						// Here TUNNEL yields proxy code 1. SetCachePolicy
																						// also accepts TUNNEL, but maps it to 3.
																						case "TUNNEL":    SetProxyTypeCode(1)                               ; break;
																						case "SOCKS4":    SetProxyTypeCode(2)                               ; break;
																						case "SOCKS5":    SetProxyTypeCode(3)                               ; break;
																						case "SOCKS4A":   SetProxyTypeCode(10)                              ; break;
																						default:        throw new RequestException("The Enum string value '" + value + "' is invalid.");
																					}
																				}catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				}
																				/// <summary>
																				/// This and the next three setters each write one
																				/// em() member with the value unchanged; they differ
																				/// only in which member they call.
																				/// </summary>
																				public                          void                        SetProxyServer(string value)     {
																				try           {
																					fbw.em().v(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				public                          void                        SetProxyUser(string value)     {
																				try           {
																					fbw.em().H(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// The port is passed on without any range check at
																				/// this level.
																				/// </summary>
																				public                          void                        SetProxyPort(int value)        {
																				try           {
																					fbw.em().D(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				public                          void                        SetProxyPassword(string value)     {
																				try           {
																					fbw.em().p(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				                                }
																				/// <summary>
																				/// Returns what fbw.e() yields without a try block,
																				/// so a RequestException is not converted here.
																				/// SetSessionBytes is the matching writer, and it
																				/// goes through XK.
																				/// </summary>
																				public           byte[] GetSessionBytes() {
																					byte[] result         = fbw.e();
																					return result;
																				} 
																				/// <summary>
																				/// The array reference goes to fbw.XK as given;
																				/// nothing here checks it for null or length.
																				/// </summary>
																				public                          void                        SetSessionBytes(byte[] value)     {
																				try           {
																					fbw.XK(value)                                                       ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Replaces the false that the constructor set
																				/// through the same K(bool) member.
																				/// </summary>
																				public                          void                        SetUseSsl(bool value)       {
																				try           {
																					fbw.K(value)                                                        ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// The auth setters all go through the object that
																				/// fbw.Rj() returns. This one takes the raw code that
																				/// SetAuthMethod computes.
																				/// </summary>
																				public                          void                        SetAuthMethodCode(int value)        {
																				try           {
																					fbw.Rj().r(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Matching is case-insensitive after ToUpper, so
																				/// "ntlm" gives 4 and "Negotiate" gives 5. A null or
																				/// unknown string ends up as ClientException.
																				/// </summary>
																				public                          void                        SetAuthMethod(string value)     {
																				try           {
																				    bool hasValue = value != null                                       ;
																					if (!hasValue)   {
																						throw new RequestException("The Enum string value can't be null.");
																					}                                                                       ;

																					switch (value.ToUpper()) {
																						case "BASIC":   SetAuthMethodCode(0)                                ; break;
																						case "DIGEST":  SetAuthMethodCode(1)                                ; break;
																						case "PROPRIETARY":   SetAuthMethodCode(2)                          ; break;
																						case "NONE":      SetAuthMethodCode(3)                              ; break;
																						case "NTLM": SetAuthMethodCode(4)                                   ; break;
																						case "NEGOTIATE": SetAuthMethodCode(5)                              ; break;
																						default:        throw new RequestException("The Enum string value '" + value + "' is invalid.");
																					}
																				}catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				public                          void                        SetAuthEnabled(bool value)       {
																				try           {
																					fbw.Rj().i(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				public                          void                        SetAuthUsername(string value)     {
																				try           {
																					fbw.Rj().N(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Passes the integer through unchecked; no range is
																				/// enforced at this level.
																				/// </summary>
																				public                          void                        SetAuthLevel(int value)        {
																				try           {
																					fbw.Rj().q(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				public                          void                        SetAuthRealm(string value)     {
																				try           {
																					fbw.Rj().G(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Also goes through Rj(), to member D, and takes the
																				/// code that SetCachePolicy computes.
																				/// </summary>
																				public                          void                        SetCachePolicyCode(int value)       {
																				try           {
																					fbw.Rj().D(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Maps AUTOMATIC, ALWAYS, NEVER and TUNNEL to 0
																				/// through 3 in any letter case, so "never" gives 2.
																				/// Null and unknown names throw and are converted
																				/// like the other enum setters.
																				/// </summary>
																				public void SetCachePolicy(string value)       {
																					try           {
																						bool hasValue = value != null                                   ;
																						if (!hasValue)   {
																							throw new RequestException("The Enum string value can't be null.");
																						}                                                                       ;

																					switch (value.ToUpper()) {
																						case "AUTOMATIC":   SetCachePolicyCode(0)                           ; break;
																						case "ALWAYS":  SetCachePolicyCode(1)                               ; break;
																						case "NEVER":   SetCachePolicyCode(2)                               ; break;
																						case "TUNNEL":      SetCachePolicyCode(3)                           ; break;
																						default:        throw new RequestException("The Enum string value '" + value + "' is invalid.");
																					}
																				}catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Writes the domain through Rj().T, the same path
																				/// the other auth setters use.
																				/// </summary>
																				public void SetAuthDomain(string value)       {
																				try           {
																					fbw.Rj().T(value)                                                   ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Replaces the "us-east-1" starting value that the
																				/// constructor set.
																				/// </summary>
																				public                          void                        SetRegion(string value)    {
																				try           {
																					fbw.XJ(value)                                                       ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Sends the raw provider code straight to fbw.Xq
																				/// without checking it; SetStorageProvider is the
																				/// checked path.
																				/// </summary>
																				public                          void                        SetStorageProviderCode(int value)       {
																				try           {
																					fbw.Xq(value)                                                       ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Names map to 0 through 9 in the order listed, and
																				/// CUSTOM jumps to 255. For example, "wasabi"
																				/// upper-cases to WASABI and sends 3.
																				/// </summary>
																				public void SetStorageProvider(string value)   {
																				    try           {
																						bool hasValue = value != null                                   ;
																						if (!hasValue)   {
																							throw new RequestException("The Enum string value can't be null.");
																						}                                                                       ;

																					switch (value.ToUpper()) {
																						case "AMAZON_S3":   SetStorageProviderCode(0)                       ; break;
																						case "DIGITAL_OCEAN":    SetStorageProviderCode(1)                  ; break;
																						case "GOOGLE_STORAGE":    SetStorageProviderCode(2)                 ; break;
																						case "WASABI":    SetStorageProviderCode(3)                         ; break;
																						case "BACKBLAZE_B2":    SetStorageProviderCode(4)                   ; break;
																						case "HUAWEI":    SetStorageProviderCode(5)                         ; break;
																						case "ALIBABA":    SetStorageProviderCode(6)                        ; break;
																						case "IBM":    SetStorageProviderCode(7)                            ; break;
																						case "ORACLE":    SetStorageProviderCode(8)                         ; break;
																						case "LINODE":    SetStorageProviderCode(9)                         ; break;
																						case "CUSTOM":    SetStorageProviderCode(255)                       ; break;

																						default:        throw new RequestException("The Enum string value '" + value + "' is invalid.");
																					}
																				}catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Replaces the starting value of 60 that the
																				/// constructor set through the same lB member.
																				/// </summary>
																				public                          void                        SetTimeout(int value)       {
																				try           {
																					fbw.lB(value)                                                       ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Calls w through the IUrlResolver view of fbw, so
																				/// fbw's object must implement that interface.
																				/// Otherwise the cast throws InvalidCastException,
																				/// which this catch does not convert.
																				/// </summary>
																				public string ProcessValue(string value) {
																				try           {
																					string result         = ((IUrlResolver)fbw).w(value);
																					return result;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Hands the endpoint to fbw.XB; only
																				/// RequestException is converted.
																				/// </summary>
																				public void SetEndpoint(string value)   {
																				try           {
																					fbw.XB(value)                                                       ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Unlike the other getters in this file, it wraps a
																				/// RequestException from fbw.Px in ClientException.
																				/// </summary>
																				public string GetStatus() {
																				try           {
																					string result         = fbw.Px();
																					return result;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Writes the profile name through fbw.XD; failures
																				/// surface as ClientException.
																				/// </summary>
																				public                          void                        SetProfileName(string value)    {
																				try           {
																					fbw.XD(value)                                                       ;
																				}catch                                      (RequestException ex){
																				throw new ClientException(ex);
																				                                                    }
																				                                }
																				/// <summary>
																				/// Relays the four strings to listener.hI in the same
																				/// order. Each On* method below follows the same
																				/// null-guarded forwarding.
																				/// </summary>
																				public           virtual void OnHostChanged(string first, string second, string third, string fourth) {
																					bool hasListener = listener != null                                 ;
																					if (hasListener)                                                        {
																					listener.hI(first, second, third, fourth)                           ;
																					}
																				}
																				/// <summary>
																				/// Forwards the code to listener.Bs when a listener
																				/// exists.
																				/// </summary>
																				public           virtual void OnCodeChanged(int code) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.Bs(code)                                                   ;
																					}
																				}
																				/// <summary>
																				/// Passes the code and message to listener.Jd, in
																				/// that order.
																				/// </summary>
																				public           virtual void OnMessageChanged(int code, string message) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.Jd(code, message)                                          ;
																					}
																				}
																				/// <summary>
																				/// The flags array is a reference type, so any change
																				/// the listener makes to its elements is visible to
																				/// whoever passed the array in.
																				/// </summary>
																				public           virtual void OnFlagsChanged(int first, int second, bool[] flags) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.cV(first, second, flags)                                   ;
																					}
																				}
																				/// <summary>
																				/// Forwards the two strings to listener.JU without
																				/// reordering.
																				/// </summary>
																				public           virtual void OnPairChanged(string first, string second) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.JU(first, second)                                          ;
																					}
																				}
																				/// <summary>
																				/// The integer comes first and the two strings
																				/// follow, matching listener.cO's parameter order.
																				/// </summary>
																				public           virtual void OnTripleChanged(int code, string first, string second) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.cO(code, first, second)                                    ;
																					}
																				}
																				/// <summary>
																				/// Passes the name and value to listener.JE.
																				/// </summary>
																				public           virtual void OnValueChanged(string name, string value) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.JE(name, value)                                            ;
																					}
																				}
																				/// <summary>
																				/// An eleven-argument relay to listener.n. The long
																				/// is fourth and the two bools come last, so changing
																				/// either signature means changing both to keep the
																				/// positions aligned.
																				/// </summary>
																				public           virtual void OnConfigChanged(string first, string second, string third, long fourth, string fifth, string sixth, string seventh, string eighth, string ninth, bool tenth, bool eleventh) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.n(first, second, third, fourth, fifth, sixth, seventh, eighth, ninth, tenth, eleventh);
																					}
																				}
																				/// <summary>
																				/// Relays to listener.c with the long in fourth
																				/// position, exactly as received.
																				/// </summary>
																				public           virtual void OnSettingsChanged(int code, string first, string second, long third, string fourth, string fifth, string sixth) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.c(code, first, second, third, fourth, fifth, sixth)        ;
																					}
																				}
																				/// <summary>
																				/// Forwards both strings to listener.JW.
																				/// </summary>
																				public           virtual void OnNameChanged(string first, string second) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.JW(first, second)                                          ;
																					}
																				}
																				/// <summary>
																				/// The two long values and the trailing int go to
																				/// listener.hf unchanged.
																				/// </summary>
																				public           virtual void OnCountersChanged(int code, long first, long second, int third) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.hf(code, first, second, third)                             ;
																					}
																				}
																				/// <summary>
																				/// data and flags are array references handed
																				/// straight to listener.R; this method makes no copy
																				/// of them.
																				/// </summary>
																				public           virtual void OnDataReceived(byte[] data, string first, string second, string third, bool[] flags) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.R(data, first, second, third, flags)                       ;
																					}
																				}
																				/// <summary>
																				/// Passes the message text to listener.BI.
																				/// </summary>
																				public           virtual void OnMessageReceived(string message) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.BI(message)                                                ;
																					}
																				}
																				/// <summary>
																				/// Forwards the status integer to listener.Bf.
																				/// </summary>
																				public           virtual void OnStatusChanged(int status) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.Bf(status)                                                 ;
																					}
																				}
																				/// <summary>
																				/// Forwards code, offset, length and data unchanged;
																				/// nothing here checks that offset and length fit
																				/// within data.
																				/// </summary>
																				public           virtual void OnBlockReceived(int code, long offset, int length, byte[] data) {
																					bool hasListener      = listener != null                                ;
																					if (hasListener)                                                        {
																					listener.hR(code, offset, length, data)                             ;
																					}
																				}
	}
}
