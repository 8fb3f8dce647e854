/*
 * Wraps a nuT engine and exposes three indexed lists from it, along with scalar getters, a few
 * setters and value helpers, while relaying callbacks to an optional nK listener. Pu() backs the
 * field getters with nuJ elements, Pb() backs the parameter getters with nuC elements, and Pa()
 * backs the column getters with nuO elements. Setters and value helpers turn a RequestException
 * into ClientException, while the getters don't catch it. Every engine-based method assumes engine
 * is non-null, which stops being true after Dispose.
 */
using System;
using FacebookConnector;
using nbW;
namespace FacebookConnector {

/// <summary>
/// The On* members are virtual relays to the listener, so a subclass can override any single one.
/// </summary>
internal class ResultSetWrapper                                 :nxZ,      System.IDisposable {
	public                          ResultSetWrapper() : this((nK)null)         {                                           }
																				public                          ResultSetWrapper(nK listener) : this(listener, null)       {
																				                                }
	/// <summary>
	/// Assigned by the constructor and nulled by Dispose. It stays null if nuT's constructor throws
	/// RequestException, because that exception is swallowed.
	/// </summary>
	private             nuT                                                 engine   =null;
	private             nK                                                  listener =null;
																				/// <summary>
																				/// A null owner falls back to this, so nuT always
																				/// gets a non-null owner argument.
																				/// </summary>
																				public                          ResultSetWrapper(nK listener, object owner)         {
																					this.listener           =   listener                                ;
																					try           {
																					engine                  =   new nuT(this, owner ?? this)            ;
																					// Uv and UQ are the members that SetBuffered and
																					// SetTrimmed write, and both start true. UN, which
																					// SetCommandText writes, starts empty, and Uj has no
																					// setter in this class.
																					engine.Uv(true)                                                     ;
																					engine.Uj(true)                                                     ;
																					engine.UQ(true)                                                     ;
																					engine.UN("")                                                       ;
																				                                }catch(RequestException){                                                 }
																				}
																				/// <summary>
																				/// Disposes engine once and nulls it, so repeated
																				/// calls are harmless.
																				/// </summary>
																				public                          void                        Dispose()       {
																					bool isDisposed         =   engine == null                          ;
																					if (!isDisposed)                                                        {
																					    engine.Dispose()                                                ;
																					    engine              =   null                                    ;
																					}
																				}
																				public                          void                        SetBuffered(bool value)       {
																				try           {
																					engine.Uv(value)                                                    ;
																				}catch       (RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				}
																				/// <summary>
																				/// Counts Pu(); GetFieldTypeName and GetFieldName
																				/// index into the same list.
																				/// </summary>
																				public                          int                         GetFieldCount()             {
																				int result            = engine.Pu().Count                         ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Casts the element to nuJ, so any other element
																				/// type throws InvalidCastException. e() supplies the
																				/// type name here, and M() supplies the name in the
																				/// next method.
																				/// </summary>
																				public                          string                      GetFieldTypeName(int index)        {
																				string result         = ((nuJ)engine.Pu()[index]).e()             ;
																				return                  result                                          ;
																				}
																				public                          string                      GetFieldName(int index)        {
																				string result         = ((nuJ)engine.Pu()[index]).M()             ;
																				return                  result                                          ;
																				}
																				public                          void                        SetTrimmed(bool value)       {
																				try           {
																					engine.UQ(value)                                                    ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Parameters come from Pb(). Each element is a nuC,
																				/// the same type that CollectionWrapper reads as its
																				/// items.
																				/// </summary>
																				public                          int                         GetParamCount()             {
																				int result            = engine.Pb().Count                         ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// v() backs the value here, just as it backs
																				/// GetItemValue in CollectionWrapper.
																				/// </summary>
																				public                          string                      GetParamValue(int index)        {
																				string result         = ((nuC)engine.Pb()[index]).v()             ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// i() supplies the name, and b() in the next method
																				/// supplies the type.
																				/// </summary>
																				public                          string                      GetParamName(int index)        {
																				string result         = ((nuC)engine.Pb()[index]).i()             ;
																				return                  result                                          ;
																				}
																				public                          string                      GetParamType(int index)        {
																				string result         = ((nuC)engine.Pb()[index]).b()             ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// K() is the accessor that
																				/// CollectionWrapper.GetItemName uses; here it is
																				/// exposed as the parameter default.
																				/// </summary>
																				public                          string                      GetParamDefault(int index)        {
																				string result         = ((nuC)engine.Pb()[index]).K()             ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Columns come from Pa(); the four column getters
																				/// below cast each element to nuO.
																				/// </summary>
																				public                          int                         GetColumnCount()             {
																				int result            = engine.Pa().Count                         ;
																				return                  result                                          ;
																				}
																				public                          string                      GetColumnName(int index)        {
																				string result         = ((nuO)engine.Pa()[index]).K()             ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// T() supplies the type, r() the label and v() the
																				/// schema, one accessor per getter.
																				/// </summary>
																				public                          string                      GetColumnType(int index)        {
																				string result         = ((nuO)engine.Pa()[index]).T()             ;
																				return                  result                                          ;
																				}
																				public                          string                      GetColumnLabel(int index)        {
																				string result         = ((nuO)engine.Pa()[index]).r()             ;
																				return                  result                                          ;
																				}
																				public                          string                      GetColumnSchema(int index)       {
																				string result         = ((nuO)engine.Pa()[index]).v()             ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// The scalar getters from here to GetDatabaseName
																				/// read engine values directly and let a
																				/// RequestException through unconverted.
																				/// </summary>
																				public                          string                      GetCatalog()             {
																				string result         = engine.Qb()                               ;
																				return                  result                                          ;
																				}
																				public                          string                      GetSchema()             {
																				string result         = engine.Qa()                               ;
																				return                  result                                          ;
																				}
																				public                          string                      GetTableName()             {
																				string result         = engine.Qu()                               ;
																				return                  result                                          ;
																				}
																				public                          string                      GetSourceName()             {
																				string result         = engine.gv()                               ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Replaces the empty command text that the
																				/// constructor set through the same UN member.
																				/// </summary>
																				public                          void                        SetCommandText(string value)    {
																				try           {
																					engine.UN(value)                                                    ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				                                }
																				public                          string                      GetQuery()             {
																				string result         = engine.Qx()                               ;
																				return                  result                                          ;
																				}
																				public                          string                      GetServerName()             {
																				string result         = engine.Qw()                               ;
																				return                  result                                          ;
																				}
																				public                          string                      GetDatabaseName()             {
																				string result         = engine.gK()                               ;
																				return                  result                                          ;
																				}
																				/// <summary>
																				/// Passes buffer, offset and count to engine.K as
																				/// given; no bounds check happens at this level.
																				/// </summary>
																				public                          void                        ReadChars(char[] buffer,int offset,int count){
																				try           {
																					engine.K(buffer, offset, count)                                     ;
																				}catch       (RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// ParseValue calls e and FormatValue calls w. Both
																				/// return the engine's string and wrap failures in
																				/// ClientException.
																				/// </summary>
																				public                          string                      ParseValue(string value)    {
																				try           {
																				string result         = engine.e(value)                           ;
																				return                  result                                          ;
																				}catch       (RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				                                }
																				public                          string                      FormatValue(string value)    {
																				try           {
																				string result         = engine.w(value)                           ;
																				return                  result                                          ;
																				}catch       (RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				                                }
																				/// <summary>
																				/// Returns engine.H's answer for the value,
																				/// converting a RequestException.
																				/// </summary>
																				public                          bool                        HasValue(string value)    {
																				try           {
																				bool   result         = engine.H(value)                           ;
																				return                  result                                          ;
																				}catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Hands the value to engine.M; nothing here checks
																				/// for duplicates.
																				/// </summary>
																				public                          void                        AddValue(string value)    {
																				try           {
																					engine.M(value)                                                     ;
																				}catch       (RequestException ex){
																				throw new ClientException(ex)                                           ;
																				}
																				                                }
																				/// <summary>
																				/// Calls the no-argument Pw(), which is separate from
																				/// the Pu, Pb and Pa list accessors.
																				/// </summary>
																				public                          void                        ResetState()            {
																				try           {
																					engine.Pw()                                                         ;
																				                                }catch(RequestException ex){
																				throw new ClientException(ex)                                           ;
																				                                }
																				}
																				/// <summary>
																				/// Relays to listener.hY only when a listener was
																				/// supplied. Every On* method below uses the same
																				/// check.
																				/// </summary>
																				public           virtual void OnRecordAdded(string name)    {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hY(name);}                                   ;
																				}
																				public           virtual void OnRecordRemoved(string name)    {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hQ(name);}                                   ;
																				}
																				public           virtual void OnRecordChanged(string first,string second,string third,bool flag){
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.J(first, second, third, flag);}              ;
																				}
																				public           virtual void OnRecordFlagged(string name)    {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hB(name);}                                   ;
																				}
																				public           virtual void OnFieldSet(int index, string value) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hn(index, value);}                           ;
																				}
																				/// <summary>
																				/// listener.hh receives the same fields array
																				/// reference the caller passed, not a copy made here.
																				/// </summary>
																				public           virtual void OnFieldsListed(string name, string[] fields) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hh(name, fields);}                           ;
																				}
																				public           virtual void OnPageLoaded(string name)    {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hV(name);}                                   ;
																				}
																				public           virtual void OnPageSaved(string name)    {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hO(name);}                                   ;
																				}
																				public           virtual void OnPageCleared(string name) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.ht(name)                                     ;}                                                                  ;
																				}
																				public           virtual void OnPairAdded(string name, string value) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hc(name, value);}                            ;
																				}
																				/// <summary>
																				/// A four-argument relay to listener.Y.
																				/// OnRecordChanged has the same shape but goes to
																				/// listener.J.
																				/// </summary>
																				public           virtual void OnItemChanged(string first, string second, string third, bool flag) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.Y(first, second, third, flag)                ;}                                                                  ;
																				}
																				/// <summary>
																				/// Forwards the name and value to listener.hJ,
																				/// mirroring OnPairAdded.
																				/// </summary>
																				public           virtual void OnPairRemoved(string name, string value) {
	bool	      hasListener = listener != null                                                     ;
	if (hasListener) {listener.hJ(name, value);}                            ;
	}
	}
}
