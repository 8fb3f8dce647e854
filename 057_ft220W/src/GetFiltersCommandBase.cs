using ft220W;

namespace ft220W
{
    /// <summary>
    /// Base class for GetFilters command.
    /// </summary>
    internal abstract class GetFiltersCommandBase : TzU, ENJ
    {
        /// <summary>
        /// Provide filterable columns.
        /// </summary>
        public abstract void t();

        /// <summary>
        /// Returns empty string because no special classpath architecture.
        /// </summary>
        public string Mg()
        {
            return "";
        }

        /// <summary>
        /// Executes the query logic for GetFilters..
        /// This method should not be overridden.
        /// </summary>
        public virtual void hV(ENQ e)
        {
            W(e);
            P();
        }

        /// <summary>
        /// Executes the pre-query logic (sets up system for query).
        /// </summary>
        public virtual void W(ENQ e)
        {
            this.dT(e);
            // Assign values to required generic variables and generate filters table
            base.t = "/";
            cnp = "get";
        }

        /// <summary>
        /// Executes the core query logic.
        /// </summary>
        public virtual void P()
        {
            t();
            a.eI(this.C);
            a.Q(base.t);
            a.u(cnp);
            x(cnq, base.P, a);
        }
    }
}
