/*
 * Collects written bytes in an in-memory iw buffer and hands them back as a string through
 * ToString, acting as a write-only sink behind ByU and Ph. Writes go through lj(byte[]) or
 * kD(byte[], int, int) to the buffer, mk forwards to buffer.Y, and the read and positioning
 * members either do nothing or return -1.
 */
using EvdeFen.Sql;
using EvdeFen.Sql.Support;

namespace ehp220I {
    internal class BufferOutputStream : ByU, Ph {
        /// <summary>
        /// The only state; it is created with the instance and never reassigned, so writes always
        /// reach the same buffer.
        /// </summary>
        private iw buffer = new iw();

        public bool lj() {
            bool result;
            result = false;
            return result;
        }

        public bool lZ() {
            bool result;
            result = false;
            return result;
        }

        public bool mh() {
            bool result;
            result = true;
            return result;
        }

        public bool mn() {
            bool result;
            result = false;
            return result;
        }
        
        public bool ms() {
            bool result;
            result = false;
            return result;
        }

        public void Uj(long a, Byh b) {
        }

        public int lv(byte[] a) {
            int result;
            result = -1;
            return result;
        }

        public int kF(byte[] a, int b, int d) {
            int result;
            result = -1;
            return result;
        }

        /// <summary>
        /// An Nc thrown by the buffer is caught and dropped here, as in kD, so the caller gets no
        /// exception from this path.
        /// </summary>
        public void lj(byte[] a) {
            try {
                buffer.G(a);
            }
            catch(Nc) {
            }
        }

        public void kD(byte[] a, int b, int d) {
            try {
                buffer.V(a, b, d);
            }
            catch(Nc) {
            }
        }
        public void lZ(long a) {
        }
        
        public void mh(long a) {
        }
        
        public void mn(int a) {
        }
        
        public void mk() {
          buffer.Y();
        }
        
        public void rr() {
        }
        
        public void mr() {
        }

        public long mt() {
            long result;
            result = -1L;
            return result;
        }

        /// <summary>
        /// Returns what buffer.v yields for the bytes written so far; nothing in this class resets
        /// the buffer afterwards.
        /// </summary>
        public override string ToString() {
            string result;
            result = buffer.v();
            return result;
        }
    }
}
