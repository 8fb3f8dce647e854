/*
 * Wraps an nlb engine, exposes two calls that read or transform values, and relays three callbacks
 * to an optional CTP listener. The constructor builds nlb with the wrapper and an owner, the
 * wrapper itself when none is given, then writes starting values that include the strings "3DES"
 * and "SHA256" and an empty byte array. TransformValue converts a RequestException to
 * ClientException, but GetEncryptedValue does not. Dispose nulls engine, after which neither call
 * may be used.
 */
using System;
using FacebookConnector;
using nbY;

namespace FacebookConnector {

/// <summary>
/// The three On* members are virtual, so a subclass can change any relay on its own.
/// </summary>
internal class CryptoWrapper                                    :nbm,      System.IDisposable {
	public                          CryptoWrapper() : this((CTP)null)           {                                           }
																				public                          CryptoWrapper(CTP listener) : this(listener, null)       {
																				                                }
	private             nlb                                                 engine   =null;
	private             CTP                                                 listener =null;
																				/// <summary>
																				/// A RequestException from any setup step is
																				/// swallowed, and the steps after it are not applied.
																				/// If nlb's constructor is the step that throws,
																				/// engine stays null.
																				/// </summary>
																				public                          CryptoWrapper(CTP listener, object owner)        {
																					this.listener           =   listener                                ;
																					try           {
																					engine                  =   new nlb(this, owner ?? this)            ;
																					engine.a(true)                                                      ;
																					engine.e("3DES")                                                    ;
																					engine.u(true)                                                      ;
																					engine.b(false)                                                     ;
																					engine.N(false)                                                     ;
																				    engine.Xd("")                                                       ;
																					// XW receives a zero-length array, not null.
																					engine.XW(new byte[0])                                              ;
																					engine.Xa("")                                                       ;
																					engine.Xs("")                                                       ;
																					engine.y(true)                                                      ;
																				    engine.Xl("SHA256")                                                 ;
																					engine.XQ(false)                                                    ;
																					engine.XJ(false)                                                    ;
																				                                }catch(RequestException){                                                 }
																				                                }

																				/// <summary>
																				/// Disposes engine once and nulls it, so a second
																				/// call does nothing.
																				/// </summary>
																				public                          void                        Dispose()       {
																					bool isDisposed         =   engine == null                          ;
																					if (!isDisposed)                                                        {
																					    engine.Dispose()                                                ;
																					    engine              =   null                                    ;
																					}
																				                                }
																				/// <summary>
																				/// Reads through the object that engine.o() returns,
																				/// with no try block, so failures arrive unconverted.
																				/// </summary>
																				public string GetEncryptedValue() {
																					string result         = engine.o().Em();
																					return result;
																				}
																				/// <summary>
																				/// Returns engine.w's result for the given value; a
																				/// RequestException becomes ClientException.
																				/// </summary>
																				public string TransformValue(string value) {
																					try         {
																					string result         = engine.w(value);
																					return result;
																					}
																					catch         (RequestException ex){
																					throw new ClientException(ex);
																					}
																				}
																				/// <summary>
																				/// Relays to listener.i only when a listener exists.
																				/// The other two relays below use the same null check
																				/// and forward their arguments in order.
																				/// </summary>
																				public virtual void OnValueSet(int code, string value) {
bool	      hasListener = listener != null                                                     ;
if (hasListener) {listener.i(code, value);}                             ;
																				}
																				public virtual void OnSettingChanged(string first, string second, string third, string fourth) {
bool	      hasListener = listener != null                                                     ;
if (hasListener) {listener.o(first, second, third, fourth);}            ;
																				}
																				public virtual void OnBlockChanged(string first, string second, string third, byte[] data) {
bool	      hasListener = listener != null                                                     ;
if (hasListener) {listener.e(first, second, third, data);}              ;
	}
	}
}
