using System;

namespace bao220o
{
    /// <summary>
    /// Prepares an "add" request for a record: either writes it out locally with its follow-up
    /// steps, or submits it as a full request, depending on the "writetofile" setting.
    /// </summary>
    internal class CheckAddOperation : CheckOperationBase, IQbOperation
    {

        public void rz(OperationContext dataRow)
        {
            TJZ oAuthConnection = new TJZ(dataRow);
            try
            {
                ProcessRequest(dataRow, oAuthConnection);
            }
            catch (Exception e)
            {
                // Every failure leaves as YK, so callers catch one exception type.
                throw new YK(e);
            }
        }

        public string pu()
        {
            string requestId = "";

            return requestId;
        }

        private void ProcessRequest(OperationContext dataRow, TJZ oAuthConnection)
        {
            c(dataRow, oAuthConnection);
            D(dataRow, "CheckAdd", (string)null);

            if (TextHelpers.oG(dataRow.Oz("writetofile")))
            {
                try
                {
                    try
                    {
                        X(dataRow, oAuthConnection);
                    }
                    catch (Exception e)
                    {
                        throw new YK(e);
                    }
                }
                finally
                {
                    // In finally, so D runs with the connection's CN value even when X throws.
                    D(dataRow, (string)null, oAuthConnection.CN());
                }

                Y(dataRow, "CheckAdd", null);
                Q(dataRow, oAuthConnection);
                n(dataRow, oAuthConnection);
                // Return here so the file path never also submits the full request below.
                return;
            }

            // Set before XJ, which reads the connection's CN value.
            oAuthConnection.CB("FullRequest=True");

            XJ(dataRow, oAuthConnection.CN());
        }

        protected internal override int Cm()
        {
            int result = 0;
            return result;
        }
    }
}
