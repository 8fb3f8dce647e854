using System;
using EvdeFen.Soap;

namespace dno220X {
    internal class ExecuteLogoutProcedure : OperationBase, IProviderOperation {
        public void ft(qAx k) {
            this.j(k);
            // Applies the connection property through ListColumnsProcedure before the call is passed straight on to
            // E.F.
            ListColumnsProcedure.S(this.csz.GetConnectionProperty(Bnw.c));
            E.F(k, this.o);
		}

		public String fI() {
			return null;
		}
	}
}
