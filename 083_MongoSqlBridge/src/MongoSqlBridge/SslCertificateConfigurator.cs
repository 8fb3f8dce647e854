/*
 * Routes SSL-related option reads, option writes and server-certificate calls to many component
 * types through chains of type tests, each of which maps a type to that type's own method.
 * ConfigureSslServerCert ties the three together. It first checks the certificate string, then
 * tries SetSslOption and, if that was not applied, ApplyServerCertificate. It then attempts a
 * GetSslOption call carrying an SSLServerCACerts= entry built from the same string. Each
 * dispatcher throws a plain Exception when the object matches none of its types;
 * ConfigureSslServerCert catches these and reports them through an optional logger instead of
 * propagating them.
 */
using System;



namespace MongoSqlBridge {
	/// <summary>
	/// Holds only static methods and no fields, so calls share no state and can be made in any
	/// order.
	/// </summary>
	class SslCertificateConfigurator {
	/// <summary>
	/// Passes str to the matched type's one-argument string method and returns that method's
	/// string. It accepts more types than the two setters below, for example TzG, TzL, SGI and
	/// every Bridge type, which route to Translate. An object that only this method accepts can
	/// therefore still fail in SetSslOption and ApplyServerCertificate.
	/// </summary>
	static public string GetSslOption(Object obj, string str) {
		// The first matching test wins, so if one listed type derives from another, reordering
		// branches changes which method runs. A null obj fails every is test and reaches the
		// throw, giving the message "Object  is not a configurable component".
		if (obj is A)
			return ((A) obj).sr(str);
		else if (obj is cG)
			return ((cG) obj).e(str);
		else if (obj is Scz)
			return ((Scz) obj).r(str);
		else if (obj is SGj)
			return ((SGj) obj).b(str);
		else if (obj is Tzy)
			return ((Tzy) obj).c(str);
		else if (obj is Tzd)
			return ((Tzd) obj).W(str);
		else if (obj is ScT)
			return ((ScT) obj).oDC(str);
		else if (obj is SIy)
			return ((SIy) obj).r(str);
		else if (obj is TzG)
			return ((TzG) obj).b(str);
		else if (obj is TzI)
			return ((TzI) obj).x(str);
		else if (obj is Tzh)
			return ((Tzh) obj).y(str);
		else if (obj is TzS)
			return ((TzS) obj).U(str);
		else if (obj is TzU)
			return ((TzU) obj).O(str);
		else if (obj is Tzk)
			return ((Tzk) obj).y(str);
		else if (obj is TzF)
			return ((TzF) obj).n(str);
		else if (obj is TzL)
			return ((TzL) obj).c(str);
		else if (obj is Tzx)
			return ((Tzx) obj).q(str);
		else if (obj is TzW)
			return ((TzW) obj).l(str);
		else if (obj is TzV)
			return ((TzV) obj).j(str);
		else if (obj is Tzz)
			return ((Tzz) obj).k(str);
		else if (obj is SGG)
			return ((SGG) obj).I(str);
		else if (obj is SGI)
			return ((SGI) obj).G(str);
		else if (obj is SGh)
			return ((SGh) obj).G(str);
		else if (obj is SGT)
			return ((SGT) obj).b(str);
		else if (obj is SGM)
			return ((SGM) obj).y(str);
		else if (obj is SGB)
			return ((SGB) obj).oDN(str);
		else if (obj is SGe)
			return ((SGe) obj).r(str);
		else if (obj is SGN)
			return ((SGN) obj).c(str);
		else if (obj is SGA)
			return ((SGA) obj).q(str);
		else if (obj is SGO)
			return ((SGO) obj).c(str);
		else if (obj is SGq)
			return ((SGq) obj).c(str);
		else if (obj is SGP)
			return ((SGP) obj).W(str);
		else if (obj is SGz)
			return ((SGz) obj).v(str);
		else if (obj is Scc)
			return ((Scc) obj).c(str);
		else if (obj is Scr)
			return ((Scr) obj).k(str);
		else if (obj is ScM)
			return ((ScM) obj).k(str);
		else if (obj is ScB)
			return ((ScB) obj).j(str);
		else if (obj is Sce)
			return ((Sce) obj).a(str);
		else if (obj is ScN)
			return ((ScN) obj).P(str);
		else if (obj is ScA)
			return ((ScA) obj).S(str);
		else if (obj is ScO)
			return ((ScO) obj).c(str);
		else if (obj is j)
			return ((j) obj).b(str);
		else if (obj is Scy)
			return ((Scy) obj).l(str);
		else if (obj is cI)
			return ((cI) obj).x(str);
		else if (obj is Scd)
			return ((Scd) obj).oDN(str);
		else if (obj is ScP)
			return ((ScP) obj).t(str);
		else if (obj is Scj)
			return ((Scj) obj).S(str);
		else if (obj is SIc)
			return ((SIc) obj).W(str);
		else if (obj is SIr)
			return ((SIr) obj).n(str);
		else if (obj is SIT)
			return ((SIT) obj).oDN(str);
		else if (obj is SIM)
			return ((SIM) obj).q(str);
		else if (obj is SIB)
			return ((SIB) obj).c(str);
		else if (obj is SIe)
			return ((SIe) obj).b(str);
		else if (obj is SIL)
			return ((SIL) obj).U(str);
		else if (obj is SIx)
			return ((SIx) obj).d(str);
		else if (obj is SId)
			return ((SId) obj).c(str);
		else if (obj is SIW)
			return ((SIW) obj).F(str);
		else if (obj is SIV)
			return ((SIV) obj).W(str);
		else if (obj is SrG)
			return ((SrG) obj).v(str);
		else if (obj is SrI)
			return ((SrI) obj).P(str);
		else if (obj is Srh)
			return ((Srh) obj).r(str);
		else if (obj is SrS)
			return ((SrS) obj).k(str);
		else if (obj is rTV)
			return ((rTV) obj).Cp(str);
		else if (obj is SrU)
			return ((SrU) obj).n(str);
		else if (obj is Srk)
			return ((Srk) obj).oDN(str);
		else if (obj is SrF)
			return ((SrF) obj).r(str);
		else if (obj is SrL)
			return ((SrL) obj).oDN(str);
		else if (obj is Srx)
			return ((Srx) obj).t(str);
		else if (obj is Sry)
			return ((Sry) obj).G(str);
		else if (obj is B)
			return ((B) obj).M(str);
		else if (obj is Srd)
			return ((Srd) obj).x(str);
		else if (obj is SrW)
			return ((SrW) obj).t(str);
		else if (obj is SrV)
			return ((SrV) obj).r(str);
		else if (obj is ShG)
			return ((ShG) obj).e(str);
		else if (obj is ShI)
			return ((ShI) obj).W(str);
		else if (obj is Shh)
			return ((Shh) obj).v(str);
		else if (obj is cS)
			return ((cS) obj).y(str);
		else if (obj is ShT)
			return ((ShT) obj).wk(str);
		else if (obj is ShM)
			return ((ShM) obj).t(str);
		else if (obj is ShB)
			return ((ShB) obj).W(str);
		else if (obj is Shk)
			return ((Shk) obj).oDZ(str);
		else if (obj is cB)
			return ((cB) obj).S(str);
		else if (obj is ShF)
			return ((ShF) obj).n(str);
		else if (obj is ShL)
			return ((ShL) obj).m(str);
		else if (obj is ReportBridge)
			return ((ReportBridge) obj).Translate(str);
		else if (obj is EventBridge)
			return ((EventBridge) obj).Translate(str);
		else if (obj is RecordBridge)
			return ((RecordBridge) obj).Translate(str);
		else if (obj is ValueBridge)
			return ((ValueBridge) obj).Translate(str);
		else if (obj is TraceBridge)
			return ((TraceBridge) obj).Translate(str);
		else if (obj is SchemaBridge)
			return ((SchemaBridge) obj).Translate(str);
		else if (obj is BinaryBridge)
			return ((BinaryBridge) obj).Translate(str);
		else if (obj is MessageBridge)
			return ((MessageBridge) obj).Translate(str);
		else if (obj is StreamBridge)
			return ((StreamBridge) obj).Translate(str);
		else if (obj is FieldBridge)
			return ((FieldBridge) obj).Translate(str);
		else if (obj is TextBridge)
			return ((TextBridge) obj).Translate(str);
		else if (obj is ContainerBridge)
			return ((ContainerBridge) obj).Translate(str);
		else if (obj is CollectionBridge)
			return ((CollectionBridge) obj).Translate(str);
		else if (obj is ScalarBridge)
			return ((ScalarBridge) obj).Translate(str);
		else if (obj is STO)
			return ((STO) obj).a(str);
		else if (obj is ce)
			return ((ce) obj).T(str);
		else if (obj is STq)
			return ((STq) obj).d(str);
		else if (obj is STP)
			return ((STP) obj).b(str);
		else if (obj is STj)
			return ((STj) obj).r(str);
		else throw new Exception("Object " + obj + " is not a configurable component");
	}
	/// <summary>
	/// Accepts exactly the same types, in the same order, as ApplyServerCertificate, and returns
	/// nothing. Types known only to GetSslOption, such as TzG or ReportBridge, fall through to the
	/// throw. MessageBridge is the one Bridge type handled here, through WriteText.
	/// </summary>
	static public void SetSslOption(Object obj, string str) {
		// The same first-match rule applies as in GetSslOption; a null obj also ends in the throw,
		// here with the "is not an SSL-enabled component" message.
		if (obj is A)
			((A) obj).sO(str);
		else if (obj is cG)
			((cG) obj).V(str);
		else if (obj is Scz)
			((Scz) obj).c(str);
		else if (obj is SGj)
			((SGj) obj).r(str);
		else if (obj is Tzy)
			((Tzy) obj).G(str);
		else if (obj is Tzd)
			((Tzd) obj).c(str);
		else if (obj is ScT)
			((ScT) obj).oDN(str);
		else if (obj is SIy)
			((SIy) obj).c(str);
		else if (obj is TzI)
			((TzI) obj).a(str);
		else if (obj is Tzh)
			((Tzh) obj).G(str);
		else if (obj is TzS)
			((TzS) obj).r(str);
		else if (obj is TzU)
			((TzU) obj).h(str);
		else if (obj is Tzk)
			((Tzk) obj).v(str);
		else if (obj is TzF)
			((TzF) obj).d(str);
		else if (obj is Tzx)
			((Tzx) obj).S(str);
		else if (obj is TzW)
			((TzW) obj).e(str);
		else if (obj is SGG)
			((SGG) obj).y(str);
		else if (obj is SGM)
			((SGM) obj).G(str);
		else if (obj is Scr)
			((Scr) obj).m(str);
		else if (obj is ScM)
			((ScM) obj).P(str);
		else if (obj is SIr)
			((SIr) obj).d(str);
		else if (obj is SIM)
			((SIM) obj).S(str);
		else if (obj is SIL)
			((SIL) obj).r(str);
		else if (obj is SrI)
			((SrI) obj).b(str);
		else if (obj is SrS)
			((SrS) obj).t(str);
		else if (obj is rTV)
			((rTV) obj).CY(str);
		else if (obj is SrU)
			((SrU) obj).d(str);
		else if (obj is B)
			((B) obj).v(str);
		else if (obj is Srd)
			((Srd) obj).v(str);
		else if (obj is SrV)
			((SrV) obj).c(str);
		else if (obj is ShI)
			((ShI) obj).m(str);
		else if (obj is cS)
			((cS) obj).v(str);
		else if (obj is cB)
			((cB) obj).i(str);
		else if (obj is ShF)
			((ShF) obj).d(str);
		else if (obj is MessageBridge)
			((MessageBridge) obj).WriteText(str);
		else if (obj is ce)
			((ce) obj).a(str);
		else throw new Exception("Object " + obj + " is not an SSL-enabled component");
	}
	/// <summary>
	/// Forwards the int and the three strings unchanged and in the same order to the matched type's
	/// four-argument method; MessageBridge routes to WriteEnvelope.
	/// </summary>
	static public void ApplyServerCertificate(Object obj, int pnr, string pn1, string pn2, string str) {
		if (obj is A)
			((A) obj).c(pnr, pn1, pn2, str);
		else if (obj is cG)
			((cG) obj).X(pnr, pn1, pn2, str);
		else if (obj is Scz)
			((Scz) obj).DN(pnr, pn1, pn2, str);
		else if (obj is SGj)
			((SGj) obj).b(pnr, pn1, pn2, str);
		else if (obj is Tzy)
			((Tzy) obj).r(pnr, pn1, pn2, str);
		else if (obj is Tzd)
			((Tzd) obj).q(pnr, pn1, pn2, str);
		else if (obj is ScT)
			((ScT) obj).G(pnr, pn1, pn2, str);
		else if (obj is SIy)
			((SIy) obj).e(pnr, pn1, pn2, str);
		else if (obj is TzI)
			((TzI) obj).y(pnr, pn1, pn2, str);
		else if (obj is Tzh)
			((Tzh) obj).r(pnr, pn1, pn2, str);
		else if (obj is TzS)
			((TzS) obj).y(pnr, pn1, pn2, str);
		else if (obj is TzU)
			((TzU) obj).k(pnr, pn1, pn2, str);
		else if (obj is Tzk)
			((Tzk) obj).W(pnr, pn1, pn2, str);
		else if (obj is TzF)
			((TzF) obj).v(pnr, pn1, pn2, str);
		else if (obj is Tzx)
			((Tzx) obj).d(pnr, pn1, pn2, str);
		else if (obj is TzW)
			((TzW) obj).v(pnr, pn1, pn2, str);
		else if (obj is SGG)
			((SGG) obj).I(pnr, pn1, pn2, str);
		else if (obj is SGM)
			((SGM) obj).y(pnr, pn1, pn2, str);
		else if (obj is Scr)
			((Scr) obj).q(pnr, pn1, pn2, str);
		else if (obj is ScM)
			((ScM) obj).d(pnr, pn1, pn2, str);
		else if (obj is SIr)
			((SIr) obj).y(pnr, pn1, pn2, str);
		else if (obj is SIM)
			((SIM) obj).y(pnr, pn1, pn2, str);
		else if (obj is SIL)
			((SIL) obj).y(pnr, pn1, pn2, str);
		else if (obj is SrI)
			((SrI) obj).t(pnr, pn1, pn2, str);
		else if (obj is SrS)
			((SrS) obj).P(pnr, pn1, pn2, str);
		else if (obj is rTV)
			((rTV) obj).G(pnr, pn1, pn2, str);
		else if (obj is SrU)
			((SrU) obj).e(pnr, pn1, pn2, str);
		else if (obj is B)
			((B) obj).G(pnr, pn1, pn2, str);
		else if (obj is Srd)
			((Srd) obj).y(pnr, pn1, pn2, str);
		else if (obj is SrV)
			((SrV) obj).k(pnr, pn1, pn2, str);
		else if (obj is ShI)
			((ShI) obj).v(pnr, pn1, pn2, str);
		else if (obj is cS)
			((cS) obj).c(pnr, pn1, pn2, str);
		else if (obj is cB)
			((cB) obj).L(pnr, pn1, pn2, str);
		else if (obj is ShF)
			((ShF) obj).b(pnr, pn1, pn2, str);
		else if (obj is MessageBridge)
			((MessageBridge) obj).WriteEnvelope(pnr, pn1, pn2, str);
		else if (obj is ce)
			((ce) obj).G(pnr, pn1, pn2, str);
		else throw new Exception("Object " + obj + " is not an SSL-enabled component");
	}
	/// <summary>
	/// Never lets a dispatcher exception escape, because each of the three calls sits in its own
	/// try/catch. When logger is null, every failure is silent, and since the method returns void
	/// the caller cannot tell which steps succeeded.
	/// </summary>
	static public void ConfigureSslServerCert(Object obj, string str, EvdeFen.Sql.ILogger logger) {
		// When StringHelper.fg(str) is false, the method returns before any step, including the CA
		// step.
		if (!StringHelper.fg(str))
			return;
		// Records whether SetSslOption finished without throwing; the fallback below runs only
		// while this is false.
		bool applied = false;
		// When StringHelper.lH("*", str) is true, both certificate steps are skipped and only the
		// CA step runs.
		if (!StringHelper.lH("*", str)) {
			// SetSslOption is tried only when StringHelper.z(str) holds; otherwise applied stays
			// false and control goes straight to the fallback.
			if (StringHelper.z(str)) {
				try {
					SetSslOption(obj, str);
					// Reached only after SetSslOption returns, so an exception from the dispatcher
					// or from the component's own method leaves applied false.
					applied = true;
				} catch (Exception e) {
					// Log level 4 and SslLogModule.O are used for all three steps; only the message prefix
					// tells them apart.
					if (logger != null)
						logger.Log(4, SslLogModule.O, "SSLServerCert File: {0}", new object[] { StringHelper.cj(e) });
				}
			}
			// Example: if z(str) is false, SetSslOption is skipped and ApplyServerCertificate
			// runs. If z(str) is true and obj is a TzG, SetSslOption throws and logs an
			// "SSLServerCert File" message. ApplyServerCertificate then throws as well, because it
			// shares the same type list, and logs a second, "SSLServerCert Encoded" message.
			if (!applied) {
				try {
					// Passes StringHelper.y(str, false) rather than the raw str, with the fixed
					// int 9, an empty second string and "*" as the last argument.
					ApplyServerCertificate(obj, 9, StringHelper.y(str, false), "", "*");
				} catch (Exception e) {
					if (logger != null)
						logger.Log(4, SslLogModule.O, "SSLServerCert Encoded: {0}", new object[] { StringHelper.cj(e) });
				}
			}
		}
		// Runs whether the earlier steps succeeded, failed or were skipped by the lH check.
		try {
			// The option goes out as a single name=value string through GetSslOption, and the
			// returned string is discarded. Because GetSslOption accepts more types, an object
			// such as TzG can succeed here even after both earlier steps failed.
			GetSslOption(obj, "SSLServerCACerts=" + StringHelper.y(str, false));
		} catch (Exception e) {
			if (logger != null)
				logger.Log(4, SslLogModule.O, "SSLServerCACert: {0}", new object[] { StringHelper.cj(e) });
		}
	}
	/// <summary>
	/// Returns Ij.r on every call; the connection argument does not affect the result, so null is
	/// accepted as well.
	/// </summary>
	static public IW ResolveDefaultSslPolicy(EvdeFen.Sql.IDataConnection connection) {
		return Ij.r;
	}
}

}
