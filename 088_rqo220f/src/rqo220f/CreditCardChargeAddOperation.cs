using System;
using System.Resources;

namespace rqo220f
{
    internal class CreditCardChargeAddOperation : CreditCardChargeOperationBase, IQbOperation
    {
        public void pz(OperationItem context)
        {
            KvO builder = new KvO(context);
            try
            {
                Execute(context, builder);
            }
            catch (System.Exception ex)
            {
                // Any failure leaves pz wrapped in OperationException.
                throw new OperationException(ex);
            }
        }

        public string uB()
        {
            string result = "";
            return result;
        }

        private void Execute(OperationItem context, KvO builder)
        {
            D(context, builder);
            Z(context, "CreditCardChargeAdd", null);
            // The request is written to a file only when the "writetofile" value passes the StringUtil.oC
            // check; the negation makes that check's failure mean send.
            bool writeToFile = !StringUtil.oC(context.Ez("writetofile"));
            if (!writeToFile)
            {
                try
                {
                    try
                    {
                        T(context, builder);
                    }
                    catch (System.Exception ex)
                    {
                        throw new OperationException(ex);
                    }
                }
                finally
                {
                    // Runs in finally so Z receives the request text from builder even when T
                    // throws.
                    Z(context, null, builder.Rq());
                }

                this.Kh(context, "CreditCardChargeAdd", null);
                a(context, builder);
                this.Q(context, builder);
            }
            else
            {
                // Marking the request as full before taking its text means the file holds the
                // complete request rather than sending it.
                builder.Rj("FullRequest=True");
                Wf(context, builder.Rq());
            }
        }

        protected internal override int Rt()
        {
            int result = 0;
            return result;
        }
    }
}
