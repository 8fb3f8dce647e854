using System;

namespace bao220o
{
    internal class EmployeeAddOperation : EmployeeOperationBase, IQbOperation
    {
        public void rz(OperationContext request)
        {
            TTF command = new TTF(request);
            try
            {
                this.ExecuteAdd(request, command);
            }
            catch (Exception ex)
            {
                // Every failure, including the validation error below, reaches the caller wrapped
                // in YK.
                throw new YK(ex);
            }
        }

        public string pu()
        {
            string result = "";
            return result;
        }

        private void ExecuteAdd(OperationContext request, TTF command)
        {
            // Integer overflow inside this block raises OverflowException instead of wrapping
            // silently.
            checked
            {
                bool missing = !TextHelpers.oG(request.Oz("name"));
                if (!missing)
                {
                    // Thrown before G or D runs, so no request is built or sent for this input.
                    throw QbErrors.n("500", "Employee name is missing.", new object[0]);
                }

                base.G(request, command);
                D(request, "EmployeeAdd", (string)null);
                missing = !TextHelpers.oG(request.Oz("writetofile"));
                if (!missing)
                {
                    try
                    {
                        U(request, command);
                    }
                    catch (Exception ex)
                    {
                        throw new YK(ex);
                    }
                    finally
                    {
                        // Runs even when U throws, so D always receives the command's CN() output
                        // before the YK wrapper propagates.
                        base.D(request, (string)null, command.CN());
                    }
                    this.Y(request, "EmployeeAdd", null);
                    Q(request, command);
                    X(request, command);
                }
                else
                {
                    // The flag is added before CN() is read on the next line, so the written
                    // output includes it.
                    command.CB("FullRequest=True");
                    this.XJ(request, command.CN());
                }
            }
        }

        protected internal override int Cm()
        {
            int result = 0;
            return result;
        }
    }
}
