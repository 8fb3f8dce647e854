/*
 * Runs only the shared Initialize step for a request, without a row handler, and rethrows any
 * exception from it as a ConnectorException built from that exception.
 */
using System;

namespace SuiteCrmConnector {
    internal class SafeExecutor: SuiteCrmOperation, IOperation {
        private ImportRequest request;

        public string GetText()
        {
            string text="";

            return text;
        }

        public void Execute(ImportRequest request)
        {
            try {
                this.request=request;

                this.Initialize(this.request,false);
            } catch (System.Exception exception) {
                throw new ConnectorException("",qxy.t(exception));
            }
        }
    }
}
