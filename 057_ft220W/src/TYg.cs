/*
 * Forwards each item to the target when one is set, wrapping it in a TNX with Q(true) before
 * passing it to aM; with a null target, items are ignored.
 */
using ft220W;
using gRD;
using System.Data.CData.ActCRM;
namespace ft220W {
    internal sealed class TYg : TXw {
        private Esa target;
        public TYg(Esa target) {
            this.target = target;
        }
        public void XI(TNv context, TNC item) {
            if (this.target != null) {
                TNX wrapper = new TNX(item);
                wrapper.Q(true);
                this.target.aM(wrapper);
            }
        }
    }
}
