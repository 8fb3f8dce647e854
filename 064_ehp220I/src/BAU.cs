/*
 * Starts BAD's token flow by calling b with a new BAP.
 */
namespace ehp220I {
    using EvdeFen.ADO;

    class BAU : BAD {
        public override void kZ(ADw operation) {
            b(operation, new BAP());
        }
    }
}
