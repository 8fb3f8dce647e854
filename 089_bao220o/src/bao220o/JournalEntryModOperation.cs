using System;

namespace bao220o
{
    class JournalEntryModOperation:JournalEntryOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TYo entry = new TYo(context);

            try
            {
                this.UpdateJournalEntry(context, entry);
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

        private void UpdateJournalEntry(OperationContext context, TYo entry)
        {
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                entry.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "JournalEntry");

            this.D(context, "JournalEntryQuery", null);

            try
            {
                this.t(context, entry, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, entry.CN());
            }

            this.Y(context, "JournalEntryQuery", entry.Ce());

            this.eI(context, entry);
            this.eq(context, entry);

            this.D(context, "JournalEntryMod", null);

            try
            {
                this.mr(context, entry);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, entry.CN());
            }

            this.Y(context, "JournalEntryMod", null);

            this.ez(context, entry);
            this.mJ(context, entry);
        }
    }
}
