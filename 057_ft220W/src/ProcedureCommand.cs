using EvdeFen.Sql;

namespace ft220W
{
    internal class ProcedureCommand : EgC, ENJ
    {
        public string Mg()
        {
            return "";
        }

        public void hV(ENQ f)
        {
            this.dT(f);
            string operationName = f.aq("operationName");

            if (oCm.VU("AddContactToOpportunity", operationName))
            {
                a.TN(new ENm(), this.Y);
                return;
            }
            if (oCm.VU("AddCompanyToOpportunity", operationName))
            {
                a.TN(new ENs(), this.Y);
                return;
            }
            if (oCm.VU("AddGroupToOpportunity", operationName))
            {
                a.TN(new ENa(), this.Y);
                return;
            }
            if (oCm.VU("UnclearActivity", operationName))
            {
                a.TN(new EgU(), this.Y);
                return;
            }
            if (oCm.VU("AddOrRemoveContactToActivity", operationName))
            {
                a.TN(new EgQ(), this.Y);
                return;
            }
            if (oCm.VU("ClearActivityAlarms", operationName))
            {
                a.TN(new EgT(), this.Y);
                return;
            }
            if (oCm.VU("AddContactToGroup", operationName))
            {
                a.TN(new ENN(), this.Y);
                return;
            }
            if (oCm.VU("UpdateContactAccessLevel", operationName))
            {
                a.TN(new EgI(), this.Y);
                return;
            }
            if (oCm.VU("AddOrRemoveContactToCompany", operationName))
            {
                a.TN(new EgE(), this.Y);
                return;
            }
            if (oCm.VU("ClearActivity", operationName))
            {
                a.TN(new Ego(), this.Y);
                return;
            }
            if (oCm.VU("AddOpportunityProduct", operationName))
            {
                a.TN(new ENz(), this.Y);
                return;

            }
            if (oCm.VU("AddContactToNote", operationName))
            {
                a.TN(new ENg(), this.Y);
                return;
            }
            if (oCm.VU("SubscribeContactToHotLeads", operationName))
            {
                a.TN(new Egw(), this.Y);
            }
        }
    }
}
