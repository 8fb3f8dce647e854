using System;

namespace rxo240o
{
	/// <summary>https://datatracker.ietf.org/doc/html/rfc9002#section-6.1 . now just support one packet space.</summary>
    internal sealed class RttEstimator
        {
        private int minRtt = int.MaxValue;
        private int smoothedRtt = 0;
        private int rttVar;
        private long firstSampleTime = 0;
        private int latestRtt;

        public void k(int d, int c)
        {
            if (firstSampleTime == 0)
            {
                firstSampleTime = hZC.V();
            }

            latestRtt = d; // latest rtt.

            // https://datatracker.ietf.org/doc/html/rfc9002#section-5.2
            if (d < minRtt)
            {
                minRtt = d;
            }
            // The first sample seeds rttvar at half the sample. Zero doubles as "unset", so a 0 ms
            // sample reseeds on the next call.
            if (smoothedRtt == 0)
            {
                smoothedRtt = d;
                rttVar = d / 2;
                return;
            }
            // The ack delay is subtracted only if that still leaves the sample above min_rtt.
            if (minRtt + c < latestRtt)
            {
                d = latestRtt - c; // ack_delay: the delay between when this packet was received and when its ACK was sent
            }

            // For example, smoothed 100 and sample 180 give (700 + 180) / 8 = 110. Integer
            // division rounds down.
            smoothedRtt = (smoothedRtt * 7 + d) / 8;
            int sub = Math.Abs(smoothedRtt - d);
            rttVar = (rttVar * 3 + sub) / 4;
        }

        public long y(long temDeviation)
        {
            long period = F() + Math.Max(4 * L(), 1) + temDeviation;
            return period;
        }

        /// <returns>smoothed_rtt or default initial rtt If not received or not calculated yet.</returns>
        public int F()
        {
            if (smoothedRtt == 0)
            {
                // Defaults of 333 and 166 are used until a sample arrives.
                return 333;
            }
            return smoothedRtt;
        }

        public int L()
        {
            if (rttVar == 0)
            {
                return 166;
            }
            return rttVar;
        }

        public int a()
        {
            return latestRtt;
        }

        public long w()
        {
            return firstSampleTime;
        }
            
        public override string ToString()
            {
            string st = "[RTT]:" + " min_rtt(" + minRtt
                + "), smoothed_rtt(" + smoothedRtt
                + "), rttvar(" + rttVar
                + "), latest_rtt(" + latestRtt
               
                + ")";
            return st;
            }
        }
}
