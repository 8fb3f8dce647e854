/*
 * Runs an HTTP/3 client session on top of the QUIC transport held in B, with SDe both driving that
 * transport and receiving its callbacks through interface i. G opens the connection and our
 * control, QPACK encoder and QPACK decoder streams; I, V and X then open a request stream, send
 * its HEADERS and send its body as DATA frames. Incoming bytes arrive in NJ, which keeps a buffer
 * per stream in streamBuffers, works out what kind of stream it is, and passes whole frames to
 * HandleFrame. HandleFrame reports headers, body bytes and completion to owner. SDD and its
 * subclasses serialize and parse the individual HTTP/3 frames, and the qpackCodec instance is
 * shared by every stream of one connection.
 */
using rxo240o;
namespace rxo240o {
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// HTTP/3 session state for one connection. The six stream id fields hold -1 until the matching
    /// stream is opened or seen. The three hashtables map stream ids to their role or buffered
    /// bytes, and all of them are emptied by ResetState.
    /// </summary>
    internal sealed class SDe : rxo240o.SDY, rxo240o.i {
        /// <summary>
        /// owner has to be assigned before H() runs, because H passes owner.E() to the new
        /// transport. While quicLogging is still false, ResetState does not call owner.RA().
        /// </summary>
        public SDe(rxo240o.NUY _owner) {
            this.owner = null;
            this.B = null;
            this.qpackCodec = null;

            this.ourControlStreamId = ((long) (-1));
            this.peerControlStreamId = ((long) (-1));
            this.ourEncoderStreamId = ((long) (-1));
            this.peerEncoderStreamId = ((long) (-1));
            this.ourDecoderStreamId = ((long) (-1));
            this.peerDecoderStreamId = ((long) (-1));
            this.pushStreams = new System.Collections.Hashtable();
            this.maxPushId = ((long) (2147483647));
            this.qpackMaxTableCapacity = ((long) (1048576));
            this.qpackMaxBlockedStreams = ((long) (10));
            this.peerMaxFieldSectionSize = ((long) (-1));
            this.pushPromiseHeaders = new rxo240o.SfU();
            this.streamBuffers = new System.Collections.Hashtable();
            this.requestStreams = new System.Collections.Hashtable();
            this.contentLength = ((long) (-1));
            this.quicLogging = false;
            this.owner = _owner;
            this.H();
        }

        /// <summary>
        /// Returns the push id limit that G sends in MAX_PUSH_ID. The field is set only at
        /// construction, to 2147483647.
        /// </summary>
        public long w() {
            long ret = this.maxPushId;
            return (long) (ret);
        }

        public bool m() {
            bool ret = this.quicLogging;
            return (bool) (ret);
        }

        /// <summary>
        /// Only stores the flag. ResetState reads it when it configures B.AT, so a change takes
        /// effect at the next G().
        /// </summary>
        public void F(bool bWhether) {
            this.quicLogging = bWhether;
        } 

        public string c() {
            string ret = this.B.eX();
            return (string) (ret);
        }

        public bool r() {
            bool ret = this.B.V();
            return (bool) (ret);
        }

        /// <summary>
        /// true connects through G; false calls X(), which forwards to B.L().
        /// </summary>
        public void k(bool bConnect) {
            if (bConnect) {
                this.G();
            }
            else {
                this.X();
            }
        }

        /// <summary>
        /// The order matters: the codec and stream ids are reset first, then the transport is
        /// configured and connected, and only then are the streams opened. SETTINGS goes out first,
        /// on our control stream, before the QPACK streams are created.
        /// </summary>
        public void G() {
            this.ResetState();

            // The owner's timeout value is passed to the transport as a "name=value" configuration
            // string.
            this.B.Ax("ConnectionTimeout=" + this.owner.AS());

            this.B.ehh = this.owner.RO();

            this.B.E(this.owner.AK(), this.owner.hr());

            // Each B.F() call hands back the id of a newly opened stream, which is recorded here
            // so GetStreamName and the peer's instructions can be matched against it.
            this.ourControlStreamId = this.B.F();

            // The SETTINGS frame advertises our QPACK table capacity (1048576) and our
            // blocked-stream limit (10). SDK.Bx writes only positive values and a non-negative
            // field section size, so this frame carries settings 1 and 7 and nothing else.
            SfU frame_list = new rxo240o.SfU() ;
            rxo240o.SDK frame_s = new rxo240o.SDK() ;
            frame_s.w(((long) (this.qpackMaxTableCapacity)));
            frame_s.I(((long) (this.qpackMaxBlockedStreams)));
            frame_list.Add(((object) (frame_s)));
            // MAX_PUSH_ID is added only for a positive limit. With the default 2147483647, both
            // frames go out in a single write.
            if (this.w() > ((long) 0)) {
                rxo240o.SDR frame_mi = new rxo240o.SDR() ;
                frame_mi.F(((long) (this.w())));
                frame_list.Add(((object) (frame_mi)));
            }
            // A data_len of 0 makes SendFrames write 0 through buffer.H ahead of the frames, which
            // is the HTTP/3 control stream type. fin is false because the control stream must stay
            // open for the whole connection.
            this.SendFrames(((long) (this.ourControlStreamId)), frame_list, ((int) (0)), false);

            this.ourEncoderStreamId = ((long) (this.B.F()));
            // A one-byte write of type 2 marks this unidirectional stream as our QPACK encoder
            // stream. Type 3 below marks the decoder stream the same way.
            byte[] buf = new byte[((System.Int32) (1))];
            buf[0] = ((byte) (2));
            this.B.m(((long) (this.ourEncoderStreamId)), buf, ((int) (0)), ((int) (1)));

            this.ourDecoderStreamId = ((long) (this.B.F()));
            buf = new byte[((System.Int32) (1))];
            buf[0] = ((byte) (3));
            this.B.m(((long) (this.ourDecoderStreamId)), buf, ((int) (0)), ((int) (1)));

            this.s(((int) (3)), "Open Our Encoder Stream(id=" + this.ourEncoderStreamId + ")", "Info");
            this.s(((int) (3)), "Open Our Decoder Stream(id=" + this.ourDecoderStreamId + ")", "Info");

            // Passing true applies our own advertised QPACK limits to the codec. HandleFrame later
            // calls the same method with false and the peer's SETTINGS values.
            this.qpackCodec.o(((bool) (true)), ((long) (this.qpackMaxTableCapacity)), ((long) (this.qpackMaxBlockedStreams)));
        }
        public void X() {
            this.B.L();
        }

        public void d() {
            this.B.AM();
        }

        /// <summary>
        /// Forwards to the transport's Ax overload that takes an hBR.
        /// </summary>
        public string c(rxo240o.hBR eStatus) {
            string ret = this.B.Ax(eStatus);
            return (string) (ret);
        }
 
        /// <summary>
        /// Builds the request header list as a flat sequence of name, value, name, value, and so
        /// on, which V later QPACK-encodes. The pseudo-headers come first and the method is
        /// upper-cased with the invariant culture. For example, "get", "https" and "/a" with host h
        /// and port 443 give :method GET, :scheme https, :path /a, :authority h:443.
        /// </summary>
        public rxo240o.SfU d(string schema, string tunnel_method, string ep_str) {
            rxo240o.SfU mime_headers = new rxo240o.SfU() ;
            mime_headers.Add(((object) (":method")));
            mime_headers.Add(((object) (tunnel_method.ToUpper(System.Globalization.CultureInfo.InvariantCulture))));
            mime_headers.Add(((object) (":scheme")));
            mime_headers.Add(((object) (schema)));
            mime_headers.Add(((object) (":path")));
            mime_headers.Add(((object) (ep_str)));
            mime_headers.Add(((object) (":authority")));
            mime_headers.Add(((object) (this.owner.yj() + ":" + this.owner.ys())));

            string[] headers = rxo240o.hBA.dV(this.owner.H(tunnel_method, ((bool) (false))), "\r\n");
            for (int i = 0; i < headers.Length; ++i) {
                string header = headers[i];
                int at = header.IndexOf(":", System.StringComparison.Ordinal);
                if (at < 0) {
                    continue;
                }
                string name = rxo240o.hBA.lf(((string) (header)), ((int) (0)), ((int) (at))).Trim();
                string val = rxo240o.hBA.dL(((string) (header)), at + 1).Trim();
                // Host is skipped because :authority already carries it. Connection is skipped
                // because HTTP/3 does not use connection-specific header fields.
                if (rxo240o.hBA.dH(((string) (name)), "Host") || rxo240o.hBA.dH(((string) (name)), "Connection")) {
                    continue;
                }
                mime_headers.Add(((object) (name)));
                mime_headers.Add(((object) (val)));
            }

            rxo240o.SfU ret = mime_headers;
            return (rxo240o.SfU) (ret);
        }

        /// <summary>
        /// Every request stream must be opened through this method. NJ drops incoming data on any
        /// stream that is not in requestStreams, pushStreams or the peer control stream. The id is
        /// stored as both key and value, so the table is used as a set.
        /// </summary>
        public long I() {
            long stream_id = this.B.H();
            rxo240o.hBO.a(((System.Collections.IDictionary) (this.requestStreams)), ((object) (stream_id)), ((object) (stream_id)));
            long ret = stream_id;
            return (long) (ret);
        }

        /// <summary>
        /// QPACK encoding produces two outputs: encoder instructions in ew_header and the encoded
        /// field section in ow_header. The instructions are written to our encoder stream before
        /// the HEADERS frame, so the peer's decoder has the table entries that the field section
        /// refers to.
        /// </summary>
        public void V(long stream_id, rxo240o.SfU headers, bool fin) {
            rxo240o.SYQ ow_header = new rxo240o.SYQ() ;
            rxo240o.SYQ ew_header = new rxo240o.SYQ() ;
            this.qpackCodec.w(((object) (headers)), ((rxo240o.SYQ) (ew_header)), ((rxo240o.SYQ) (ow_header)));
            if (ew_header.H() > ((long) 0)) {
                this.B.m(((long) (this.ourEncoderStreamId)), ((rxo240o.SYQ) (ew_header)).y(), ((int) (0)), ((long) (ew_header.H())));
            }

            rxo240o.SDv f_headers_fr = new rxo240o.SDv() ;
            f_headers_fr.F(((byte[]) (ow_header.y())));
            this.s(((int) (3)), "==> stream id: " + stream_id + ", frame: " + f_headers_fr.ToString(), "Frame");

            rxo240o.SWP buffer = new rxo240o.SWP() ;
            f_headers_fr.y(((rxo240o.SWP) (buffer)));
            // The HEADERS frame goes out in one write. fin ends the request stream when there is
            // no body to follow.
            this.B.H(((long) (stream_id)), buffer.y(), ((int) (0)), ((long) (((rxo240o.SYQ) (buffer)).H())), ((bool) (fin)));
        }

        /// <summary>
        /// The body is sent in chunks of up to 5 MB, one DATA frame per chunk. The stream is ended
        /// once stream_data is exhausted, also for an empty body. Note that the fin
        /// parameter only controls whether stream_data is closed.
        /// </summary>
        public void X(long stream_id, rxo240o.SfZ stream_data, bool fin) {
            int read_len;
            byte[] buffer = null;
            try {
                this.owner.r("Sending Body", "Info");

                read_len = 0;

                ////5M
                buffer = new byte[5242880];
                // Worked example: a 12582912-byte body is read as 5242880, 5242880 and then
                // 2097152 bytes, which gives three DATA frames. The loop ends when Sg returns 0 or
                // less.
                while ((read_len = stream_data.Sg(((byte[]) (buffer)), ((int) (0)), ((int) (buffer.Length)))) > ((int) (0))) {
                    // At owner log level 3 or above, each chunk is also handed to owner.t under
                    // the "RequestBody" category.
                    if (this.owner.RA() >= 3) {
                        this.owner.t(rxo240o.hBA.dU(rxo240o.hBA.V(((int) (8)), ((byte[]) (buffer)), ((int) (0)), ((int) (read_len)), ((bool) (true)))), "RequestBody");
                    }

                    rxo240o.SDl f_data_fr = new rxo240o.SDl() ;
                    // A full chunk passes buffer itself. A short last chunk passes a copy of its
                    // first read_len bytes made by hBA.j. The same 5 MB array is refilled on every
                    // pass.
                    f_data_fr.t(((byte[]) (((read_len == buffer.Length) ? buffer : rxo240o.hBA.j(((byte[]) (buffer)), ((int) (0)), ((int) (read_len)))))));
                    // data_len -1 means that no leading value is written, so the stream carries
                    // only the DATA frame bytes.
                    this.SendFrame(((long) (stream_id)), ((rxo240o.SDD) (f_data_fr)), ((int) (-1)), false);
                }
                // A zero-length write with fin true closes the sending side of the stream after
                // the last DATA frame.
                this.B.H(((long) (stream_id)), new byte[0], ((int) (0)), ((long) (0)), true);
            }
            catch (System.Exception oe) {
                string err_msg = "Failed to send body: " + rxo240o.ComponentException.F(((object) (oe)));
                // Any failure while reading or sending is rethrown as ComponentException code 151,
                // with the original exception attached.
                throw new rxo240o.ComponentException(((System.Exception) (oe)), ((int) (151)), ((string) (err_msg)));
            }
            finally {
                // The finally block still runs after a failure. stream_data is closed only when
                // fin is set, any IOException from closing it is swallowed, and the "Finished" log
                // line is always written.
                if (fin) {
                    try {
                        stream_data.Tx();
                    }
                    catch (System.IO.IOException ignore) {
                    }
                }
                this.owner.r("Finished sending body", "Info");
            }
        }

        /// <summary>
        /// Calls B.y with the stream id and 256, then drops the id from requestStreams. After this,
        /// NJ ignores any further data on that stream.
        /// </summary>
        public void m(long stream_id) {
            this.B.y(((long) (stream_id)), ((long) (256)));
            this.requestStreams.Remove(((object) (((long) (stream_id)))));
        }

        /// <summary>
        /// Creates the transport with this object as its callback sink, sets keep-alive, passes the
        /// HTTP/3 protocol token "h3" to B.j and sets a zero close delay. Then it resets session
        /// state.
        /// </summary>
        public void H() {
            this.B = new rxo240o.SWY(((rxo240o.i) (this)), ((rxo240o.ComponentBase) (this.owner)).E());
            this.B.Ax("KeepAlive=true");
            this.B.j("h3");
            this.B.Ax("MaxCloseDelay=0");
            this.ResetState();
        }

        /// <summary>
        /// All forwarding callbacks below dereference owner, so none of them should run after this
        /// call.
        /// </summary>
        public void E() {
            this.owner = null;
        }

        /// <summary>
        /// A new SDA codec is created so that QPACK table state from an earlier connection is not
        /// reused. Transport logging takes the owner's level only when quicLogging is set, and 0
        /// otherwise.
        /// </summary>
        private void ResetState() {
            this.qpackCodec = new rxo240o.SDA(((rxo240o.i) (this)));
            this.B.AT(((this.quicLogging) ? this.owner.RA() : ((int) (0))));
            this.ourControlStreamId = ((long) (-1));
            this.peerControlStreamId = ((long) (-1));
            this.ourEncoderStreamId = ((long) (-1));
            this.peerEncoderStreamId = ((long) (-1));
            this.ourDecoderStreamId = ((long) (-1));
            this.peerDecoderStreamId = ((long) (-1));
            this.pushStreams.Clear();
            this.streamBuffers.Clear();
            this.requestStreams.Clear();
            this.contentLength = ((long) (-1));
        }

        /// <summary>
        /// Every frame is serialized into one buffer and sent in a single write with one fin flag.
        /// The log lines for all frames are joined with CRLF and written as one entry after the
        /// send.
        /// </summary>
        private void SendFrames(long stream_id, rxo240o.SfU frames, int data_len, bool fin) {
            rxo240o.SWP buffer = new rxo240o.SWP() ;
            if (data_len >= 0) {
                buffer.H((int) (data_len));
            }

            System.Text.StringBuilder sb_print = new System.Text.StringBuilder();
            for (int i = 0; i < frames.Count; ++i) {
                rxo240o.SDD fr = ((rxo240o.SDD) (frames[i]));
                fr.y(((rxo240o.SWP) (buffer)));
                if (i > 0) {
                    sb_print.Append("\r\n");
                }

                sb_print.Append("Sending (StreamId:" + stream_id + ", StreamName:" + this.GetStreamName(((long) (stream_id))) + ")\r\n==> " + fr.ToString());
            }
            this.B.H(((long) (stream_id)), buffer.y(), ((int) (0)), ((long) (((rxo240o.SYQ) (buffer)).H())), ((bool) (fin)));
            this.s(((int) (3)), ((string) (sb_print.ToString())), "Info");
        }

        /// <summary>
        /// Single-frame version of SendFrames. The frame is written first, and then its stream name
        /// and contents are logged as two entries.
        /// </summary>
        private void SendFrame(long stream_id, rxo240o.SDD fr, int data_len, bool fin) {
            rxo240o.SWP buffer = new rxo240o.SWP() ;
            if (data_len >= 0) {
                buffer.H((int) (data_len));
            }
            fr.y(((rxo240o.SWP) (buffer)));
            this.B.H(((long) (stream_id)), buffer.y(), ((int) (0)), ((long) (((rxo240o.SYQ) (buffer)).H())), ((bool) (fin)));

            this.s(((int) (3)), "Sending (StreamId:" + stream_id + ", StreamName:" + this.GetStreamName(((long) (stream_id))) + ")", "Info");
            this.s(((int) (3)), ((string) ("==> " + fr.ToString())), "Frame");
        }

        /// <summary>
        /// Acts on one parsed frame according to its type code from c(): 0 DATA, 1 HEADERS, 4
        /// SETTINGS and 5 PUSH_PROMISE do work, and the other cases are ignored.
        /// </summary>
        private void HandleFrame(long stream_id, rxo240o.SDD fr) {
            this.s(((int) (3)), "Receiving (StreamId:" + stream_id + ", StreamName:" + this.GetStreamName(((long) (stream_id))) + ")", "Info");
            this.s(((int) (3)), ((string) ("<== " + fr.ToString())), "Frame");

            switch ((int) fr.c()) {
            case ((int) (0)):
                // DATA: the payload goes to owner as event 2. If IsResponseComplete then holds,
                // event 3 follows with an empty string.
                this.owner.y(((int) (2)), ((object) (((rxo240o.SDl) (((rxo240o.SDD) (fr)))).X())));
                if (this.IsResponseComplete(((long) (stream_id)))) {
                    this.owner.y(((int) (3)), ((object) ("")));
                }
                break;

            case ((int) (1)):
            {
                rxo240o.SfU headers = new rxo240o.SfU() ;
                rxo240o.SWP dc_header = new rxo240o.SWP() ;

                
                // HEADERS: the field section is decoded into a flat name/value list. Any decoder
                // instructions the codec produces are written to our decoder stream, without fin.
                this.qpackCodec.Ni(((byte[]) (((rxo240o.SDv) (((rxo240o.SDD) (fr)))).F())), ((rxo240o.SfU) (headers)), ((long) (stream_id)), ((rxo240o.SWP) (dc_header)));
                if (((rxo240o.SYQ) (dc_header)).H() > ((long) 0)) {
                    this.B.a(((long) (this.ourDecoderStreamId)), ((rxo240o.SYQ) (dc_header)).y(), ((int) (0)), ((long) (((rxo240o.SYQ) (dc_header)).H())), ((bool) (false)));
                }

                // :status is moved to the front before the pairs are reported, so owner sees it
                // first whatever order the peer used.
                this.MoveStatusFirst(((rxo240o.SfU) (headers)));

                rxo240o.SfU header_pair = new rxo240o.SfU() ;
                // header_pair is one list that is cleared and refilled for every pair. A receiver
                // of event 0 must copy the name and value rather than keep the list.
                for (int i = 0; i < headers.Count; i += 2) {
                    header_pair.Clear();
                    header_pair.Add(((object) (headers[i])));
                    header_pair.Add(((object) (headers[i + 1])));
                    this.owner.y(((int) (0)), ((object) (header_pair)));
                }
                // After all pairs are reported, content-length is captured, event 1 signals the
                // end of the header block, and the completeness check runs just as it does for
                // DATA.
                this.ReadContentLength(((rxo240o.SfU) (headers)));
                this.owner.y(((int) (1)), ((object) ("")));
                if (this.IsResponseComplete(((long) (stream_id)))) {
                    this.owner.y(((int) (3)), ((object) ("")));
                }

                break;
            }
            case ((int) (3)): ////Cancel Push
                break;

            case ((int) (4)):
            {
                rxo240o.SDK s_frame = ((rxo240o.SDK) (((rxo240o.SDD) (fr))));
                // SETTINGS from the peer: the field section limit is stored, and its QPACK
                // capacity and blocked-stream limit are applied to the codec as the peer side
                // (first argument false).
                this.peerMaxFieldSectionSize = ((long) (s_frame.b()));
                this.qpackCodec.o(((bool) (false)), ((long) (s_frame.s())), ((long) (s_frame.G())));
                break;
            }
            case ((int) (5)):
                // PUSH_PROMISE: the list is cleared first, so pushPromiseHeaders only ever holds
                // the most recently decoded promise. Decoder instructions go to our decoder
                // stream.
                this.pushPromiseHeaders.Clear();
                rxo240o.SWP decoder_ins = new rxo240o.SWP() ;
                
                this.qpackCodec.Ni(((byte[]) (((rxo240o.SDg) (((rxo240o.SDD) (fr)))).c())), ((rxo240o.SfU) (this.pushPromiseHeaders)), ((long) (stream_id)), ((rxo240o.SWP) (decoder_ins)));
                if (((rxo240o.SYQ) (decoder_ins)).H() > ((long) 0)) {
                    this.B.a(((long) (this.ourDecoderStreamId)), ((rxo240o.SYQ) (decoder_ins)).y(), ((int) (0)), ((long) (((rxo240o.SYQ) (decoder_ins)).H())), ((bool) (false)));
                }
                break;

            case ((int) (7)): ////Goaway
                break;

            case ((int) (13)): ////Max Push ID.
                break;

            case ((int) (2)):
                break;

            case ((int) (6)):
                break;
            }
        }

        /// <summary>
        /// Scans the transport's stream list in order for an entry whose n() equals id. Returns
        /// null when nothing matches.
        /// </summary>
        private rxo240o.SKx FindStream(long id) {
            rxo240o.SfU streams = this.B.d();
            for (int i = 0; i < streams.Count; i++) {
                rxo240o.SKx bypass = ((rxo240o.SKx) (streams[i]));
                if (bypass.n() == id) {
                    rxo240o.SKx ret = bypass;
                    return (rxo240o.SKx) (ret);
                }
            }

            rxo240o.SKx ret1 = null;
            return (rxo240o.SKx) (ret1);
        }

        /// <summary>
        /// The checks run in a fixed order, first the six fixed stream ids (each -1 until
        /// assigned), then request streams, then push streams. The first match names the stream,
        /// and the result is used only for log text.
        /// </summary>
        private string GetStreamName(long id) {
            if (id == this.ourControlStreamId) {
                string res = "Our Control Stream";
                return (string) (res);
            }

            if (id == this.peerControlStreamId) {
                string res = "Peer Control Stream";
                return (string) (res);
            }
            
            if (id == this.ourEncoderStreamId) {
                string res = "Our Encoder Stream";
                return (string) (res);
            }

            if (id == this.peerEncoderStreamId) {
                string res = "Peer Encoder Stream";
                return (string) (res);
            }

            if (id == this.ourDecoderStreamId) {
                string res = "Our Decoder Stream";
                return (string) (res);
            }

            if (id == this.peerDecoderStreamId) {
                string res = "Peer Decoder Stream";
                return (string) (res);
            }

            if (this.requestStreams.ContainsKey(((object) (((long) (id)))))) {
                string res = "Request/Response Stream";
                return (string) (res);
            }

            if (this.pushStreams.ContainsKey(((object) (((long) (id)))))) {
                string res = "Push Stream";
                return (string) (res);
            }

            string res1 = "Unknown stream";
            return (string) (res1);
        }

        /// <summary>
        /// at is -1 when :status is absent and 0 when it is already first, and neither case needs a
        /// move. Example: [content-type, text/html, :status, 200] gives at = 2. The value "200" is
        /// read, indices 3 and 2 are removed, and ":status" and "200" are passed to DM with
        /// positions 0 and 1.
        /// </summary>
        private void MoveStatusFirst(rxo240o.SfU headers) {
            int at = headers.IndexOf(((object) (":status")));
            if (at <= 0) {
                return;
            }

            string status = ((string) (headers[at + 1]));
            headers.RemoveAt(at + 1);
            headers.RemoveAt(at);
            headers.DM(((object) (":status")), ((int) (0)));
            headers.DM(((object) (status)), ((int) (1)));
        }

        /// <summary>
        /// Every name/value pair is scanned and the value of the last content-length match is kept.
        /// contentLength is one field for the whole session and is cleared only by ResetState.
        /// </summary>
        private void ReadContentLength(rxo240o.SfU headers) {
            for (int i = 0; i < headers.Count; i += 2) {
                string header = ((string) (headers[i]));
                if (rxo240o.hBA.dH(((string) (header)), "content-length")) {
                    this.contentLength = ((long) (rxo240o.hBA.dL(((string) (headers[i + 1])))));
                }
            }
        }
        /// <summary>
        /// Decides whether the response on stream id has finished. Missing stream: yes. Unparsed
        /// bytes still buffered for it: no. cJ() true: yes. Otherwise, with a positive
        /// content-length, it is finished once owner.Dc() reaches it; for example, a length of 1000
        /// and Dc() of 1000 gives true.
        /// </summary>
        private bool IsResponseComplete(long id) {
            rxo240o.SKx bypass = this.FindStream(((long) (id)));
            if (bypass == null) {
                bool res = true;
                return (bool) (res);
            }

            rxo240o.SWP dc_header = ((rxo240o.SWP) (rxo240o.hBO.w(((System.Collections.IDictionary) (this.streamBuffers)), ((object) (((long) (id)))))));
            if (dc_header != null && ((rxo240o.SYQ) (dc_header)).H() > ((long) 0))  {
                bool res = false;
                return (bool) (res);
            }

            if (bypass.cJ()) {
                bool res = true;
                return (bool) (res);
            }

            // A content-length of 0, or -1 when none was seen, skips this test, so only cJ() can
            // end such a response.
            if (this.contentLength > ((long) 0)) {
                if (((System.Int64) (this.owner.Dc())) >= ((System.Int64) (this.contentLength))) {
                    bool res = true;
                    return (bool) (res);
                }
            }

            bool res1 = false;
            return (bool) (res1);
        }

        public void s(int iLogLevel, string sMessage, string sCategory) {
            this.owner.Nh(((int) (iLogLevel)), ((string) (sMessage)), ((string) (sCategory)));
        }

        /// <summary>
        /// No action is taken when this callback fires.
        /// </summary>
        public void BT(long id) {}

        /// <summary>
        /// Transport callback carrying received bytes for stream id. On the first data for a
        /// stream, with no buffer yet, it classifies the stream and creates its buffer. It then
        /// appends the bytes and sends the contents to QPACK handling or frame parsing, depending
        /// on the stream's role.
        /// </summary>
        public void NJ(long id, byte[] buf, int off, int len) {
            try {
                rxo240o.SWP dc_header = ((rxo240o.SWP) (rxo240o.hBO.w(((System.Collections.IDictionary) (this.streamBuffers)), ((object) (((long) (id)))))));
                if (dc_header == null) {
                    rxo240o.SKx bypass = this.FindStream(((long) (id)));
                    // When the stream's r() is 3, the first byte is read as the HTTP/3
                    // unidirectional stream type: 0 control, 1 push, 2 QPACK encoder, 3 QPACK
                    // decoder.
                    if (bypass.r() == 3) {
                        byte stream_type = ((byte) (buf[0]));
                        if (stream_type == 0) {
                            this.s(((int) (3)), "Peer Control Stream opened(id=" + id + ")", "Info");
                            this.peerControlStreamId = ((long) (id));
                        }
                        else if (stream_type == 1) {
                            // For a push stream, the push id that follows the type byte is read
                            // from a copy starting at index 1. off and len then skip the bytes
                            // buffer.a() reports as consumed, and the type byte itself is skipped
                            // further down.
                            rxo240o.SWP buffer = new rxo240o.SWP(((byte[]) (rxo240o.hBA.j(((byte[]) (buf)), ((int) (1)), ((int) (buf.Length - 1)))))) ;
                            long push_id = ((long) (buffer.H()));
                            rxo240o.hBO.a(((System.Collections.IDictionary) (this.pushStreams)), ((object) (((long) (id)))), ((object) (((long) (push_id)))));
                            this.s(((int) (3)), "Peer Push Stream opened(id=" + id + ", push id=" + push_id + ")", "Info");
                            off += ((System.Int32) (buffer.a()));
                            len -= ((System.Int32) (buffer.a()));
                        }
                        else if (stream_type == 2) {
                            this.s(((int) (3)), "Peer Encoder Stream opened(id=" + id + ")", "Info");
                            this.peerEncoderStreamId = ((long) (id));
                        }
                        else if (stream_type == 3) {
                            this.s(((int) (3)), "Peer Decoder Stream opened(id=" + id + ")", "Info");
                            this.peerDecoderStreamId = ((long) (id));
                        }
                        else {
                            // An unknown type is reported through De with code 202 and no buffer
                            // is created. The next data on that stream goes through type detection
                            // again.
                            this.De(((int) (202)), "Unknown Server Initiated Unidirectional Stream: " + id + ", ignore the data: " + rxo240o.hBA.dH(((byte[]) (buf))));
                            return;
                        }

                        off += ((System.Int32) (1));
                        len -= ((System.Int32) (1));
                    }

                    // The per-stream buffer is kept in streamBuffers, so a frame split across
                    // several callbacks builds up until SDD.c can parse all of it.
                    dc_header = new rxo240o.SWP() ;
                    rxo240o.hBO.a(((System.Collections.IDictionary) (this.streamBuffers)), ((object) (((long) (id)))), ((object) (dc_header)));
                }

                dc_header.a(((rxo240o.SYQ) (dc_header)).H());
                dc_header.X(((byte[]) (buf)), ((int) (off)), ((int) (len)));

                if (((rxo240o.SYQ) (dc_header)).H() == ((long) 0)) {
                    return;
                }

                dc_header.p();

                // Data on the peer's encoder stream consists of QPACK encoder instructions, not
                // frames. The codec consumes them, and whatever it gives back is written to our
                // decoder stream.
                if (id == this.peerEncoderStreamId) {
                    rxo240o.SWP decoder_ins = new rxo240o.SWP() ;
                    this.qpackCodec.w(dc_header, ((rxo240o.SYQ) (decoder_ins)));
                    if (((rxo240o.SYQ) (decoder_ins)).H() > ((long) 0)) {
                        this.B.a(((long) (this.ourDecoderStreamId)), ((rxo240o.SYQ) (decoder_ins)).y(), ((int) (0)), ((long) (((rxo240o.SYQ) (decoder_ins)).H())), ((bool) (false)));
                    }

                    return;
                }

                // Data on the peer's decoder stream is handed straight to the codec's E method,
                // with no reply.
                if (id == this.peerDecoderStreamId) {
                    this.qpackCodec.E(dc_header);
                    return;
                }

                // Data on any other stream that is not the peer control stream, a known push
                // stream or a registered request stream is logged and left unparsed.
                if (id != this.peerControlStreamId && false == this.pushStreams.ContainsKey(((object) (((long) (id))))) && false == this.requestStreams.ContainsKey(((object) (((long) (id)))))) {
                    this.s(((int) (3)), "Unknown stream(id=" + id + "), ignore the data", "Info");
                    return;
                }
                ////Parse h3 frame.
                while (dc_header.n() > 0) {
                    rxo240o.SDD fr = ((rxo240o.SDD) (rxo240o.SDD.c(((rxo240o.SWP) (dc_header)))));
                    if (fr == null) {
                        break;
                    }
                    this.HandleFrame(((long) (id)), ((rxo240o.SDD) (fr)));
                }

            } catch (System.Exception eLog) {
                // Exceptions do not propagate back into the transport. They are logged at level 1
                // and then passed to owner.AA.
                this.s(((int) (1)), "Error: " + rxo240o.ComponentException.F(((object) (eLog))), "Info");
                this.owner.AA(((System.Exception) (eLog)));
            }
        }

        /// <summary>
        /// Called when a stream closes. Its id is removed from the request, buffer and push tables,
        /// so later lookups treat it as unknown.
        /// </summary>
        public void BB(long id) {
            this.s(((int) (3)), ((string) (((string) (this.GetStreamName(((long) (id))))) + " is close(id=" + id + ")")), "Info");
            if (this.requestStreams.ContainsKey(((object) (((long) (id)))))) {
                this.requestStreams.Remove(((object) (((long) (id)))));
            }

            if (this.streamBuffers.ContainsKey(((object) (((long) (id)))))) {
                this.streamBuffers.Remove(((object) (((long) (id)))));
            }

            if (this.pushStreams.ContainsKey(((object) (((long) (id)))))) {
                this.pushStreams.Remove(((object) (((long) (id)))));
            }
        }

        public void Q(string sLogMsg) {
            this.owner.JV(((string) (sLogMsg)));
        }

        public void Q(byte[] http_message, string source_ip, string source_port, string dest_ip, bool [] is_req) {
            this.owner.c(((byte[]) (http_message)), ((string) (source_ip)), ((string) (source_port)), ((string) (dest_ip)), ((bool[]) (is_req)));
        }

        public void DP(int iErrorCode, string sErrorMessage) {
            this.owner.el(((int) (iErrorCode)), ((string) (sErrorMessage)));
        }

        public void hJ(string service_name, int svr_port, string host_name) {
            this.owner.iC(service_name, ((int) (svr_port)), host_name, ((string) ("")));
        }

        /// <summary>
        /// A positive code other than 256 is also raised to owner.AA as a ComponentException.
        /// owner.eK is called with the code and message in every case.
        /// </summary>
        public void DY(int iErrorCode, string sErrorMessage) {
            if (iErrorCode > 0 && iErrorCode != 256) {
                this.owner.AA(((System.Exception) (new rxo240o.ComponentException(((int) (iErrorCode)), ((string) (sErrorMessage))))));
            }
            this.owner.eK(((int) (iErrorCode)), ((string) (sErrorMessage)));
        }

        public void De(int iErrorCode, string sErrorMessage) {
            this.owner.N(((int) (iErrorCode)), ((string) (sErrorMessage)));
        }

        public void hi(int iLogLevel, string sMessage, string sCategory) {
            // QUIC-layer log messages get the "[QUIC]" prefix so they can be told apart from
            // HTTP/3 messages on the same owner log.
            this.owner.Nh(((int) (iLogLevel)), ((string) ("[QUIC]" + sMessage)), ((string) (sCategory)));
        }

        /// <summary>
        /// No action is taken when this callback fires.
        /// </summary>
        public void BO(long newly_stream_id) {}

        private System.Int64 ourControlStreamId = ((System.Int64) (-1));
        private System.Int64 peerControlStreamId = ((System.Int64) (-1));
        private System.Int64 ourEncoderStreamId = ((System.Int64) (-1));
        private System.Int64 peerEncoderStreamId = ((System.Int64) (-1));
        private System.Int64 ourDecoderStreamId = ((System.Int64) (-1));
        private System.Int64 peerDecoderStreamId = ((System.Int64) (-1));

        /// <summary>
        /// Maps a peer push stream id to the push id read from that stream's opening bytes.
        /// </summary>
        private System.Collections.Hashtable pushStreams = null;
        private System.Int64 maxPushId = ((System.Int64) (2147483647));
        /// <summary>
        /// Our advertised QPACK dynamic table capacity and blocked-stream limit. G sends both in
        /// SETTINGS and applies them to the codec.
        /// </summary>
        private System.Int64 qpackMaxTableCapacity = ((System.Int64) (1048576));
        private System.Int64 qpackMaxBlockedStreams = ((System.Int64) (10));
        /// <summary>
        /// Field section size limit taken from the peer's SETTINGS. It stays -1 until a SETTINGS
        /// frame arrives.
        /// </summary>
        private System.Int64 peerMaxFieldSectionSize = ((System.Int64) (-1));

        private rxo240o.SfU pushPromiseHeaders = null;
        /// <summary>
        /// Maps a stream id to the SWP buffer holding that stream's received but unparsed bytes.
        /// </summary>
        private System.Collections.Hashtable streamBuffers = null;

        private rxo240o.NUY owner = null;
        private rxo240o.SDA qpackCodec = null;

        private System.Collections.Hashtable requestStreams = null;

        /// <summary>
        /// Response content-length from the latest HEADERS frame that carried one, or -1 if there
        /// was none.
        /// </summary>
        private System.Int64 contentLength = ((System.Int64) (-1));

        private System.Boolean quicLogging = false;
    }

    /// <summary>
    /// Base HTTP/3 frame. K holds the frame type code and Q the payload bytes. Subclasses with
    /// structured payloads rebuild Q from their fields in Bx before sending, and fill their fields
    /// from Q in BO after parsing.
    /// </summary>
    internal class SDD {
        public long c() {
            long ret = this.K;
            return (long) (ret);
        }

        /// <summary>
        /// Bx runs first so that Q reflects the subclass fields. The type is then written with E
        /// and the payload with q.
        /// </summary>
        public void y(rxo240o.SWP buffer) {
            this.Bx();
            buffer.E(((long) (this.K)));
            buffer.q(((byte[]) (this.Q)));
        }

        /// <summary>
        /// BO runs only for a non-empty payload, so a frame received with no payload keeps its
        /// subclass field defaults.
        /// </summary>
        public void V(byte[] buf) {
            this.Q = rxo240o.hBA.s(((byte[]) (buf)));
            if (this.Q.Length > 0) {
                this.BO();
            }
        }

        protected internal virtual void Bx() {}

        protected internal virtual void BO() {}

        protected internal void s(byte[] vb_data) {
            if (vb_data == null) {
                this.Q = rxo240o.ComponentBase.egu;
            }
            this.Q = rxo240o.hBA.s(((byte[]) (vb_data)));
        }
        /// <summary>
        /// Parses one frame from buffer, or returns null when no complete frame is available.
        /// Anything under 2 bytes cannot hold both the type and length fields.
        /// </summary>
        public static rxo240o.SDD c(rxo240o.SWP buffer) {
            if (((rxo240o.SYQ) (buffer)).H() < 2) {
                rxo240o.SDD ret = null;
                return (rxo240o.SDD) (ret);
            }

            int offset = -1;
            int type = -1;
            int len = -1;
            rxo240o.SDD fr = null;

            try {
                // The value of buffer.a() is saved first. If reading the type or length throws, or
                // the declared length is more than what remains, it is passed back to buffer.a and
                // null is returned for the caller to retry later.
                offset = ((int) (buffer.a()));
                type = ((int) (buffer.H()));
                len = ((int) (buffer.H()));
            }
            catch (System.Exception ignore) {
                buffer.a(((int) (offset)));
                rxo240o.SDD ret = null;
                return (rxo240o.SDD) (ret);
            }

            if (buffer.n() < len) {
                buffer.a(((int) (offset)));
                rxo240o.SDD ret = null;
                return (rxo240o.SDD) (ret);
            }

            switch (type) {
            case ((int) (0)):
                fr = new rxo240o.SDl();
                break;

            case ((int) (1)):
                fr = new rxo240o.SDv();
                break;

            case ((int) (3)):
                fr = new rxo240o.SDW();
                break;

            case ((int) (4)):
                fr = new rxo240o.SDK();
                break;

            case ((int) (5)):
                fr = new rxo240o.SDg();
                break;

            case ((int) (7)):
                fr = new rxo240o.SDU();
                break;

            case ((int) (13)): ////Max Push ID
                fr = new rxo240o.SDR();
                break;
            // HTTP/3 requires unknown frame types to be ignored. Their len payload bytes are
            // skipped and parsing moves on recursively to the next frame in the buffer.
            default: ////Skip the unknown frame.
                if (len > 0) {
                    buffer.Su(((int) (len)));
                }
                buffer.F(((int) (0)), ((int) (buffer.a())));
                buffer.p();

                rxo240o.SDD res = rxo240o.SDD.c(((rxo240o.SWP) (buffer)));
                return (rxo240o.SDD) (res);
            }

            // Exactly len bytes are taken as the payload. The same F(0, a()) and p() pair runs
            // here as in the skip branch, before the next frame is parsed.
            fr.V(((byte[]) (buffer.Su(((int) (len))))));
            buffer.F(((int) (0)), ((int) (buffer.a())));
            buffer.p();

            return (rxo240o.SDD) (fr);
        }
        protected internal System.Int64 K = 0;

        protected internal System.Byte[] Q = rxo240o.ComponentBase.egu;
    }

    /// <summary>
    /// DATA frame, type 0, whose payload is the raw body bytes with no further structure.
    /// </summary>
    internal sealed class SDl : rxo240o.SDD {
        public SDl() {
            this.K = 0;
        }

        public byte[] X() {
            byte[] ret = this.Q;
            return (byte[]) (ret);
        }

        public void t(byte[] payload) {
            this.s(((byte[]) (payload)));
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[Http3.Data] Length(" + this.Q.Length + "), Payload(" + rxo240o.hBA.dH(((byte[]) (this.Q))) + ")");
            string ret = sb.ToString();
            return (string) (ret);
        }
    }

    /// <summary>
    /// HEADERS frame, type 1, whose payload is the QPACK-encoded field section.
    /// </summary>
    internal sealed class SDv : rxo240o.SDD {
        public SDv() {
            this.K = 1;
        }

        public byte[] F() {
            byte[] ret = this.Q;
            return (byte[]) (ret);
        }

        public void F(byte[] fs) {
            this.s(((byte[]) (fs)));
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[Http3.Headers] Length(" + this.Q.Length + "), EncodedFieldSection(" + rxo240o.hBA.dH(((byte[]) (this.Q))) + ")");
            string ret = sb.ToString();
            return (string) (ret);
        }
    }

    /// <summary>
    /// CANCEL_PUSH frame, type 3, whose payload is just the push id.
    /// </summary>
    internal sealed class SDW : rxo240o.SDD {
        public SDW() {
            this.K = ((long) (3));
        }

        protected internal override void Bx() {
            rxo240o.SWP buffer = new rxo240o.SWP() ;
            buffer.E(((long) (this.pushId)));
            this.s(((byte[]) (buffer.y())));
        }

        protected internal override void BO() {
            rxo240o.SWP buffer = new rxo240o.SWP(((byte[]) (base.Q))) ;
            this.pushId = ((System.Int64) (buffer.H()));
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[Http3.CancelPush] Length(" + base.Q.Length + "), PushId(" + this.pushId + ")");
            string ret = sb.ToString();
            return (string) (ret);
        }

        private System.Int64 pushId = ((System.Int64) (-1));
    }

    /// <summary>
    /// SETTINGS frame, type 4, holding identifier/value pairs: 6 for the maximum field section
    /// size, 1 for the QPACK table capacity and 7 for the QPACK blocked streams.
    /// </summary>
    internal sealed class SDK : rxo240o.SDD {
        public SDK() {
            base.K = ((long) (4));
        }

        public long b() {
            long ret = this.maxFieldSectionSize;
            return (long) (ret);
        }

        public long s() {
            long ret = this.qpackMaxTableCapacity;
            return (long) (ret);
        }

        public void w(long val) {
            this.qpackMaxTableCapacity = ((long) (val));
        }

        public long G() {
            long ret = this.qpackMaxBlockedStreams;
            return (long) (ret);
        }

        public void I(long val) {
            this.qpackMaxBlockedStreams = ((long) (val));
        }

        /// <summary>
        /// A setting is written only if it is actually set: a non-negative field section size, and
        /// a positive capacity or blocked-stream count. A field section size of -1 is therefore
        /// omitted.
        /// </summary>
        protected internal override void Bx() {
            rxo240o.SWP buffer = new rxo240o.SWP() ;
            if (this.maxFieldSectionSize >= ((long) 0)) {
                buffer.E(((long) (6)));
                buffer.E(((long) (this.maxFieldSectionSize)));
            }

            if (this.qpackMaxTableCapacity > ((long) 0)) {
                buffer.E(((long) (1)));
                buffer.E(((long) (this.qpackMaxTableCapacity)));
            }

            if (this.qpackMaxBlockedStreams > ((long) 0)) {
                buffer.E(((long) (7)));
                buffer.E(((long) (this.qpackMaxBlockedStreams)));
            }
            this.s(((byte[]) (buffer.y())));
        }

        /// <summary>
        /// Reads one identifier and one value from the start of the payload. Any field not named by
        /// that identifier keeps its default: -1 for the field section size, 0 for capacity and 10
        /// for blocked streams.
        /// </summary>
        protected internal override void BO() {
            rxo240o.SWP buffer = new rxo240o.SWP(((byte[]) (this.Q))) ;

            long id = ((long) (buffer.H()));
            if (id == ((long) (6))) { ////MaxFieldSectionSize
                this.maxFieldSectionSize = ((System.Int64) (buffer.H()));
            }
            else if (id == ((long) (1))) { ////QPackMaxTableCapacity
                this.qpackMaxTableCapacity = ((System.Int64) (buffer.H()));
            }
            else if (id == ((long) (7))) { ////QPackMaxBlockedStreams
                this.qpackMaxBlockedStreams = ((System.Int64) (buffer.H()));
            }
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[Http3.Settings] Length(" + this.Q.Length + "), MaxFieldSectionSize(" + this.maxFieldSectionSize + "), ");
            sb.Append("QPackMaxTableCapacity(" + this.qpackMaxTableCapacity + "), QPackMaxBlockedStreams(" + this.qpackMaxBlockedStreams + ")");
            string ret = sb.ToString();
            return (string) (ret);
        }

        private System.Int64 maxFieldSectionSize = ((System.Int64) (-1));
        private System.Int64 qpackMaxTableCapacity = ((System.Int64) (0));
        private System.Int64 qpackMaxBlockedStreams = ((System.Int64) (10));
    }

    /// <summary>
    /// PUSH_PROMISE frame, type 5. Its payload is a push id followed by an encoded field section
    /// that takes up all the remaining bytes.
    /// </summary>
    internal sealed class SDg : rxo240o.SDD {
        public SDg() {
            this.K = ((long) (5));
        }

        public byte[] c() {
            byte[] ret = this.encodedFieldSection;
            return (byte[]) (ret);
        }

        protected internal override void Bx() {
            rxo240o.SWP buffer = new rxo240o.SWP() ;
            buffer.E(((long) (this.pushId)));
            buffer.q(((byte[]) (this.encodedFieldSection)));
            this.s(((byte[]) (buffer.y())));
        }

        protected internal override void BO() {
            rxo240o.SWP buffer = new rxo240o.SWP(((byte[]) (base.Q))) ;
            this.pushId = ((System.Int64) (buffer.H()));
            // Everything after the push id is taken as the field section, since the frame has no
            // separate length for it.
            this.encodedFieldSection = ((byte[]) (buffer.Su(((int) (buffer.n())))));
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[Http3.PushPromiseFrame] Length(" + this.Q.Length + "), PushId(" + this.pushId + "), EncodedFieldSection(" + rxo240o.hBA.dH(((byte[]) (this.encodedFieldSection))) + ")");
            string ret = sb.ToString();
            return (string) (ret);
        }

        private System.Int64 pushId = ((System.Int64) (-1));

        private System.Byte[] encodedFieldSection = rxo240o.ComponentBase.egu;
    }

    /// <summary>
    /// GOAWAY frame, type 7, whose single value is reported as a push id or stream id.
    /// </summary>
    internal sealed class SDU : rxo240o.SDD {
        public SDU() {
            this.K = ((long) (7));
        }

        protected internal override void Bx() {
            rxo240o.SWP buffer = new rxo240o.SWP() ;
            buffer.E(((long) (this.lastId)));
            this.s(((byte[]) (buffer.y())));
        }

        protected internal override void BO() {
            rxo240o.SWP buffer = new rxo240o.SWP(((byte[]) (base.Q))) ;
            this.lastId = ((System.Int64) (buffer.H()));
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[Http3.Goaway] Length(" + base.Q.Length + "), PushId/StreamId(" + this.lastId + ")");
            string ret = sb.ToString();
            return (string) (ret);
        }

        private System.Int64 lastId = ((System.Int64) (-1));
    }

    /// <summary>
    /// MAX_PUSH_ID frame, type 13, carrying the highest push id the client will accept. G sends it
    /// with the session's maxPushId.
    /// </summary>
    internal sealed class SDR : rxo240o.SDD {
        public SDR() {
            this.K = ((long) (13));
        }
        public void F(long val) {
            this.maxPushId = ((long) (val));
        }

        protected internal override void Bx() {
            rxo240o.SWP buffer = new rxo240o.SWP() ;
            buffer.E(((long) (this.maxPushId)));
            this.s(((byte[]) (buffer.y())));
        }

        protected internal override void BO() {
            rxo240o.SWP buffer = new rxo240o.SWP(((byte[]) (base.Q))) ;
            this.maxPushId = ((System.Int64) (buffer.H()));
        }

        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[Http3.MaxPushId] Length(" + base.Q.Length + "), PushId(" + this.maxPushId + ")");
            string ret = sb.ToString();
            return (string) (ret);
        }

        private System.Int64 maxPushId = ((System.Int64) (-1));
    }
}
