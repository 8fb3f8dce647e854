namespace rto220B
{
    using System;

    internal class StatusStreamingOperation : rto220B.OperationBase, rto220B.ITwitterOperation, rto220B.ITransferReceiver, rto220B.pJ, rto220B.IResponseRowHandler
	{
        public void tD(rto220B.OperationContext context)
        {
            OrderedNameMap elementMaps;
            OrderedNameMap aggregates;
            String repeatPath;
            int index;
            this.l = context;
            if (!TextHelpers.lk(context.WD("limit")))
            {
                this.rowLimit = TextHelpers.vY(context.WD("limit"), 0);
            }
            if (!TextHelpers.lk(context.WD("streamtimeout")))
            {
                this.streamTimeout = 1000 * TextHelpers.vY(context.WD("streamtimeout"), this.streamTimeout);
            }
            this.readDuration = 1000 * TextHelpers.vY(context.WD("streamreadduration"), 0);
            this.verbosity = TextHelpers.lv(this.b("verbosity"));
            this.logFile = this.b("logfile");
            this.connectionId = StatusStreamingOperation.getConnectionId(context);
            elementMaps = new OrderedNameMap();
            aggregates = new OrderedNameMap();
            repeatPath = this.l.WD("repeatelementpath");
            if (TextHelpers.lk(repeatPath))
            {
                repeatPath = "/json";
            }
            for (index = 0; index < this.l.WB("aggregatexpaths"); index++)
            {
                aggregates.P(repeatPath + this.l.lI("aggregatexpaths", index), this.l.lI("aggregatenames", index));
            }
            for (index = 0; index < this.l.WB("elementmapxpaths"); index++)
            {
                elementMaps.P(repeatPath + this.l.lI("elementmapxpaths", index), this.l.lI("elementmapnames", index));
            }
            for (index = 0; index < this.l.WB("parameter:name"); index++)
            {
                this.parameters.P(this.l.lI("parameter:name", index), this.l.lI("parameter:value", index));
            }
            if (!TextHelpers.lk(context.WD("streamingfilterlevel")))
            {
                this.parameters.P("filter_level", context.WD("streamingfilterlevel"));
            }
            this.settings = this.l.WW();
            this.connection = new RequestSettings(this.settings);
            this.client = new HttpRequestClient(this.connection);
            this.client.y((ITransferReceiver)this);
            this.reader = new JsonResponseReader(context);
            this.reader.w(false);
            this.reader.C(false);
            this.reader.d(TextHelpers.vY(context.WD("streampagesize"), 50));
            this.reader.R(JsonResponseReader.N);
            this.reader.S(aggregates);
            this.reader.Q(elementMaps, repeatPath, true);
            try
            {
                this.resetTimeout();
                if (this.readDuration > 0)
                {
                    this.readStart = dcq.d();
                }
                else
                {
                    this.readStart = 0;
                }
                this.startStream();
            }
            catch (System.Exception ex)
            {
                if (!TextHelpers.JA(ex).Equals("Interrupted."))
                {
                    throw new OperationException(TextHelpers.JA(ex));
                }
            }
            finally
            {
                this.reader.M();
            }
        }
        private void resetTimeout()
        {
            if (this.streamTimeout > 0)
            {
                this.lastRead = dcq.d();
            }
            else
            {
                this.lastRead = 0;
            }
        }
        private void checkTimeout()
        {
            if ((this.lastRead > 0 && this.streamTimeout > 0 && (dcq.d() - this.lastRead) > this.streamTimeout) || (this.readDuration > 0 && (dcq.d() - this.readStart) > this.readDuration))
            {
                this.client.F();
            }
        }
        private static string getConnectionId(rto220B.OperationContext context)
        {
            string connectionId = null;
            if (TextHelpers.vx(context.WD(""), false))
            {
                connectionId = context.WD("connectionid");
            }
            return connectionId;
        }
        private void startStream()
        {
            string url;
            string method;
            string streamType;
            this.n();
            url = "";
            method = "GET";
            streamType = "public";
            if (streamType.Equals("public"))
            {
                if (this.parameters.ContainsKey("follow") || this.parameters.ContainsKey("track") || this.parameters.ContainsKey("locations"))
                {
                    url = "https://stream.twitter.com/1.1/statuses/filter.json";
                    method = "POST";
                }
                else
                {
                    url = "https://stream.twitter.com/1.1/statuses/sample.json";
                    this.parameters.Clear();
                }
            }
            else if (streamType.Equals("user"))
            {
                url = "https://userstream.twitter.com/1.1/user.json";
            }
            else if (streamType.Equals("site"))
            {
                url = "https://sitestream.twitter.com/1.1/site.json";
            }
            else
            {
                throw new rto220B.ProviderException("500", "Invalid stream type.");
            }
            this.u.n(this.client, this.connection, this.settings, method, url, this.parameters, this.l, false, null, false);
        }
        public void k(rto220B.OperationContext context)
        {
            rto220B.TextBuilder message;
            rto220B.NamedValueItem row;
            message = new rto220B.TextBuilder();
            row = this.l.WI();
            if (this.messageType == 2)
            {
                message.Il("Response: LIMIT, Track =  ").Il(row.WA("track"));
            }
            else if (this.messageType == 3)
            {
                message.Il("Response: DISCONNECT, ");
                message.Il(" Code=").Il(row.WA("code"));
                message.Il(" Stream Name=").Il(row.WA("stream_name"));
                message.Il(" Reason=").Il(row.WA("reason"));
                this.reconnect(TextHelpers.lv(row.WA("code")));
            }
            else if (this.messageType == 4)
            {
                message.Il("Response: SCRUB GEO, ");
                message.Il("User Id=").Il(row.WA("user_id"));
                message.Il("User Id Str=").Il(row.WA("user_id_str"));
                message.Il("Up To Status Id=").Il(row.WA("up_to_status_id"));
                message.Il("Up To Status Id Str=").Il(row.WA("up_to_status_id_str"));
            }
            else if (this.messageType == 5)
            {
                message.Il("Response: DELETE, ");
                message.Il("Id=").Il(row.WA("id"));
                message.Il("").Il(row.WA(""));
                message.Il("User Id=").Il(row.WA("user_id"));
                message.Il("User Id Str=").Il(row.WA("user_id_str"));
            }
            else
            {
                return;
            }
            if (this.verbosity >= 2)
            {
                rto220B.TF.O(this.logFile).P(this.verbosity, "[Connection: " + this.connectionId + "] " + message.ToString());
            }
        }
        public void s(rto220B.paJ<rto220B.NamedValueItem> rows)
        {
        }
        public void o(int code, string text)
        {
        }
        public void v(string name, int code, string text)
        {
        }
        public void W(int code, string text)
        {
        }
        public void v(int kind)
        {
            if (this.streamError == null && kind == 1)
            {
                try
                {
                    this.reader.M();
                }
                catch (rto220B.ProviderException ex)
                {
                    this.streamError = ex;
                }
            }
        }
        public void I(int code, string text)
        {
        }
        public void A(string name, string value)
        {
            if (TextHelpers.vs(name, "Content-type"))
            {
                this.reader.L(value);
            }
        }
        public void F(int code, string text1, string text2)
        {
        }
        public void c(string name, bool[] flags)
        {
        }
        public void h(string text1, string text2, string text3, string text4, string text5, bool flag)
        {
        }
        public void D(byte[] data, string text1, string text2, string text3, bool[] flags)
        {
        }
        public void F(string text)
        {
        }
        public void o(int code)
        {
        }
        public void o(string name, int code, string text)
        {
        }
        public void D(int kind, long position, int length, byte[] data)
        {
            String text;
            int status;
            if (this.streamError == null && kind == 1)
            {
                try
                {
                    this.checkTimeout();
                    if (data.Length == 0)
                    {
                        return;
                    }
                    if (data.Length == 2 && data[0] == '\r' && data[1] == '\n')
                    {
                        return;
                    }
                    text = "";
                    this.decoder.O(data);
                    if (this.firstChunk)
                    {
                        this.firstChunk = false;
                        text = "[" + this.decoder.a();
                    }
                    else
                    {
                        text = this.decoder.a();
                    }
                    status = this.client.G();
                    if (status == 416 || status == 406)
                    {
                        throw rto220B.ErrorMessages.b(status + "", text, new object[] { "" });
                    }
                    if (this.skipMessage)
                    {
                        if (text.EndsWith("\r\n") || text.EndsWith("\r") || text.EndsWith("\n"))
                        {
                            this.skipMessage = false;
                        }
                        return;
                    }
                    if (this.handleControlMessage(text))
                    {
                        this.skipMessage = true;
                        return;
                    }
                    if (text.EndsWith("\r\n") || text.EndsWith("\r") || text.EndsWith("\n"))
                    {
                        text = text.Replace("\r\n", "");
                        if (text.Trim().Length == 0)
                        {
                            return;
                        }
                        if (text.Trim().Length == 1)
                        {
                            text = text.Trim();
                        }
                        this.buffer.Il(text);
                        text = TextHelpers.xx(this.buffer.ToString().Replace("}{", "},{")) + ",";
                        this.buffer.a(0);
                        this.reader.n(text);
                        this.rowCount++;
                        if (this.rowLimit > 0 && this.rowCount >= this.rowLimit)
                        {
                            this.client.F();
                        }
                        this.resetTimeout();
                    }
                    else
                    {
                        text = text.Replace("}{", "},{");
                        this.buffer.Il(text);
                    }
                }
                catch (rto220B.ProviderException ex)
                {
                    this.streamError = ex;
                }
            }
        }
        private bool handleControlMessage(string line)
        {
            String path = "";
            rto220B.JsonResponseReader parser = new rto220B.JsonResponseReader(this.l);
            parser.T((IResponseRowHandler)this);
            if (line.StartsWith("{\"disconnect\":{"))
            {
                path = "/json/disconnect";
                this.messageType = 3;
            }
            else if (line.StartsWith("{\"delete\":{"))
            {
                path = "/json/delete/status";
                this.messageType = 5;
            }
            else if (line.StartsWith("{\"limit\":{"))
            {
                path = "/json/limit";
                this.messageType = 2;
            }
            else if (line.StartsWith("{\"scrub_geo\":{"))
            {
                path = "/json/scrub_geo";
                this.messageType = 4;
            }
            else
            {
                return false;
            }
            parser.a(line, path);
            return true;
        }
        private void reconnect(int code)
        {
            if (code != 1 && code != 4 && code != 7 && code != 10 && code != 11 && code != 12)
            {
                return;
            }
            this.startStream();
        }
        public string tp()
        {
            string result = "";
            return result;
        }
        private rto220B.ProviderException streamError;
        private rto220B.JsonResponseReader reader;
        private string logFile;
        private string connectionId;
        private rto220B.HttpRequestClient client;
        private rto220B.RequestSettings connection;
        private rto220B.NamedValueItem settings;
        private int readDuration;
        private long readStart;
        private int messageType = 1;
        private int verbosity = 1;
        private int rowLimit = 0;
        private int rowCount = 0;
        private int streamTimeout = 0;
        private long lastRead = 0;
        private bool firstChunk = true;
        private bool skipMessage = false;
        private rto220B.TextBuilder buffer = new rto220B.TextBuilder();
        private rto220B.OrderedNameMap parameters = new rto220B.OrderedNameMap();
        private rto220B.Hw decoder = new rto220B.Hw();
    }
}
