using System;

namespace rxo240o {
    /// <summary>
    /// Class to represent ACK frames in a QUIC packet.
    /// </summary>
    sealed class AckFrame : QuicFrame {
        /// <summary>
        /// The amount of time in microseconds that the sender has elapsed
        /// since sending the largest packet number.
        /// </summary>
        public int Q;

        /// <summary>
        /// Array to hold packet numbers that are being acknowledged.
        /// List of ranges in decreasing order of packet numbers. The array is
        /// [First, Last, First, Last...]
        /// </summary>
        public long[] B;

        public AckFrame() {
            K = 2;
        }

        public override bool ZQ() {
            bool eliciting = false;
            return eliciting;
        }

        public override void ZC(SWP buffer) {
            long largest = buffer.H();
            Q = (int) buffer.H();
            long rangeCountValue = buffer.H(); // Range Count.
            // Each range takes at least one byte for its gap and one for its length.
            if (rangeCountValue < 0 || rangeCountValue > buffer.n() / 2) {
                throw new ComponentException(-1, "Invalid ACK range count: " + rangeCountValue);
            }
            int rangeCount = (int) rangeCountValue;
            int firstRange = (int) buffer.H(); // First Ack Range.
            B = new long[2 + rangeCount * 2];
            long smallest = largest - firstRange;
            B[0] = smallest;
            B[1] = largest;
            var cur = 1;
            while (cur <= rangeCount) {
                int gap = (int) buffer.H(); // Ack Range Gap.
                int length = (int) buffer.H(); // Ack Range Length.
                largest = smallest - gap - 2;
                smallest = largest - length;
                B[cur * 2] = smallest;
                B[cur * 2 + 1] = largest;
                cur++;
            }
        }

        public override void Zf(SWP buffer) {
            buffer.H(2); // ACK frame type.
            buffer.E(B[1]); // Largest ack.
            buffer.E(Q); // ACK delay.
            buffer.E(B.Length / 2 - 1); // ACK range count.
            buffer.E((int) (B[1] - B[0])); // First ACK Range (Smallest Range).

            int i = 2;
            while (i < B.Length) {
                long num = B[i - 2] - B[i + 1] - 2; // Gap.
                long num2 = B[i + 1] - B[i]; // ACK Range Length.
                buffer.E(num);
                buffer.E(num2);
                i += 2;
            }
        }

        public override string ToString() {
            string ranges = string.Empty;
            if (B.Length > 0) {
                for (int i = 0; i < B.Length; i += 2) {
                    ranges += "[" + B[i] + "," + B[i + 1] + "] ";
                }
            }

            string text = "ACK: (AckDelay: " + Q + ", AckRangeCount:" + (B.Length / 2) + ", AckRanges:" + ranges + ")";
            return text;
        }

        /// <summary>
        /// Returns how many of the ranges in <paramref name="ranges"/> fit
        /// in an ACK frame of at most 1200 bytes.
        /// </summary>
        public static int F(long[] ranges, long ackDelay) {
            var length = 1 + SWP.t(ranges[1]) + SWP.t(ackDelay) + 8 + SWP.t((int) (ranges[1] - ranges[0]));

            var count = 1;
            var i = 2;
            while (i < ranges.Length) {
                long gap = ranges[i - 2] - ranges[i + 1] - 2; // Gap.
                long l = ranges[i + 1] - ranges[i]; // ACK Range Length.
                length += SWP.t(gap);
                length += SWP.t(l);
                if (length >= 1200) {
                    break;
                }
                count++;
                i += 2;
            }

            var result = count;
            return result;
        }

        /// <summary>
        /// Returns the largest acknowledged packet number from the frame.
        /// </summary>
        public long d() {
            long largest = B[1];
            return largest;
        }

        /// <summary>
        /// Converts milliseconds to an ACK delay value scaled by the given exponent.
        /// </summary>
        public static long L(long value, int exponent) {
            long result = value * 1000 / (1 << exponent);
            return result;
        }

        /// <summary>
        /// Converts an ACK delay value scaled by the given exponent to milliseconds.
        /// </summary>
        public static long a(long value, int exponent) {
            long result = value * (1 << exponent) / 1000;
            return result;
        }

        /// <summary>
        /// Returns whether packet number <paramref name="packetNumber"/> is acknowledged in the frame.
        /// </summary>
        public bool k(long packetNumber) {
            for (var i = 0; i < B.Length; i += 2) {
                long first = B[i];
                long last = B[i + 1];
                if (packetNumber >= first && packetNumber <= last) {
                    return true;
                }
                if (packetNumber > last) {
                    return false;
                }
            }

            return false;
        }
    }
}
