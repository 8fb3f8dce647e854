/*
 * Runs one JSON data request. R reads the connection and attributes from the OperationContext. If
 * a uri is given, it resolves it and sends a request whose content goes to the JsonRowReader. If
 * only text is given, it passes the text to the reader directly. B cancels the request, and the
 * two L overloads pass text to the reader and then finish it. Parse failures from the reader are
 * kept in j instead of being thrown, so R can rethrow them after FinishResponse. The fields set in
 * R are the ones B, L and the private helpers read later.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class GGG
    {
        /// <summary>
        /// GGK handler, created in R only for two of the StorageSourceRegistry kinds; it is left
        /// unset for the others.
        /// </summary>
        internal GGK V;
        /// <summary>
        /// Reader that receives the content. When it is null, R attaches no status checker, and
        /// both L overloads do nothing with it.
        /// </summary>
        protected internal JsonRowReader dvl = null;
        /// <summary>
        /// Store returned by the request. B and FinishResponse use it only when it is non-null, so
        /// both can run before R has assigned it.
        /// </summary>
        protected internal IFileStore x = null;
        /// <summary>
        /// Deferred error. The L overloads store LO failures here instead of throwing them. R's
        /// finally block rethrows it only when the request did not already fail.
        /// </summary>
        protected internal LO j = null;
        /// <summary>
        /// Set once by B. R checks it to swallow the exception that a cancelled request raises.
        /// </summary>
        private bool cancelled = false;
        /// <summary>
        /// Built in R only when a reader is present. While it is null, ThrowStatusError has no
        /// effect.
        /// </summary>
        private ResponseStatusChecker statusChecker = null;

        /// <summary>
        /// Requires uri or text. A uri takes the request branch and returns from inside it. Text is
        /// parsed only when uri is absent.
        /// </summary>
        protected internal void R(OperationContext input)
        {
            IDataConnection dataConnection = (IDataConnection)input.pD("connection");
            string fileLocation = input.bj("filelocation");
            string uri = input.bj("uri");
            string text = input.bj("text");
            bool ignoreContentType = TextUtil.aW(input.bj("ignorecontenttype"), false);
            bool parseDisabled = !TextUtil.aW(input.bj("parsedata"), true);
            bool flag = !TextUtil.jY(uri) || !TextUtil.jY(text);
            if (!flag)
            {
                throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "The uri or text attribute must be specified."));
            }

            flag = TextUtil.jY(uri);
            if (!flag)
            {
                bool failed = false;

                try
                {
                    // The resolved kind picks the path. One kind is rejected with an error.
                    // Another has the uri combined with fileLocation. Two kinds route the request
                    // through a GGK handler, and every other kind uses request.v().
                    StorageSource uriType = ynE.t(uri, dataConnection);
                    flag = uriType == StorageSourceRegistry.k;
                    if (flag)
                    {
                        throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, 327683, "Could not resolve URI " + uri + ", check that a file exists there"));
                    }

                    flag = uriType == StorageSourceRegistry.o;
                    if (flag)
                    {
                        uri = TextUtil.v(fileLocation, TextUtil.N(uri));
                    }

                    NamedValues requestInput = input.Qr();
                    TextUtil.HB(input.QQ(), requestInput, false);
                    // URI is set to the final, possibly rebased, uri before yMI.J and the ynO
                    // constructor read requestInput.
                    requestInput.sY("URI", uri);
                    yMI.J(input, requestInput, (ID)dataConnection);

                    ynO request = new ynO(input, requestInput);
                    flag = dvl != null;
                    if (flag)
                    {
                        // The three result-code attributes are stored again under errorcodepath,
                        // successcodepath and errormessagepath. This happens before
                        // ResponseStatusChecker is built from requestInput.
                        requestInput.sn("errorcodepath", requestInput.po("resultcodexpath"));
                        requestInput.sn("successcodepath", requestInput.po("resultsuccesscode"));
                        requestInput.sn("errormessagepath", requestInput.po("errormsgxpath"));
                        statusChecker = new ResponseStatusChecker(requestInput);
                        dvl.B(statusChecker);
                        request.B(dvl);
                    }
                    else if (parseDisabled)
                    {
                        // With no reader and parsing turned off, a GGL bound to this object is
                        // attached instead.
                        request.B(new GGL(this));
                    }

                    flag = uriType == StorageSourceRegistry.Y || uriType == StorageSourceRegistry.P;
                    if (flag)
                    {
                        V = new GGK(request, dvl);
                        V.v(ignoreContentType);
                        x = request.M(V);
                    }
                    else
                    {
                        x = request.v();
                    }

                    StorageEntry responseInfo = new StorageEntry(request.O(), request.e());
                    x.VW(responseInfo);
                    // The status check is inside the try, so a status error after a completed
                    // transfer goes through the same catch as any other failure.
                    ThrowStatusError();
                }
                catch (Exception ex)
                {
                    // A failure after B set cancelled is swallowed and failed is cleared. This
                    // lets the finally block still rethrow a deferred error held in j.
                    failed = true;
                    flag = cancelled;
                    if (flag)
                    {
                        failed = false;
                    }
                    else
                    {
                        throw yw.P(ex);
                    }
                }
                finally
                {
                    // FinishResponse runs on every exit. j is thrown only when no other exception
                    // is already leaving R.
                    FinishResponse();
                    flag = failed || j == null;
                    if (!flag)
                    {
                        throw j;
                    }
                }

                return;
            }

            // Inline text is fed to the reader and then finished. Errors from either call are
            // recorded in j rather than thrown from R.
            L(text);
            L();
        }

        /// <summary>
        /// Works at most once. It sets cancelled first, so that R's catch treats the failure it
        /// causes as expected. It then finishes the reader and calls ro on the store, ignoring any
        /// exception.
        /// </summary>
        public void B()
        {
            bool flag = cancelled;
            if (!flag)
            {
                try
                {
                    cancelled = true;
                    L();
                    flag = x != null;
                    if (flag)
                    {
                        x.ro();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Any LO from the reader is kept in j. Other exception types propagate to the caller.
        /// </summary>
        public void L(string text)
        {
            try
            {
                bool flag = dvl != null;
                if (flag)
                {
                    dvl.M(text);
                }
            }
            catch (LO ex)
            {
                j = ex;
            }
        }

        /// <summary>
        /// The status error is checked before dvl.e, so a reported status error stops the reader
        /// from being finished. Non-LO exceptions are wrapped in TO before being stored.
        /// </summary>
        public void L()
        {
            try
            {
                ThrowStatusError();
                bool flag = dvl != null;
                if (flag)
                {
                    dvl.e();
                }
            }
            catch (LO ex)
            {
                j = ex;
            }
            catch (Exception ex2)
            {
                j = new TO(ex2);
            }
        }

        private void ThrowStatusError()
        {
            // Once j holds an error, no new status error is raised, so the first recorded error is
            // kept.
            bool flag = j != null || statusChecker == null;
            if (!flag)
            {
                LO error = statusChecker.w();
                flag = error != null;
                if (flag)
                {
                    throw error;
                }
            }
        }

        private void FinishResponse()
        {
            bool flag = x != null;
            if (!flag)
            {
                return;
            }

            x.IK();
        }
    }
}
