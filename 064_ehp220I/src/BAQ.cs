/*
 * Runs one operation with a given command, settings and opSettings, and collects the AxF results
 * handed back. tB stores opSettings on the operation before calling kU with itself as receiver;
 * its rp adds each result to the list that tF returns.
 */
namespace ehp220I {
  using EvdeFen.ADO;

  class BAQ : OD, wF {
      private readonly ADw operation;
      private readonly SF command = null;
      private readonly AxF settings = null;
      private Azm opSettings = null;
      private readonly yRe<AxF> results = new yRe<AxF>();

      public BAQ(ADw operation, SF command, AxF settings, Azm opSettings) : base() {
          this.operation = operation; this.command = command; this.settings = settings; this.opSettings = opSettings;
      }

      public override void tB() {
          operation.aD("opSettings", opSettings);
          operation.kU(command, settings, this);
      }

      public override yRe<AxF> tF() {
          yRe<AxF> result;
          result = results;
          return result;
      }

      public void rp(AxF sp) {
          results.Add(sp);
      }
  }
}
