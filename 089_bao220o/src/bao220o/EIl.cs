/*
 * Subclass of EIo whose algorithm number, read through W, decides the value passed to M: 1 gives
 * 448, 5 gives 128, 6 gives 2048, 8 gives 192, and any other number passes nothing.
 */
namespace bao220o {
    using System;

    internal sealed class EIl : EIo
    {

        public EIl(Object obj, Object Owner) : base(obj, Owner, 0) { }

        /// <summary>
        /// Does nothing when the number is unchanged; otherwise OY, Ul and l run in that order.
        /// </summary>
        public void c(int i) {
            if (W() != i) {
                OY(i);
                Ul();
                l();
            }
        }

        public int W() {
            int i = E();
            return i;
        }

        protected internal override String gN(EKH EnumObj) {
            if (EnumObj.W("TeaAlgorithm")) {
                if (EnumObj.R()) { return (this.Q()).ToString(); }
                OZ(EnumObj.n());
            } else
                return base.gN(EnumObj);
            return "";
        }

        public void l() {
            int i = this.W();
            switch(i) {
            case 1:
                M(448);
                break;
            case 5:
                M(128);
                break;
            case 6:
                M(2048);
                break;
            case 8:
                M(192);
                break;
            case 7:
                break;
            }
        }

    }
}
