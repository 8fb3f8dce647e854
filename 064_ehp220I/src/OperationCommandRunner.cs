/*
 * Runs one operation as a request and collects the rows it produces. tB stores opSettings in the
 * context, then runs the command with this object as row handler. Each row passed to rp is added
 * to the list that tF returns.
 */
namespace ehp220I {
  using EvdeFen.ADO;

  class OperationCommandRunner : RequestRunner, IRowHandler {
      private readonly OperationContext operation;
      private readonly IOperation command = null;
      private readonly NamedValues settings = null;
      private RequestSettings opSettings = null;
      private readonly yRe<NamedValues> results = new yRe<NamedValues>();

      public OperationCommandRunner(OperationContext operation, IOperation command, NamedValues settings, RequestSettings opSettings) : base() {
          this.operation = operation; this.command = command; this.settings = settings; this.opSettings = opSettings;
      }

      public override void tB() {
          operation.aD("opSettings", opSettings);
          operation.kU(command, settings, this);
      }

      public override yRe<NamedValues> tF() {
          return results;
      }

      public void rp(NamedValues sp) {
          results.Add(sp);
      }
  }
}
