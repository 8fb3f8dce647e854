using System;

namespace rxo240o
{
	/// <remarks>https://datatracker.ietf.org/doc/html/rfc9002#section-7.4.1</remarks>
    internal sealed partial class CongestionController
        {
        private RttEstimator rtt;

        private int maxDataSize;


        private long bytesInFlight;

        private long congestionWindow;

        private long congestionRecoveryStartTime;

        private long slowStartThreshold;

        private long congestionAvoidanceResidualBytes;

        private string state;
        
        public CongestionController(SvB connection)
        {
            // 1200 bytes is the datagram size assumed for every window computation; the initial
            // window is 12000.
            maxDataSize = 1200;

            bytesInFlight = 0;
            congestionWindow = 0;
            congestionRecoveryStartTime = 0;
            slowStartThreshold = long.MaxValue;
            congestionAvoidanceResidualBytes = 0;
            grp = null;
            rtt = null;
            state = "Slow Start";
            grp = connection;
            rtt = grp.dF();
            congestionWindow = InitialWindow();
        }

        public long j()
        {
            return congestionWindow - bytesInFlight;
        }

        public void y(int pkSz)
        {
            // A zero byte count marks the first packet, or a return to idle, and that event is
            // logged.
            if (bytesInFlight == 0)
            {
                a("on congestion controller initialized");
            }
            bytesInFlight += pkSz;
        }

        public void E(SfU pkts)
        {
            for (int i1 = 0; i1 < pkts.Count; ++i1)
            {
                G((SWN)pkts[i1]);
            }
        }

        public void G(SWN pkt)
        {
            if (!pkt.gqz)
            {
                return; // Inconsequential packet
            }
            bytesInFlight -= pkt.gqx;
            if (grp.dI())
            {
                return; // non-slow-start mode
            }
            // A packet sent at or before the recovery start time does not grow the window. J is
            // compared as a send time.
            if (IsInCongestionRecovery(pkt.J))
            {
                return; // In congestion recovery
            }
            if (congestionWindow < slowStartThreshold)
            {
                // Slow start
                state = "Slow Start";
                congestionWindow += pkt.gqx;
            }
            else
            {
                // Congestion avoidance
                state = "Congestion Avoidance";
                congestionAvoidanceResidualBytes += pkt.gqx;
                // Roughly one maximum datagram is added for every full window of bytes
                // acknowledged.
                if (congestionAvoidanceResidualBytes >= congestionWindow)
                {
                    congestionAvoidanceResidualBytes -= congestionWindow;
                    congestionWindow += maxDataSize;
                }
            }
            a("On packet acked");
        }

        public void I(long lossSendTime)
        {
            if (IsInCongestionRecovery(lossSendTime))
            {
                return; // congestion event has been treated.
            }
            state = "Recovery";
            congestionRecoveryStartTime = hZC.V();
            // The threshold halves, and the window never drops below two datagrams, 2400 bytes.
            slowStartThreshold = congestionWindow / 2;
            congestionWindow = Math.Max(slowStartThreshold, (long)MinimumWindow());
            grp.dU(); // signal congestion congrol has been changed.
            a("on congestion event");
        }

        public void H(SfU pkts)
        {
            // J here is the latest send time among lost packets, used to decide whether a new
            // congestion event begins.
            long largest_lost_pkt = 0;
            for (int i1 = 0; i1 < pkts.Count; ++i1)
            {
                SWN pkt = (SWN)pkts[i1];
                if (pkt.gqz)
                {
                    bytesInFlight -= pkt.gqx;
                    largest_lost_pkt = Math.Max(largest_lost_pkt, pkt.J);
                }
            }
            if (largest_lost_pkt != 0)
            {
                I(largest_lost_pkt);
            }

            if (rtt.w() == 0)
            {
                return; // no sent packets.
            }
            SfU new_lost_pkts = new SfU();
            for (int i1 = 0; i1 < pkts.Count; ++i1)
            {
                SWN pkt = (SWN)pkts[i1];
                // Only packets sent after the first RTT sample count toward persistent congestion.
                if (pkt.J > rtt.w())
                {
                    new_lost_pkts.Add(pkt);
                }
            }
            if (IsPersistentCongestion(new_lost_pkts))
            {
                congestionWindow = MinimumWindow();
                congestionRecoveryStartTime = 0;
                state = "Slow Start";
                a("on packet lost (Persistent congestion is detected)");
            }
        }

        public void F(SfU pkts)
        {
            for (int i1 = 0; i1 < pkts.Count; ++i1)
            {
                SWN pkt = (SWN)pkts[i1];
                if (pkt.gqz)
                {
                    bytesInFlight -= pkt.gqx;
                }
            }
        }

        // ---- private methods
        private bool IsInCongestionRecovery(long forpnTm)
        {
            return (forpnTm <= congestionRecoveryStartTime);
        }

        private bool IsPersistentCongestion(SfU pkts)
        {
            if (rtt.w() == 0)
            {
                return false; // no packets sent.
            }
            if (pkts.Count < 2)
            {
                return false; // con not be persistent congestion.
            }

            long period = PersistentCongestionPeriod();
            long span = 0;
            // Walks backward through packets whose U values are consecutive; any gap ends the
            // check with false.
            SWN prevPkt = (SWN)pkts[pkts.Count - 1];
            for (int pkti = pkts.Count - 2; pkti >= 0 ; --pkti)
            {
                SWN pkt = (SWN)pkts[pkti];
                if (prevPkt.U == pkt.U + 1)
                {
                    span += prevPkt.J - pkt.J;

                    if (span > period)
                    {
                        return  true;
                    }
                }
                else
                {
                    return false;
                }
                prevPkt = pkt;
            }
            return false;
        }

        private int InitialWindow()
        {
            return 10 * maxDataSize;
        }

        private int MinimumWindow()
        {
            return 2 * maxDataSize;
        }

        private long PersistentCongestionPeriod()
        {
            // Three times the probe timeout: smoothed RTT + max(4·rttvar, 1) + the delay passed
            // in. The defaults give (333 + 664 + delay) · 3.
            long period = rtt.y(grp.dO().y) * 3;
            return period;
        }

        public void a(string m)
        {
            if (!grp.c())
            {
                return;
            }
            grp.G("[CONGESTION CONTROL] " + m + ", " + this.ToString());
        }
        
        public override string ToString()
            {
            string st = "State(" + state
                + "), BytesInFlight(" + bytesInFlight
                + "), CongestionWindow(" + congestionWindow
                + "), SlowStartThresh(" + slowStartThreshold
                + "), CongestionRecoveryStartTime(" + congestionRecoveryStartTime
                + ")";
            return st;
            }
        }
}
