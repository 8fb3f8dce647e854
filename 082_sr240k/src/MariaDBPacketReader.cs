/*
 * Holds a FIFO of complete packets for one response and, when it runs dry, pulls the next batch
 * from its MariaDBTransport.
 */
using System;
using System.Collections.Generic;

namespace sr240k {
    internal class MariaDBPacketReader {
        public MariaDBPacketReader() {
            packets=new LinkedList<Byte[]>();
        }
        internal MariaDBPacketReader(MariaDBTransport transport) {
            connection=transport;
            packets=new LinkedList<Byte[]>();
        }
        public void AddPacket(Byte[] packet) {
            packets.AddLast(packet);
        }
        public Byte[] Y(Boolean wait) {
            Byte[] c=ReadPacket(wait, false);
            return c;
        }
        public Byte[] ReadPacket(Boolean wait, Boolean peek) {
            Byte[] packet;
            MariaDBPacketReader next;
            // A stored transport error is rethrown before any packet is returned, even when
            // packets are still queued.
            if(connection!=null && connection.f()!=null) throw connection.f();
            if(packets.Count>0) {
                packet=packets.First.Value;
                if(!peek) packets.RemoveFirst();
                return packet;
            }
            if(!wait) return null;
            // The transport's n blocks until the shared MariaDBPacketBuffer has packets and
            // returns a new reader holding them. This reader adopts that list and retries, so peek
            // and wait behave as if the packets had been queued here all along.
            next=connection.n();
            packets=next.packets;
            return ReadPacket(wait, peek);
        }
        public void w(Byte[] packet) {
            // Hands the consumed packet back, so MariaDBPacketBuffer.Release lowers its buffered
            // byte count and may clear the full flag.
            connection.t(packet);
        }
        public LinkedList<Byte[]> GetPackets() {
            LinkedList<Byte[]> a=packets;
            return a;
        }
        MariaDBTransport connection;
        LinkedList<Byte[]> packets;
    }
}
