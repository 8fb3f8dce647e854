/*
 * Implements DriverStream by forwarding each operation to a StreamCalls instance; HasData reuses
 * the length call, and Skip reads into a throwaway buffer.
 */
using EvdeFen.Sql;

namespace PostgresDriver {
    /// <summary>
    /// Adapts StreamCalls to DriverStream by forwarding each call.
    /// </summary>
    internal class StreamAdapter : DriverStream {
        private StreamCalls inner;

        public override void Flush() {
            inner.t();
        }

        public override void Shutdown() {
            inner.O();
        }

        public override void SetTimeout(int aM) {
            inner.A(aM);
        }

        public override int GetLength() {
            var aM = inner.C();
            return aM;
        }

        public override bool HasData() {
            var aM = inner.C() > 0;
            return aM;
        }

        public override void Skip(int aM) {
            // A buffer of aM bytes is allocated for each skip; a negative count throws
            // OverflowException when the array is created.
            var aN = new byte[aM];
            inner.D(aN, aM);
        }

        public override int Read(byte[] aM, int aN, int aO) {
            var aP = inner.u(aM, aN, aO);
            return aP;
        }
    }
}
