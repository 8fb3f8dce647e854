using System;
using EvdeFen.Sql;

namespace bj220w
{
    /// <summary>
    /// A delegate method that retries in case of certain network-related exceptions.
    /// </summary>
    internal class RetryHandler : TL
    {
        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override void eY()
        {
            // The retrying wrapper is only built when the wrapped object is an IRetryableError, because the
            // retry loop reports errors and asks whether to retry through that interface; any
            // other object leaves bau null.
            if (q is IRetryableError)
            {
                bau = new ph(q, (IRetryableError)q, c);
            }
            else
            {
                bau = null;
            }
        }

        internal sealed class ph : TD
        {
            private int retryDelay;
            private int maxRetries;
            private EvdeFen.Sql.IDataAccess dataAccess;
            private IRetryableError networkError;
            private EvdeFen.Sql.IDataConnection connection;

            /// <summary>
            /// {@inheritDoc}
            /// </summary>
            public ph(EvdeFen.Sql.IDataAccess access, IRetryableError error, EvdeFen.Sql.IDataConnection dataConnection)
            {
                dataAccess = access;
                networkError = error;
                connection = dataConnection;
                retryDelay = VgT.E(dataConnection);
                maxRetries = VgT.X(dataConnection);
            }

            /// <summary>
            /// {@inheritDoc}
            /// </summary>
            public override Object gs(Delegate method, Object[] args)
            {
                Object result = null;
                int attempt = 0;
                // Starts from the configured delay, but a gg error with a positive T() replaces
                // it, and that value carries over to every later attempt.
                int delay = retryDelay;
                Exception error = null;
                while (true)
                {
                    Exception cause = null;
                    try
                    {
                        // Attempt is counted before the call, so with maxRetries of 3 the method
                        // runs at most four times: the first try plus three retries.
                        attempt += 1;
                        result = method.DynamicInvoke(args);
                        error = null;
                    }
                    catch (Exception ex)
                    {
                        // Only gg or us failures are retried, and only while attempts stay within
                        // maxRetries; any other exception falls through and is rethrown at once.
                        if (attempt <= maxRetries && (gp.Eq(ex, typeof(gg)) || gp.Eq(ex, typeof(us))))
                        {
                            cause = gp.EK(ex, typeof(gg));
                            if (cause != null)
                            {
                                if (((gg)cause).T() > 0)
                                {
                                    delay = ((gg)cause).T();
                                }
                            }
                            else
                            {
                                cause = gp.EK(ex, typeof(us));
                            }
                            // Neither wanted type could be pulled out of the exception, so the
                            // error is reported and the loop ends; error stays null in this case,
                            // so the call returns the last result instead of throwing.
                            if (cause == null)
                            {
                                networkError.h(ex);
                                break;
                            }
                            if (connection.GetLogger() != null)
                            {
                                {
                                    connection.GetLogger().Log(1, "Core ", FZ.O("Retrying the request attempt number [{0}] after finding error: {1}"
                                        , attempt, gp.mh(cause)));
                                }
                            }
                            // The pause comes before asking networkError whether to go on, so a
                            // final refusal still costs one full delay.
                            System.Threading.Thread.Sleep(delay);
                            if (networkError.M(cause))
                            {
                                continue;
                            }
                            // A DynamicInvoke failure arrives wrapped, so the inner exception is
                            // preferred; it is the one the caller actually threw.
                            if (ex.InnerException != null)
                            {
                                error = ex.InnerException;
                            }
                            else
                            {
                                error = ex;
                            }
                            break;
                        }
                        if (ex.InnerException != null)
                        {
                            networkError.h(ex.InnerException);
                            error = ex.InnerException;
                        }
                        else
                        {
                            networkError.h(ex);
                            error = ex;
                        }
                    }

                    // A successful call also reaches this break, which ends the loop after the
                    // first attempt that does not throw.
                    break;
                }
                if (error != null)
                {
                    throw error;
                }
                return result;
            }
        }
    }
}
