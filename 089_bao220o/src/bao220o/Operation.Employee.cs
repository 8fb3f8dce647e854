/*
 * Updates an Employee by id. rz builds a TTF and passes any exception from h to new YK. h checks
 * the id and may add IncludeRetElements. It runs an "EmployeeQuery" step through the
 * three-argument D(d, e, j), applies G, and runs an "EmployeeMod" step through i, then calls Q and
 * X. Each step is opened by this.D with its name and null, closed in a finally block by base.D
 * with e.CN(), and followed by Y under the same name.
 */
using System;


namespace bao220o
{
    class Operation_Employee : EmployeeOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            TTF e = new TTF(d);
            try
            {
                h(d, e);
            }
            catch (System.Exception cf)
            {
                throw new YK(cf);
            }
        }
        public string pu()
        {
            string d = "";
            return d;
        }


        private void h(OperationContext d, TTF e)
        {
            string j;
            j = d.Oz("id");
            System.Exception m;
            bool r = !TextHelpers.oG(j);
            // The code-500 error names "Employee" and is thrown before any D call.
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Employee";
                throw QbErrors.n(u, w, s);
            }
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            this.D(d, "EmployeeQuery", (string)null);
            try
            {
                try
                {
                    // This D overload takes the TTF and id; the step brackets use the string
                    // overloads.
                    this.D(d, e, j);
                }
                catch (System.Exception x)
                {
                    m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                // base.D bypasses any override of D in this class for the closing call.
                base.D(d, (string)null, e.CN());
            }

            this.Y(d, "EmployeeQuery", e.Ce());

            this.G(d, e);

            this.D(d, "EmployeeMod", (string)null);
            try
            {
                try
                {
                    this.i(d, e);
                }
                catch (System.Exception x)
                {
                    m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                base.D(d, (string)null, e.CN());
            }
          
            this.Y(d, "EmployeeMod", null);

            // Q and X run only once the Mod step and its Y call have completed.
            Q(d, e);
            X(d, e);
        }
        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }
    }
}
