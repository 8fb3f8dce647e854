/*
 * Wraps a nun instance behind a small set of methods and relays its callbacks to an optional CTy
 * listener. The constructor builds nun with this wrapper as its first argument and the owner, or
 * the wrapper itself, as the second, then writes a fixed set of starting values. The setters and
 * ClearEntries turn a RequestException into ClientException, while the getters read client
 * directly and let any exception through unchanged. Every method except the On* relays reads the
 * client field, so none of them may be called after Dispose has set it to null. The On* methods
 * touch only listener and do nothing when it is null.
 */
using System;
using FacebookConnector;
using nbB;
namespace FacebookConnector {

/// <summary>
/// The On* members are virtual, so a subclass can replace any single relay and keep the others.
/// </summary>
internal class CollectionWrapper                                :nub,      System.IDisposable {
	/// <summary>
	/// Chains with a null listener and a null owner, so callbacks are dropped and the wrapper
	/// becomes its own owner.
	/// </summary>
	public                          CollectionWrapper() : this((CTy)null)       {                                           }
																				public                          CollectionWrapper(CTy listener) : this(listener, null)       {
																				                                }
	/// <summary>
	/// Set by the constructor and cleared by Dispose. It stays null when nun's constructor itself
	/// throws a RequestException, because the constructor's catch swallows it.
	/// </summary>
	private             nun                                                 client   =null;
	private             CTy                                                 listener =null;
																				/// <summary>
																				/// A null owner falls back to this, so nun always
																				/// receives a non-null second argument.
																				/// </summary>
																				public                          CollectionWrapper(CTy listener, object owner)        {
																					this.listener           =   listener                                ;
																					try           {
																					// If any call in this block throws RequestException,
																					// the calls after it are skipped and construction
																					// still completes. The object then keeps whatever
																					// values were applied before the failure.
																					client                  =   new nun(this, owner ?? this)            ;
																					// Three starting values go through members that
																					// public setters use later: T (SetEnabled) gets true
																					// here, and y (SetFilter) and H(string) (SetKey) get
																					// empty strings. The other calls in this block have
																					// no public setter in this class.
																					client.T(true)                                                      ;
																					client.y("")                                                        ;
																					client.b("")                                                        ;
																				    client.N("")                                                        ;
																					client.u("")                                                        ;
																					client.K(false)                                                     ;
																					client.x(true)                                                      ;
																					client.F("")                                                        ;
																					client.i("")                                                        ;
																					client.H("")                                                        ;
																					client.z("")                                                        ;
																					client.j("")                                                        ;
																				                                }catch(RequestException){                                                 }
																				                                }

																				/// <summary>
																				/// Disposes client once and then nulls it, so a
																				/// second Dispose finds null and does nothing.
																				/// </summary>
																				public                          void                        Dispose()       {
																					bool isDisposed         =   client == null                          ;
																					if (!isDisposed)                                                        {
																					    client.Dispose()                                                ;
																					    client              =   null                                    ;
																					}
																				                                }
																				/// <summary>
																				/// Like every setter here, it rethrows a
																				/// RequestException from client as a ClientException
																				/// built from it. Callers therefore need to handle
																				/// only ClientException from these methods.
																				/// </summary>
																				public                          void                        SetEnabled(bool value)       {
																				try           {
																					client.T(value)                                                     ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				public                          void                        SetFilter(string value)     {
																				try           {
																					client.y(value)                                                     ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Counts the list that client.H() returns.
																				/// GetItemValue and GetItemName index into this same
																				/// list.
																				/// </summary>
																				public                          int                         GetCount()             {
																				int result            = client.H().Count                          ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Each element is cast to nuC, so an element of
																				/// another type raises InvalidCastException. A
																				/// RequestException is not caught here and reaches
																				/// the caller unconverted.
																				/// </summary>
																				public                          string                      GetItemValue(int index)        {
																				string result         = ((nuC)client.H()[index]).v()              ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Same list and cast as GetItemValue, but it reads
																				/// K() instead of v().
																				/// </summary>
																				public                          string                      GetItemName(int index)        {
																				string result         = ((nuC)client.H()[index]).K()              ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Reads the no-argument x() overload; the
																				/// constructor called x(true), which is a separate
																				/// overload.
																				/// </summary>
																				public                          string                      GetCurrentKey()             {
																				string result         = client.x()                                ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Writes through client.H(string), the overload the
																				/// constructor seeded with an empty string. The
																				/// no-argument H() is the one that returns the item
																				/// list.
																				/// </summary>
																				public                          void                        SetKey(string value)     {
																				try           {
																					client.H(value)                                                     ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				public                          string                      GetLabel()             {
																				string result         = client.S()                                ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Calls the no-argument N(); the constructor's N("")
																				/// is a different overload.
																				/// </summary>
																				public                          void                        ClearEntries()             {
																				try           {
																					client.N()                                                          ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				                                }
																				/// <summary>
																				/// Relays the name to listener.D. Like every On*
																				/// method in this class, it forwards its arguments
																				/// unchanged and returns without effect when no
																				/// listener was supplied.
																				/// </summary>
																				public virtual void OnRemoved(string name)      {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.D(name);}                                    ;
																					}
																				public virtual void OnUpdated(string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.S(name);}                                    ;
																					}
																				/// <summary>
																				/// Passes the three strings and the flag to
																				/// listener.L, in the same order they arrive.
																				/// </summary>
																				public virtual void OnCreated(string first, string second, string third, bool flag) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.L(first, second, third, flag);}              ;
																					}
																				public virtual void OnDeleted(string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.t(name);}                                    ;
																					}
																				/// <summary>
																				/// Forwards the index and name to listener.a, in that
																				/// order.
																				/// </summary>
																				public virtual void OnIndexed(int index, string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.a(index, name);}                             ;
																					}
																				/// <summary>
																				/// The items array reference goes straight to
																				/// listener.U, so the listener sees the caller's
																				/// array itself.
																				/// </summary>
																				public virtual void OnListed(string name, string[] items) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.U(name, items);}                             ;
																					}
																				public virtual void OnOpened(string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.W(name);}                                    ;
																					}
																				public virtual void OnClosed(string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.v(name);}                                    ;
																					}
																				public virtual void OnLocked(string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.P(name);}                                    ;
																					}
																				/// <summary>
																				/// Forwards oldName first and newName second to
																				/// listener.B.
																				/// </summary>
																				public virtual void OnRenamed(string oldName, string newName) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.B(oldName, newName);}                        ;
																					}
																				/// <summary>
																				/// Same shape as OnCreated, but the call goes to
																				/// listener.n.
																				/// </summary>
																				public virtual void OnChanged(string first, string second, string third, bool flag) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.n(first, second, third, flag);}              ;
																					}
																				/// <summary>
																				/// Relays to listener.N; this is the listener's
																				/// member, not client's N.
																				/// </summary>
																				public virtual void OnMoved(string source, string target) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.N(source, target);}                          ;
																					}
																				/// <summary>
																				/// The last relay: it passes the name to listener.o
																				/// under the same null check.
																				/// </summary>
																				public virtual void OnRefreshed(string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.o(name);}                                    ;
	}
	}
}
