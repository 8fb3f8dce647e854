using System;

namespace bao220o
{
    class TimeTrackingModOperation:TimeTrackingOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TimeTrackingComponent timeTracking = new TimeTrackingComponent(context);

            try
            {
                this.UpdateTimeTracking(context, timeTracking);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
        }

        public string pu()
        {
            string result = "";

            return result;
        }

        protected internal override int Cm()
        {
            int result = 1;

            return result;
        }

        private void UpdateTimeTracking(OperationContext context, TimeTrackingComponent timeTracking)
        {
            string id = context.Oz("id");
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                timeTracking.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "TimeTracking");

            this.D(context, "TimeTrackingQuery", null);

            try
            {
                this.j(context, timeTracking, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, timeTracking.CN());
            }

            this.Y(context, "TimeTrackingQuery", timeTracking.Ce());

            this.M(context, timeTracking);

            this.D(context, "TimeTrackingMod", null);

            try
            {
                this.c(context, timeTracking);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, timeTracking.CN());
            }

            this.Y(context, "TimeTrackingMod", null);

            this.G(context, timeTracking);
            this.A(context, timeTracking);
        }
    }
}
