/*
 * Reassembles MariaDB wire packets from raw byte chunks and queues them for a reader, with
 * back-pressure. Write appends to a growing byte buffer, cuts off each complete length-prefixed
 * packet, notifies the listener by its first payload byte and adds its size to the buffered count.
 * MoveTo hands the queue to a MariaDBPacketReader, and Release later subtracts each consumed
 * packet. Write, Release, MoveTo and the state queries hold the sync lock.
 */
using System;
using System.Threading;

using EvdeFen.Sql;

namespace sr240k {
    internal class MariaDBPacketBuffer {
        public MariaDBPacketBuffer() {
            packets=null;
            buffer=null;
            this.length=0;
            pendingPacketLength=-1;
        }
        public void SetListener(VbV value) {
            listener=value;
        }
        public VbV GetListener() {
            VbV c=listener;
            return c;
        }
        public void SetMaxBufferedBytes(Int32 value) {
            // A negative limit becomes -1 and, like 0, never sets full, because Write only checks
            // a positive limit. Otherwise writers resume below one eighth: 1024 gives a resume
            // threshold of 128, and the default 67108864 gives 8388608.
            maxBufferedBytes=value<0 ? -1 : value;
            resumeThreshold=value<0 ? -1 : value/8;
        }
        public void SetTimeout(Int32 value) {
            this.timeout=value;
        }
        public Boolean HasPackets() {
            Boolean c=false, f;
            Object h=sync;
            try {
                Monitor.Enter(h, ref c);
                f=packets!=null&&packets.AI()>0;
            } finally {
                if(c) Monitor.Exit(h);
            }
            return f;
        }
        public void WaitForPackets() {
            Boolean c=false;
            Object f=sync;
            try {
                Monitor.Enter(f, ref c);
                // Clearing full here lets a writer spinning in Write's IsFull loop proceed and
                // deliver the packets this caller is waiting for.
                if(full) full=false;
                if(packets==null||packets.AI()==0) Wr.UA(sync, 50);
            } finally {
                if(c) Monitor.Exit(f);
            }
        }
        public Boolean IsFull() {
            Boolean c=false, f;
            Object h=sync;
            try {
                Monitor.Enter(h, ref c);
                f=full;
            } finally {
                if(c) Monitor.Exit(h);
            }
            return f;
        }
        public void Write(Byte[] data, Int32 offset, Int32 count) {
            Boolean taken=false, received;
            Object h=sync;
            Int32 start, available, packetLength, low, middle, high, packetType;
            Byte[] packet;
            // The caller polls every 50 ms outside the lock until Release or WaitForPackets clears
            // full.
            while(IsFull()) {
                try {
                    Thread.Sleep(50);
                } catch(Exception) { }
            }
            try {
                Monitor.Enter(h, ref taken);
                if(packets==null) packets=new OtW<Byte[]>();
                Append(data, offset, count);
                received=false;
                for(start=0; start<this.length; ) {
                    available=this.length-start;
                    packetLength=pendingPacketLength;
                    // The header is a 3-byte little-endian payload length plus one more byte, so
                    // the whole packet is payload + 4; header bytes 05 00 00 give a 9-byte packet.
                    // The header is not parsed with fewer than 3 bytes, or when
                    // pendingPacketLength already holds a length.
                    if(packetLength==-1&&available>=3) {
                        low=255&buffer[start];
                        middle=255&buffer[(start+1)];
                        high=255&buffer[(start+2)];
                        packetLength=(high<<16|middle<<8|low)+3+1;
                    }
                    if(packetLength==-1) break;
                    if(packetLength>available) {
                        // The length is kept so that the next Write, after appending more bytes,
                        // skips reparsing and breaks again until the whole packet is present.
                        pendingPacketLength=packetLength;
                        break;
                    }
                    if(packetLength>maxPacketSize) throw new Exception(VPM.f("Packet larger than {0} bytes are not supported.", maxPacketSize));
                    packet=Copy(buffer, start, packetLength);
                    if(listener!=null) {
                        // Index 4 is the first payload byte, just past the 4-byte header; 0, 255
                        // and 254 each trigger a different listener call, and other values trigger
                        // none.
                        packetType=255&(packet[4]);
                        if(packetType==0) listener.sc();
                        else if(packetType==255) listener.sr();
                        else if(packetType==254) listener.sW();
                    }
                    packets.Add(packet);
                    received=true;
                    start+=packetLength;
                    // The count grows here and only falls through Release, so packets already
                    // handed over by MoveTo still count until the reader returns them.
                    this.bufferedBytes+=packetLength;
                    if(maxBufferedBytes>0&&this.bufferedBytes>maxBufferedBytes) full=true;
                    pendingPacketLength=-1;
                    // Moves the unread tail to the front of the buffer, so start is 0 at the top
                    // of every pass and length equals the bytes not yet cut into packets.
                    Compact(start, available-start);
                    start=0;
                }
                if(received) Wr.dd(sync);
            } finally {
                if(taken) Monitor.Exit(h);
            }
        }
        public void Release(Byte[] packet) {
            Boolean f=false;
            Object h=sync;
            try {
                Monitor.Enter(h, ref f);
                this.bufferedBytes-=packet.Length;
                if(this.bufferedBytes<resumeThreshold) full=false;
            } finally {
                if(f) Monitor.Exit(h);
            }
        }
        private void Compact(Int32 start, Int32 count) {
            qFZ.u(buffer, start, buffer, 0, count);
            this.length=count;
        }
        private Byte[] Copy(Byte[] source, Int32 start, Int32 count) {
            Byte[] j=new Byte[count];
            qFZ.u(source, start, j, 0, count);
            Byte[] k=j;
            return k;
        }
        private void Append(Byte[] data, Int32 offset, Int32 count) {
            Byte[] j;
            if(buffer==null) {
                // The first buffer is sized by data.Length rather than count, leaving room for
                // later appends.
                buffer=new Byte[data.Length];
                qFZ.u(data, offset, buffer, 0, count);
                this.length=count;
            }
            else if(this.length+count<buffer.Length) {
                qFZ.u(data, offset, buffer, this.length, count);
                this.length+=count;
            }
            else {
                // This branch runs when the bytes would not fit, and also on an exact fit because
                // the test is strict; a new array of exactly length+count then replaces the
                // buffer.
                j=new Byte[this.length+count];
                qFZ.u(buffer, 0, j, 0, this.length);
                qFZ.u(data, offset, j, this.length, count);
                buffer=j;
                this.length=j.Length;
            }
        }
        public void MoveTo(MariaDBPacketReader reader) {
            Object j=sync;
            Int32 f;
            Boolean h=false;
            try {
                Monitor.Enter(j, ref h);
                if(packets!=null) {
                    for(f=0; f<packets.AI(); f++) reader.AddPacket(packets.EF(f));
                    packets.Clear();
                }
            } finally {
                if(h) Monitor.Exit(j);
            }
        }
        public void Reset() {
            packets=null;
            this.length=0;
            pendingPacketLength=-1;
            this.bufferedBytes=0;
            full=false;
        }
        public static Int32 DefaultMaxBufferedBytes=67108864;
        OtW<Byte[]> packets;
        Byte[] buffer;
        Int32 length, pendingPacketLength, bufferedBytes=0, timeout=0;
        Int64 maxPacketSize=ServerPackets.C;
        VbV listener;
        readonly Object sync=new Object();
        Boolean full=false;
        Int32 maxBufferedBytes=DefaultMaxBufferedBytes, resumeThreshold=DefaultMaxBufferedBytes/8;
    }
}
