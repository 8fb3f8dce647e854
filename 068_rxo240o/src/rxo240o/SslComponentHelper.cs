/*
 * Routes SSL certificate settings and configuration strings to a fixed set of component types,
 * each of which offers the same operation under its own method name. SetServerCertFile,
 * SetServerCert and Config test the object against each known type in turn and forward to the
 * first match, throwing a plain Exception for any other object. ApplyServerCertFromConnection
 * picks a certificate value from a connection's properties and passes it to ApplyServerCert.
 * ApplyServerCert tries a file load, then a certificate-store load, then pushes the value as an
 * SSLServerCACerts configuration string, logging and swallowing each failure. The class holds no
 * fields, so every helper works only from its arguments and the static members it reads.
 */
using System;

namespace rxo240o
{
    /// <summary>
    /// Stateless static helpers: every member is static and no instance data exists, so calls need
    /// no ordering and can be made from anywhere in the assembly.
    /// </summary>
    internal class SslComponentHelper
    {
        /// <summary>
        /// Writes two level-1 entries under ExcelLogModule.R, the fixed message first and then the
        /// exception object, so the context line always comes before the exception in the log. A
        /// null logger makes the call a no-op rather than an error, and the exception is only
        /// logged, never rethrown.
        /// </summary>
        public static void LogValidatorInitFailure(EvdeFen.Sql.ILogger logger, Exception error)
        {
            if (logger != null)
            {
                logger.Log(1, ExcelLogModule.R, "Failed to initialize platform SSL validator.");
				logger.Log(1, ExcelLogModule.R, error);
            }
        }

        /// <summary>
        /// Forwards a certificate file argument to the matching component type's own setter. The
        /// chain is checked top to bottom and the first `is` match wins, so if one listed type
        /// derives from another, whichever appears earlier takes the call. A null component matches
        /// no branch and reaches the throw. Exceptions thrown by the component's setter propagate
        /// to the caller unchanged, which ApplyServerCert relies on to detect a failed file load.
        /// </summary>
        public static void SetServerCertFile(object component, string certFile) {
            if (component is D) {
                ((D)component).Km(certFile);
            } else if (component is MM) {
                ((MM)component).x(certFile);
            } else if (component is CJO) {
                ((CJO)component).F(certFile);
            } else if (component is iAf) {
                ((iAf)component).Kg(certFile);
            } else if (component is iRM) {
                ((iRM)component).Kg(certFile);
            } else if (component is iRU) {
                ((iRU)component).Kg(certFile);
            } else if (component is CJi) {
                ((CJi)component).F(certFile);
            } else if (component is Cil) {
                ((Cil)component).c(certFile);
            } else if (component is CQS) {
                ((CQS)component).c(certFile);
            } else if (component is CQC) {
                ((CQC)component).F(certFile);
            } else if (component is CQP) {
                ((CQP)component).y(certFile);
            } else if (component is CQe) {
                ((CQe)component).I(certFile);
            } else if (component is CQl) {
                ((CQl)component).y(certFile);
            } else if (component is CQW) {
                ((CQW)component).d(certFile);
            } else if (component is CQR) {
                ((CQR)component).H(certFile);
            } else if (component is CQx) {
                ((CQx)component).d(certFile);
            } else if (component is CQZ) {
                ((CQZ)component).F(certFile);
            } else if (component is CMC) {
                ((CMC)component).H(certFile);
            } else if (component is CJM) {
                ((CJM)component).s(certFile);
            } else if (component is CJS) {
                ((CJS)component).n(certFile);
            } else if (component is CiQ) {
                ((CiQ)component).c(certFile);
            } else if (component is CiN) {
                ((CiN)component).G(certFile);
            } else if (component is CiY) {
                ((CiY)component).F(certFile);
            } else if (component is CiT) {
                ((CiT)component).F(certFile);
            } else if (component is CNM) {
                ((CNM)component).y(certFile);
            } else if (component is iPA) {
                ((iPA)component).Kg(certFile);
            } else if (component is CNi) {
                ((CNi)component).F(certFile);
            } else if (component is C) {
                ((C)component).H(certFile);
            } else if (component is CNl) {
                ((CNl)component).a(certFile);
            } else if (component is CNg) {
                ((CNg)component).y(certFile);
            } else if (component is CNx) {
                ((CNx)component).w(certFile);
            } else if (component is MC) {
                ((MC)component).o(certFile);
            } else if (component is MY) {
                ((MY)component).g(certFile);
            } else if (component is CSC) {
                ((CSC)component).j(certFile);
            } else if (component is CSB) {
                ((CSB)component).F(certFile);
            } else if (component is MD) {
                ((MD)component).E(certFile);
            } else {
                // Plain Exception rather than a typed one, so callers can only tell this case
                // apart by catching Exception. With a null component the concatenation yields the
                // text with an empty name, because string concatenation treats null as empty.
                throw new Exception("Object " + component + " is not an SSL-enabled component");
            }
        }

        /// <summary>
        /// Same dispatch shape as SetServerCertFile, over the same list of types in the same order,
        /// but passes four values: the store type, the store contents, the password and the
        /// subject. Each type's method receives them in that order. ApplyServerCert calls this with
        /// store type 9, an empty password and "*" as the subject.
        /// </summary>
        public static void SetServerCert(object component, int storeType, string store, string password, string subject) {
            if (component is D) {
                ((D)component).bn(storeType, store, password, subject);
            } else if (component is MM) {
                ((MM)component).i(storeType, store, password, subject);
            } else if (component is CJO) {
                ((CJO)component).j(storeType, store, password, subject);
            } else if (component is iAf) {
                ((iAf)component).JD(storeType, store, password, subject);
            } else if (component is iRM) {
                ((iRM)component).JD(storeType, store, password, subject);
            } else if (component is iRU) {
                ((iRU)component).JD(storeType, store, password, subject);
            } else if (component is CJi) {
                ((CJi)component).I(storeType, store, password, subject);
            } else if (component is Cil) {
                ((Cil)component).w(storeType, store, password, subject);
            } else if (component is CQS) {
                ((CQS)component).m(storeType, store, password, subject);
            } else if (component is CQC) {
                ((CQC)component).F(storeType, store, password, subject);
            } else if (component is CQP) {
                ((CQP)component).a(storeType, store, password, subject);
            } else if (component is CQe) {
                ((CQe)component).t(storeType, store, password, subject);
            } else if (component is CQl) {
                ((CQl)component).j(storeType, store, password, subject);
            } else if (component is CQW) {
                ((CQW)component).F(storeType, store, password, subject);
            } else if (component is CQR) {
                ((CQR)component).a(storeType, store, password, subject);
            } else if (component is CQx) {
                ((CQx)component).q(storeType, store, password, subject);
            } else if (component is CQZ) {
                ((CQZ)component).L(storeType, store, password, subject);
            } else if (component is CMC) {
                ((CMC)component).F(storeType, store, password, subject);
            } else if (component is CJM) {
                ((CJM)component).q(storeType, store, password, subject);
            } else if (component is CJS) {
                ((CJS)component).H(storeType, store, password, subject);
            } else if (component is CiQ) {
                ((CiQ)component).y(storeType, store, password, subject);
            } else if (component is CiN) {
                ((CiN)component).y(storeType, store, password, subject);
            } else if (component is CiY) {
                ((CiY)component).H(storeType, store, password, subject);
            } else if (component is CiT) {
                ((CiT)component).a(storeType, store, password, subject);
            } else if (component is CNM) {
                ((CNM)component).F(storeType, store, password, subject);
            } else if (component is iPA) {
                ((iPA)component).JD(storeType, store, password, subject);
            } else if (component is CNi) {
                ((CNi)component).L(storeType, store, password, subject);
            } else if (component is C) {
                ((C)component).T(storeType, store, password, subject);
            } else if (component is CNl) {
                ((CNl)component).I(storeType, store, password, subject);
            } else if (component is CNg) {
                ((CNg)component).E(storeType, store, password, subject);
            } else if (component is CNx) {
                ((CNx)component).E(storeType, store, password, subject);
            } else if (component is MC) {
                ((MC)component).K(storeType, store, password, subject);
            } else if (component is MY) {
                ((MY)component).T(storeType, store, password, subject);
            } else if (component is CSC) {
                ((CSC)component).k(storeType, store, password, subject);
            } else if (component is CSB) {
                ((CSB)component).d(storeType, store, password, subject);
            } else if (component is MD) {
                ((MD)component).K(storeType, store, password, subject);
            } else {
                // Same unrecognised-type failure as SetServerCertFile. ApplyServerCert catches it
                // and logs it, so an unsupported component silently skips the store-based load
                // there.
                throw new Exception("Object " + component + " is not an SSL-enabled component");
            }
        }

        /// <summary>
        /// Passes one setting string to the component's configuration method and returns whatever
        /// that method returns. This chain accepts many more types than the two certificate
        /// setters, including PushXmlParser and ArchiveExtractor. A component can therefore take an
        /// SSLServerCACerts setting through this method even when it has no certificate setter in
        /// the chains above. Order still matters: the first matching type handles the call.
        /// </summary>
        public static string Config(object component, string setting) {
            // Assigned in every branch that does not throw, so the return below always has a
            // definite value.
            string result;
            if (component is D)
               {
                result = ((D)component).KE(setting);
            } else if (component is MM) {
                result = ((MM)component).f(setting);
            } else if (component is CJO) {
                result = ((CJO)component).L(setting);
            } else if (component is iAf) {
                result = ((iAf)component).KR(setting);
            } else if (component is iRM)
            {
                result = ((iRM)component).KR(setting);
            } else if (component is iRU) {
                result = ((iRU)component).KR(setting);
            } else if (component is CJi) {
                result = ((CJi)component).L(setting);
            } else if (component is Cil) {
                result = ((Cil)component).d(setting);
            } else if (component is CQi) {
                result = ((CQi)component).p(setting);
            } else if (component is CQS) {
                result = ((CQS)component).t(setting);
            } else if (component is CQC) {
                result = ((CQC)component).L(setting);
            } else if (component is CQP) {
                result = ((CQP)component).E(setting);
            } else if (component is CQe) {
                result = ((CQe)component).F(setting);
            } else if (component is CQl) {
                result = ((CQl)component).V(setting);
            } else if (component is CQW) {
                result = ((CQW)component).V(setting);
            } else if (component is CQg) {
                result = ((CQg)component).F(setting);
            } else if (component is CQR) {
                result = ((CQR)component).a(setting);
            } else if (component is CQx) {
                result = ((CQx)component).V(setting);
            } else if (component is CQT) {
                result = ((CQT)component).MPf(setting);
            } else if (component is CQB) {
                result = ((CQB)component).o(setting);
            } else if (component is CQZ) {
                result = ((CQZ)component).L(setting);
            } else if (component is CMM) {
                result = ((CMM)component).q(setting);
            } else if (component is CMi) {
                result = ((CMi)component).w(setting);
            } else if (component is CMS) {
                result = ((CMS)component).d(setting);
            } else if (component is CMC) {
                result = ((CMC)component).j(setting);
            } else if (component is CMP) {
                result = ((CMP)component).w(setting);
            } else if (component is CMe) {
                result = ((CMe)component).k(setting);
            } else if (component is CMl) {
                result = ((CMl)component).F(setting);
            } else if (component is CMW) {
                result = ((CMW)component).F(setting);
            } else if (component is CMg) {
                result = ((CMg)component).y(setting);
            } else if (component is CMR) {
                result = ((CMR)component).F(setting);
            } else if (component is CMx) {
                result = ((CMx)component).H(setting);
            } else if (component is CMT) {
                result = ((CMT)component).F(setting);
            } else if (component is CMZ) {
                result = ((CMZ)component).F(setting);
            } else if (component is CJM) {
                result = ((CJM)component).t(setting);
            } else if (component is CJS) {
                result = ((CJS)component).t(setting);
            } else if (component is iOv) {
                result = ((iOv)component).j(setting);
            } else if (component is CJf) {
                result = ((CJf)component).s(setting);
            } else if (component is CJY) {
                result = ((CJY)component).F(setting);
            } else if (component is CJD) {
                result = ((CJD)component).j(setting);
            } else if (component is CJv) {
                result = ((CJv)component).F(setting);
            } else if (component is U) {
                result = ((U)component).K(setting);
            } else if (component is CJW) {
                result = ((CJW)component).o(setting);
            } else if (component is Mi) {
                result = ((Mi)component).l(setting);
            } else if (component is CJg) {
                result = ((CJg)component).k(setting);
            } else if (component is CJU) {
                result = ((CJU)component).a(setting);
            } else if (component is CJA) {
                result = ((CJA)component).d(setting);
            } else if (component is CJB) {
                result = ((CJB)component).c(setting);
            } else if (component is CiQ) {
                result = ((CiQ)component).t(setting);
            } else if (component is CiJ) {
                result = ((CiJ)component).m(setting);
            } else if (component is CiN) {
                result = ((CiN)component).I(setting);
            } else if (component is Cih) {
                result = ((Cih)component).q(setting);
            } else if (component is Cif) {
                result = ((Cif)component).r(setting);
            } else if (component is CiY) {
                result = ((CiY)component).L(setting);
            } else if (component is CiD) {
                result = ((CiD)component).y(setting);
            } else if (component is CiW) {
                result = ((CiW)component).d(setting);
            } else if (component is Cig) {
                result = ((Cig)component).y(setting);
            } else if (component is CiR) {
                result = ((CiR)component).o(setting);
            } else if (component is Cix) {
                result = ((Cix)component).L(setting);
            } else if (component is CiT) {
                result = ((CiT)component).L(setting);
            } else if (component is CiZ) {
                result = ((CiZ)component).s(setting);
            } else if (component is CNM) {
                result = ((CNM)component).E(setting);
            } else if (component is iPA) {
                result = ((iPA)component).KR(setting);
            } else if (component is CNi) {
                result = ((CNi)component).L(setting);
            } else if (component is CNS) {
                result = ((CNS)component).I(setting);
            } else if (component is CNC) {
                result = ((CNC)component).MPf(setting);
            } else if (component is CNP) {
                result = ((CNP)component).I(setting);
            } else if (component is ixW) {
                result = ((ixW)component).KR(setting);
            } else if (component is CNe) {
                result = ((CNe)component).s(setting);
            } else if (component is C) {
                result = ((C)component).E(setting);
            } else if (component is CNl) {
                result = ((CNl)component).X(setting);
            } else if (component is CNW) {
                result = ((CNW)component).F(setting);
            } else if (component is CNg) {
                result = ((CNg)component).E(setting);
            } else if (component is CNR) {
                result = ((CNR)component).I(setting);
            } else if (component is CNx) {
                result = ((CNx)component).m(setting);
            } else if (component is CNT) {
                result = ((CNT)component).d(setting);
            } else if (component is MC) {
                result = ((MC)component).w(setting);
            } else if (component is CNZ) {
                result = ((CNZ)component).u(setting);
            } else if (component is CSM) {
                result = ((CSM)component).a(setting);
            } else if (component is CSi) {
                result = ((CSi)component).a(setting);
            } else if (component is CSS) {
                result = ((CSS)component).a(setting);
            } else if (component is MY) {
                result = ((MY)component).I(setting);
            } else if (component is CSC) {
                result = ((CSC)component).y(setting);
            } else if (component is iOY) {
                result = ((iOY)component).V(setting);
            } else if (component is CSY) {
                result = ((CSY)component).m(setting);
            } else if (component is CSD) {
                result = ((CSD)component).y(setting);
            } else if (component is CSv) {
                result = ((CSv)component).c(setting);
            } else if (component is CSK) {
                result = ((CSK)component).H(setting);
            } else if (component is CSU) {
                result = ((CSU)component).F(setting);
            } else if (component is CSA) {
                result = ((CSA)component).r(setting);
            } else if (component is CSO) {
                result = ((CSO)component).t(setting);
            } else if (component is CSB) {
                result = ((CSB)component).L(setting);
            } else if (component is ChQ) {
                result = ((ChQ)component).a(setting);
            } else if (component is ChJ) {
                result = ((ChJ)component).y(setting);
            } else if (component is ChN) {
                result = ((ChN)component).t(setting);
            } else if (component is Chh) {
                result = ((Chh)component).s(setting);
            } else if (component is PushXmlParser) {
                result = ((PushXmlParser)component).z(setting);
            } else if (component is ChP) {
                result = ((ChP)component).n(setting);
            } else if (component is Che) {
                result = ((Che)component).t(setting);
            } else if (component is MD) {
                result = ((MD)component).s(setting);
            } else if (component is Chl) {
                result = ((Chl)component).MPf(setting);
            } else if (component is ArchiveExtractor) {
                result = ((ArchiveExtractor)component).V(setting);
            } else if (component is Chv) {
                result = ((Chv)component).j(setting);
            } else {
                // The wording differs from the certificate setters ("configurable" rather than
                // "SSL-enabled"), which lets a log reader tell which dispatcher rejected the
                // object.
                throw new Exception("Object " + component + " is not a configurable component");
            }
        
			// The value comes straight from the component; no null or empty check is applied here.
			return result;
		}

        /// <summary>
        /// Returns the value of il.y at the moment of the call. The source argument is not read, so
        /// any record, including null, gives the same result.
        /// </summary>
        public static iD GetSslValidator(OperationRecord source) {
            iD validator = il.y;
                    return validator;
        }

        /// <summary>
        /// Overload with the same body as the OperationRecord version: it returns il.y and does not
        /// read the connection, so passing null does not throw here.
        /// </summary>
        public static iD GetSslValidator(EvdeFen.Sql.IDataConnection connection) {
            iD validator = il.y;
                    return validator;
        }

		/// <summary>
		/// Picks the certificate value from the connection and forwards it, together with the
		/// connection's logger, to ApplyServerCert. A null connection throws NullReferenceException
		/// on the first property read, before anything is applied to the component.
		/// </summary>
		public static void ApplyServerCertFromConnection(object component, EvdeFen.Sql.IDataConnection connection) {
			// The SSLServerCert property is consulted first; SSLCert is only a fallback.
			string cert = connection.GetConnectionProperty("SSLServerCert");
			// When PY.FM reports true for the SSLServerCert value, SSLCert is read instead. For
			// example, a connection that sets only SSLCert ends up applying that value.
			if (PY.FM(cert))
			{
				// The fallback value is not tested again here; ApplyServerCert repeats the PY.FM
				// test and returns early if this value also fails it.
				cert = connection.GetConnectionProperty("SSLCert");
			}
			// GetLogger may return null; ApplyServerCert handles a null logger by skipping its log
			// calls, so no check is needed here.
			ApplyServerCert(component, cert, connection.GetLogger());
		}

		/// <summary>
		/// Applies a certificate value to a component in up to three steps. If the isWildcard flag
		/// is false, it first tries a file load, then a store load if the file load was skipped or
		/// failed. In every case it then sets SSLServerCACerts through Config. Each step catches
		/// its own exception and logs it at level 4, so a failure in one step never stops the next.
		/// No exception escapes this method from those three calls.
		/// </summary>
		public static void ApplyServerCert(object component, string cert, EvdeFen.Sql.ILogger logger) {
            // Early exit: when PY.FM reports true for the value, the component is left untouched
            // and nothing is logged.
            if (PY.FM(cert)) {
                return;
            }
			// The isWildcard flag decides whether the two certificate setters run at all. When
			// PY.Er(...) returns true, only the Config step below is attempted.
			bool isWildcard = PY.Er(Convert.ToString('*'), cert);
			// Tracks whether the file load succeeded. It starts false so the store attempt runs
			// whenever the file branch is skipped or throws.
			bool loaded = false;
			if (!isWildcard)
			{
				// The file attempt is made only when PY.E reports true for the value. Otherwise
				// control goes straight to the store attempt with loaded still false.
				if (PY.E(cert))
				{
					try
					{
						// SetServerCertFile throws for an unrecognised component and lets the
						// component's own exceptions through. Either case lands in the catch below
						// with loaded still false.
						SetServerCertFile(component, cert);
						// Reached only when the setter returned normally. Setting the flag here is
						// what suppresses the store attempt that follows.
						loaded = true;
					}
					catch (Exception error)
					{
						if (logger != null)
						{
							// The log text names the file path route so it can be told apart from
							// the store and CA entries below; PY.gs(error) supplies the argument
							// for the {0} placeholder.
							logger.Log(4, ExcelLogModule.R, "SSLServerCert File: {0}", PY.gs(error));
						}
					}
				}
				// Runs after a file failure or when the file branch was skipped, so a value can
				// get two attempts but is never applied through both setters successfully.
				if (!loaded)
				{
					try
					{
						// Store type 9 with an empty password and "*" as the subject. The value
						// goes through PY.Ey(cert, false) before being passed as the store
						// contents. The same transformed value is used again in the Config step
						// below.
						SetServerCert(component, 9, PY.Ey(cert, false), "", Convert.ToString('*'));
					}
					catch (Exception error)
					{
						if (logger != null)
						{
							// A failure here is logged but not retried, so the component may end
							// up with no server certificate set by this method.
							logger.Log(4, ExcelLogModule.R, "SSLServerCert Encoded: {0}", PY.gs(error));
						}
					}
				}
			}
			// Runs whatever the isWildcard flag and the earlier steps produced, so the CA setting
			// is attempted even when both certificate setters failed.
			try
			{
				// Builds a name=value setting string. For example, when PY.Ey returns "X", the
				// component receives "SSLServerCACerts=X". Config's return value is discarded.
				Config(component, "SSLServerCACerts=" + PY.Ey(cert, false));
			}
			catch (Exception error)
			{
				// As in the earlier catches, a null logger means the failure disappears without
				// any trace.
				if (logger != null)
				{
					logger.Log(4, ExcelLogModule.R, "SSLServerCACert: {0}", PY.gs(error));
				}
			}
		}
	}
}
