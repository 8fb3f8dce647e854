using System;

namespace rxo240o
{
	/// <remarks>This is used to control flow. [conn flow control] [stream + conn flow control]. </remarks>
    internal partial class FlowController
        {
        // ----- protected fields -----
        /// <summary>total bytes sent.</summary>
        protected internal long t;
        
        /// <summary>current offset in peer's flow control windows.</summary>
        protected internal long S;
        
        /// <summary>offset at which sending was last blocked.</summary>
        protected internal long F;
        
        protected internal long W;
        
        protected internal long i;
        
        /// <summary>current offset in my flow control windows.</summary>
        protected internal long P;
        
        /// <summary>How much data it is allowed to receive before having to update the flow control window.</summary>
        protected internal long n;
        
        /// <summary>Maximum size of the flow control window.</summary>
        protected internal long k;
        
        protected internal long Y;
        
        protected internal long q;
        
        /// <summary>RTT estimator of the connection.</summary>
        protected internal RttEstimator grl;

       
        public FlowController(SvB connection)
            {
            t = 0;
            this.S = 0;
            F = 0;
            W = 0;
            this.i = 0;
            P = 0;
            n = 0;
            k = 0;
            Y = 0;
            q = 0;
            this.y = null;
            this.grl = null;
            this.y = connection;
            this.grl = this.y.dF();
            }

        /// <summary>get next blocked offset.</summary>
        public long d()
            {
            return F;
            }

        /// <summary>Whether sending became blocked at a new offset of the send window.</summary>
        public bool V()
            {
            // Reports blocked only once for each send window limit, and only while no credit is
            // left.
            if (this.ZJ() != 0 || this.S == F)
                {
                return false;
                }
            F = this.S;
            return true;
            }

        public virtual long ZJ()
            {
            // Sent bytes beyond the limit are reported as zero window rather than a negative
            // value.
            if (t > this.S)
                {
                return 0; // should never happen...
                }
            else
                {
                return this.S - t; // send window.
                }
            }

        public void w(long offset)
            {
            // The window only grows; a limit that is lower or the same is ignored.
            if (offset > this.S)
                {
                this.S = offset;
                c("On update send window");
                }
            }

        public virtual void ZP(long sz)
            {
            t += sz;
            }
            
        public virtual void ZY(long sz)
            {
            // set init time once on first read. 
            if (W == 0)
                {
                m(hZC.V());
                }

            W += sz; // total read.

            }

        // move window
        public virtual long Zi()
            {
            if (!X())
                {
                return 0;
                }

            s();
            // For example, with 40000 bytes read and a window of 16384, the limit advertised is
            // 56384.
            P = W + n; // receive-window = read bytes + window size.
            return P; // receive window updated.
            }

        // only update widow
        protected internal virtual bool X()
            {
            long remaining = P - W;  // available space of my recv window
            // An update is sent only when at most a quarter of the window remains. For example,
            // with a 16384-byte window, that is 4096 bytes or less.
            if (remaining > n * .25) // not not close to expand my recv window
                {
                return false;
                }
            return true;
            }

        protected internal void s()
            {
            long delta = W - q; // bytes read since last reset
            // Resizing is judged only after more than half the window has been read since the last
            // epoch.
            if (delta <= n / 2) // only when more than half of my recv window was consumed
                {
                return;
                }
            int rtt = grl.F(); // smoothed_rtt_
            if (rtt==0)
                {
                return;
                }
            float throughput = (float)delta / n;
            long now = hZC.V();        // get now
            // If half a window or more was read within about 4 RTT scaled by throughput, the
            // window doubles, capped at k. The epoch restarts either way.
            if (now - Y < 4 * throughput * rtt)
                {
                // current transfer rate is high enough
                // double receive window size
                n = Math.Min(2*n, k);
                }

            // reset timer and counter
            m(now);
            }

        protected internal void m(long time)
            {
            Y = time;
            q = W;
            }
        
        /// <summary>print flow control info.</summary>
        public void c(string act)
            {
            if (!y.I())
                {
                return;
                }
            y.G("[FLOW CONTROL] " + act + ", " + this.ToString());
            }
        
        public override string ToString()
            {
            string st = "BytesSent(" + t
                + "), SendWindow(" + this.S
                + "), BlockedOffset(" + F
                + "), BytesRead(" + W
                + "), ReceiveWindow(" + P
                + "), ReceiveWindowSize(" + n
                + ")";
            return st;
            }
        }
}
