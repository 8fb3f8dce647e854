/*
 * Static helpers used by the hashing class. Two validators check characters and hex strings by
 * ASCII ranges alone. Several wrappers pass byte or string data through EKp or TID and hand the
 * result to an EMW. n(EoT, int, EoT) chooses between a plain copy and an EYb run according to a
 * format code, and the path helpers build an EoD for a path and return one of its results.
 */
namespace bao220o {
    using System;

    internal sealed class EIH
    {

        public static void wy(EMW arrayD, int size) {
            arrayD.U (TID.Uq(size));
        }

        public static bool n(String objpath) {
            bool b = new EoD(objpath).D();
            return b;
        }

        public static void A(byte[] data, int length, EMW array) {
            array.b (EKp.ie(EKp.K(0x08, data, 0x00, length, true)));
        }

        /// <summary>
        /// Accepts only ASCII letters and digits, so '_' or a non-ASCII letter such as 'é' gives
        /// false.
        /// </summary>
        public static bool U(char x) {
            bool b;
            if ((x >= 'a' && x <= 'z')) {
                b = true;
            } else if ((x >= 'A' && x <= 'Z')) {
                b = true;
            } else if ((x >= '0' && x <= '9')) {
                b = true;
            } else {
                b = false;
            }
            return b;
        }

        /// <summary>
        /// An odd-length string returns at once and leaves array as it was passed. In EIb.X,
        /// hashValue has already been reset with l() before this call, so an odd string leaves it
        /// in that state.
        /// </summary>
        public static void wC(String data, EMW array) {
            if (data.Length % 2 != 0) {
                return;
            }
            array.U (EKp.t(0x08, EKp.iR(data)));
        }

        /// <summary>
        /// True only for an even-length string of ASCII hex digits: "0aF9" passes, "abc" fails on
        /// its length and "0g" fails on the 'g'. An empty string has even length and no characters
        /// to reject, so it returns true.
        /// </summary>
        public static bool j(String str) {
            bool b;
            if (str.Length % 2 != 0) {
                return false;
            }
            int len = str.Length;
            for (int i = 0; i < len; i++) {
                char c = str[i];
                if ((c >= 'a' && c <= 'f')) {
                    b = true;
                } else if ((c >= 'A' && c <= 'F')) {
                    b = true;
                } else if ((c >= '0' && c <= '9')) {
                    b = true;
                } else {
                    b = false;
                }
                if (!b)
                {
                    return false;
                }
            }
            return true;
        }

        public static void U(byte[] data, int offset, int length, EMW array) {
            array.U (EKp.Q(0x08, data, offset, length));
        }

        /// <summary>
        /// Maps a format code to the value given to EYb.o: 1 gives 1, 2 gives 8, and every other
        /// code gives -1, which the caller treats as no EYb step.
        /// </summary>
        static int R(int format) {
            int i;
            if (format == 1) {
                i = 1;
            } else if (format == 2) {
                i = 8;
            } else {
                i = -1;
            }
            return i;
        }

        /// <summary>
        /// Format 0 copies data straight through with outputArray.t, and any other unmapped format
        /// throws TbH 500. Formats 1 and 2 run EYb, with format 2 passing 8 to o, and store its n()
        /// result after the j, o and t calls in that order.
        /// </summary>
        public static void n(EoT data, int format, EoT outputArray) {
            int f = EIH.R (format);
            if (f == -1)
            {
                if (format == 0)
                {
                    outputArray.t(data.c(), data.f());
                } else
                {
                    throw new TbH(500, "Unsupported encoding format.");
                }
            } else
            {
                EYb bcodeFile = new EYb(null, new object());
                bcodeFile.j(data.c(), 0, data.f());
                bcodeFile.o(f);
                bcodeFile.t();
                outputArray.j(bcodeFile.n());
            }
        }

        /// <summary>
        /// EIb.OpenInput uses this as the byte total when the input is a path string, and it
        /// catches any exception thrown from here.
        /// </summary>
        public static long E(String path) {
            long size = new EoD (path).A ();
            return size;
        }
    }
}
