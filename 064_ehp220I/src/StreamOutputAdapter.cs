/*
 * Forwards byte writes straight to a wrapped System.IO.Stream, filling the same ByU and Ph roles
 * as an output sink. Single-array writes reuse the offset-and-count write, mr flushes and rr
 * closes the stream, and the query and read members return fixed values without touching it.
 */
using System.Data.SqlTypes;
namespace ehp220I {
    internal class StreamOutputAdapter : ByU, Ph {
        private System.IO.Stream stream;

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

        public void lj(byte[] a) {
            // Writes the whole array from offset 0; a null array fails here on a.Length before the
            // stream is reached.
            kD(a, 0, a.Length);
        }

        public void kD(byte[] a, int b, int d) {
            stream.Write(a, b, d);
        }
        public void lZ(long a) {
        }
        
        public void mh(long a) {
        }
        
        public void mn(int a) {
        }
        
        /// <summary>
        /// This has no effect here, unlike the buffered sink, whose mk forwards to its buffer.
        /// </summary>
        public void mk() {
        }
        
        public void rr() {
          stream.Close();
         }
        
        public void mr() {
          stream.Flush();
        }
        
        public long mt() {
            long result;
            result = -1L;
            return result;
        }

    }

    internal class ByQ {
    }
}
