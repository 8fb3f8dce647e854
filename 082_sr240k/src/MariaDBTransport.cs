/*
 * Connects a socket to the packet-buffering classes. The socket delivers received bytes through jg
 * into one MariaDBPacketBuffer, and n waits for packets and moves them into a fresh
 * MariaDBPacketReader. Y resets the buffer, sends a request and optionally waits for its reply.
 * Readers return consumed packets through t so the buffer's byte limit can release writers; most
 * other members pass settings straight to the socket.
 */
using System;

using EvdeFen.Sql;

namespace sr240k {
    sealed class MariaDBTransport:IDataReceiver {
        MariaDBPacketBuffer writeBuffer;
        MariaDBPacketReader readBuffer;
        ServerSocket socket;
        Boolean enabled;
        public MariaDBTransport(String host, Int32 port) {
            socket=new ServerSocket(host, port);
            socket.e("ReduceMemoryAllocation=true");
            socket.Ym(this);
            writeBuffer=new MariaDBPacketBuffer();
            readBuffer=null;
        }
        public void M(IDataConnection value) {
            if(value!=null) socket.Y(value);
        }
        public MariaDBPacketBuffer w() {
            MariaDBPacketBuffer a=writeBuffer;
            return a;
        }
        public void t(Byte[] packet) {
            writeBuffer.Release(packet);
        }
        public void x(Boolean value) {
            enabled=value;
            socket.n(value);
            // The receiver is registered again after socket.n changes, as in the constructor.
            socket.Ym(this);
        }
        public void J(OM value) {
            socket.Yr(value);
        }
        public void v(String value) {
            socket.f(value);
        }
        public void G(Int32 value) {
            socket.S(value);
        }
        public void u(String value) {
            socket.H(value);
        }
        public void H(String value) {
            socket.t(value);
        }
        public void P(String value) {
            socket.C(value);
        }
        public void S(Int32 type, String host, String user, String password) {
            socket.x(type, host, user, password);
        }
        public void S(String value) {
            socket.i(value);
        }
        public void O(String value) {
            socket.b(value);
        }
        public void d(Int32 value) {
            socket.O(value);
        }
        public void C(ILogger logger) {
            socket.w(logger);
        }
        public void n(Byte[] data, Boolean last, Int32 offset, Int32 count) {
            writeBuffer.Write(data, offset, count);
        }
        public MariaDBPacketReader n() {
            Int64 deadline, now;
            if(this.f()!=null) throw this.f();
            // The deadline lies 1000 times socket.d() past qFZ.a(). It is enforced only while
            // socket.d() is positive, so with 0 the loop waits for as long as socket.M() stays
            // true.
            deadline=(qFZ.a()+1000*socket.d());
            while(!writeBuffer.HasPackets()) {
                now=qFZ.a();
                if(now>deadline&&socket.d()>0) {
                    // Before the timeout is thrown, socket.R() is called if socket.M() still
                    // reports true.
                    if(socket.M()) socket.R();
                    throw VPM.x("Receiving", "The operation timed out.");
                }
                if(!socket.M()) throw VPM.x("Receiving", "The connection has been closed.");
                writeBuffer.WaitForPackets();
            }
            // Even after packets have arrived, a listener state of TIMEOUT becomes a query-timeout
            // error instead of a reader.
            if(writeBuffer.GetListener()!=null&&writeBuffer.GetListener().sp()==VbP.TIMEOUT) throw VPM.x(null, "The query timed out. Please specify a larger value for QueryTimeout and try again.");
            // A new reader is made for each batch and kept in readBuffer for R. The packets are
            // moved into it, leaving the buffer's queue empty.
            readBuffer=new MariaDBPacketReader(this);
            writeBuffer.MoveTo(readBuffer);
            return readBuffer;
        }
        public MariaDBPacketReader Y(Byte[] data, Boolean waitForResponse) {
            // Reset runs before the send, so bytes and packets left from an earlier exchange are
            // not taken as part of this reply.
            writeBuffer.Reset();
            this.tO(data);
            MariaDBPacketReader e;
            if(waitForResponse) e=this.n();
            else e=null;
            return e;
        }
        public MariaDBPacketReader R() {
            MariaDBPacketReader a=readBuffer;
            return a;
        }
        public String n(String value) {
            String c=socket.e(value);
            return c;
        }
        public void tM(String value) {
            socket.z(value);
        }
        public void tt(String value) {
            socket.Yp(value);
        }
        public void tx(Int32 value) {
            socket.YS(value);
        }
        public void tJ(Int32 value) {
            socket.d(value);
            writeBuffer.SetTimeout(value);
        }
        public void tv(String value) {
            // A value starting with EXPLICIT also sets JavaSocketTimeout=10 through n(String)
            // before the value itself is applied.
            if(value.StartsWith("EXPLICIT")) this.n("JavaSocketTimeout=10");
            socket.Yq(value);
        }
        public void tG(String value) {
            socket.Yj(value);
        }
        public void tA(Int32 value) {
            socket.YV(value);
        }
        public void tu(String value) {
            socket.Yn(value);
        }
        public void tH(String value) {
            socket.Yg(value);
        }
        public void tP(Int32 value) {
            socket.Yl(value);
        }
        public void K(Int32 type, String host, String user, String password) {
            socket.S(type, host, user, password);
        }
        public void tS(Boolean value) {
            // The order depends on the direction: enabling sets Yf before calling L, and disabling
            // calls R before clearing Yf. L and R run only if x(true) was set.
            if(value) {
                socket.Yf(value);
                if(enabled) socket.L();
            }
            else {
                if(enabled) socket.R();
                socket.Yf(value);
            }
        }
        public Boolean S() {
            Boolean a=socket.M();
            return a;
        }
        public void L() {
            socket.a();
        }
        public YS f() {
            YS a=socket.P();
            return a;
        }
        public void tO(Byte[] data) {
            socket.YY(data);
        }
        public Boolean jg(Byte[] data, Int32 offset, Int32 count) {
            // Every received chunk is queued through Write, which may block while the buffer is
            // full; the method always reports true.
            this.n(data, true, offset, count);
            Boolean g=true;
            return g;
        }
    }
}
