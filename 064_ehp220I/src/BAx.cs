/*
 * Starts BAJ's flow by calling i with a new BAP.
 */
namespace ehp220I {
    using EvdeFen.ADO;

    class BAx : BAJ {
        public override void kZ(ADw operation) {
            this.i(operation, new BAP());
        }
    }
}
