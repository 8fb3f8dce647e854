/*
 * Updates an InventoryAdjustment by id. rz builds a TJI and passes any exception from the private
 * D to new YK. D may add IncludeRetElements and then checks the id. It runs an
 * "InventoryAdjustmentQuery" step through A, applies W and then M, runs an
 * "InventoryAdjustmentMod" step through G, and finishes with X. Each step is opened by the
 * three-argument D with its name and null and closed in a finally block by D with the TJI's CN().
 */
using System;

namespace bao220o
{
    class Operation_InventoryAdjustment : InventoryAdjustmentOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            TJI inventoryAdjustment = new TJI(d);
            try
            {
                // The TJI is built before the try, so a failure in its constructor leaves rz
                // without passing through new YK.
                this.D(d,inventoryAdjustment);
            }
            catch (Exception cf)
            {
                throw new YK(cf);
            }
        }
        public string pu()
        {
            string d = "";
            return d;
        }

        private void D(OperationContext d, TJI inventoryAdjustment)
        {
            string j = d.Oz("id");
            // The IncludeRetElements entry is added before the id is checked, so it is already set
            // when a missing id throws.
            bool r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                inventoryAdjustment.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            r = !TextHelpers.oG(j);
            System.Exception m;
            // When oG reports true for the id, the code-500 error names "InventoryAdjustment".
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "InventoryAdjustment";
                throw QbErrors.n(u, w, s);
            }
            D(d, "InventoryAdjustmentQuery", (string)null);
            try
            {
                try
                {
                    // A's exception goes to new YK, and the outer finally still closes the step
                    // with CN().
                    A(d, inventoryAdjustment, j);
                }
                catch (System.Exception x)
                {
                    m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, inventoryAdjustment.CN());
            }
            this.Y(d, "InventoryAdjustmentQuery", inventoryAdjustment.Ce());
            // W and then M run between the query's Y call and the opening of the Mod step.
            this.W(d, inventoryAdjustment);
            M(d, inventoryAdjustment);
            D(d, "InventoryAdjustmentMod", (string)null);
            try
            {
                try
                {
                    // An exception from G is passed to new YK, and the finally still runs the
                    // closing D.
                    this.G(d, inventoryAdjustment);
                }
                catch (System.Exception x)
                {
                    m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, inventoryAdjustment.CN());
            }
            D(d, "InventoryAdjustmentMod", (string)null);
            X(d, inventoryAdjustment);
        }
        protected internal override int Cm()
        {
            int num = 1;
            return num;
        }
    }
}
