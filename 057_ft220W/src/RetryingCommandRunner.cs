namespace ft220W
{
    using System;
    using System.Data.CData.ActCRM;
    using System.Threading;

    internal class IteratorState : TEp
    {
        public ENh X;
        public void pa()
        {
            if (X != null)
            {
                X.Mc();
                X = null;
            }
        }
        public IteratorState() : base() { }
    }

    /// <summary>
    /// Runs a command or a named operation with retries; one instance keeps its delay and last
    /// error across calls to qr, and each call starts its retry count at zero.
    /// </summary>
    internal class RetryingCommandRunner : TQC
    {
        private int retryCount;
        private int retryDelay;
        private int maxRetries;
        private int bulkRetryCount;
        private string commandText;
        private ENI innerConnection;
        private System.Exception lastException;

        protected internal oXN a;

        public RetryingCommandRunner(string text, ENI connection)
        {
            this.innerConnection = connection;
            commandText = text;
            this.retryCount = 0;
            this.bulkRetryCount = 0;
            // One attempt until A supplies the configured limit and initial delay.
            this.maxRetries = 1;
        }

        public void qr(ToQ e)
        {
            var succeeded = false;
            TRY.TD state = (TRY.TD)e.ol();
            retryCount = 0;
            while (retryCount < maxRetries)
            {
                oCF retryError = null;
                try
                {
                    this.Execute(state);
                    // Resets the count and restores the configured delay after a success, so a
                    // later call does not start from a doubled delay.
                    retryCount = 0;
                    retryDelay = TIa.j(a);
                    succeeded = true;
                    break;
                }
                catch (oCF ex)
                {
                    retryError = ex;
                }
                catch (ENT ex)
                {
                    // Looks for an oJm cause; the bulk path is taken at most twice per instance,
                    // and an error thrown by that re-execution escapes this method without further
                    // retries.
                    System.Exception cause = oCm.CU(ex, typeof(oJm));
                    if ((cause != null) && (bulkRetryCount < 2))
                    {
                        if (cause is okY)
                        {
                            new omw(this.a, null).s(omT.BULK_COPY);
                        }
                        this.Execute(state);
                        bulkRetryCount++;
                        succeeded = true;
                        break;
                    }
                    else
                    {
                        retryError = FindRetryableException(ex);
                        if (retryError == null)
                        {
                            // An ENT with no oCF anywhere in its inner-exception chain is not
                            // retried.
                            throw;
                        }
                    }
                }
                if (retryError != null)
                {
                    // A positive delay from the error replaces the current delay before sleeping.
                    if (retryError.D() > 0)
                    {
                        retryDelay = retryError.D();
                    }
                    System.Threading.Thread.Sleep(retryDelay);
                    RecordRetry(retryError);
                }
            }
            // With maxRetries at zero or below, the loop never runs and the method returns without
            // executing anything.
            if (!succeeded)
            {
                if (lastException != null)
                {
                    // Rethrows only the last recorded retryable error; the original stack trace is
                    // replaced.
                    throw lastException;
                }
            }
        }

        public string pe()
        {
            return commandText;
        }

        internal void A(oXN connection)
        {
            this.a = connection;
            this.retryDelay = TIa.j(this.a);
            this.maxRetries = TIa.i(this.a);
        }

        private void Execute(TRY.TD state)
        {
            if (state.Y is ENJ)
            {
                this.ExecuteCommand((ENJ)state.Y, state);
                return;
            }
            if (state.Y is string)
            {
                this.ExecuteNamed((string)state.Y, state);
                return;
            }
            throw oNz.C("CoreException", "Unsupported operation.");
        }

        private void ExecuteNamed(string name, TRY.TD state)
        {
            oNl operation = state.dqp.E(name);
            if (operation == null)
            {
                throw oNz.C("CoreException", "Unsupported operation.");
            }
            ENI target = state.m.dh();
            ((TNX)target).Q(true);
            oCm.Rl(this.innerConnection, target, false);
            ((TNX)target).Q(false);
            if (oCm.Ah(operation.q))
            {
                state.m.al(operation.A);
                return;
            }
            TsN request = new TsN((string)null);
            TNv output = ((TXo)state.m).B();
            request.B(operation.f, operation.Y, operation.q, null, null);
            request.oo(output);
        }

        private void ExecuteCommand(ENJ command, TRY.TD state)
        {
            state.m.TN(command, this.innerConnection);
        }

        private void RecordRetry(oCF error)
        {
            this.retryCount += 1;
            // Only an error reporting a negative delay doubles the delay, e.g. 1000 then 2000 then
            // 4000 ms; with zero the delay stays unchanged.
            if (error.D() < 0)
            {
                this.retryDelay *= 2;
            }

            this.lastException = error;
            if (this.a != null)
            {
                this.a.q(oNa.A("Retrying the request attempt number [{0}] after finding error: {1}", this.retryCount, oCm.qR(error)), 2, "INFO", "Connec");
            }
        }

        private oCF FindRetryableException(ENT error)
        {
            // Starts at the inner exception, so an oCF at the top level is not matched here.
            for (System.Exception inner = error.InnerException; inner != null; inner = inner.InnerException)
            {
                if (inner is oCF)
                {
                    return (oCF)inner;
                }
            }
            return null;
        }
    }
}
