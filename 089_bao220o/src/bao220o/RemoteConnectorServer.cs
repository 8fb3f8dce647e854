using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace bao220o
{
    internal sealed class RemoteConnectorServer : TXI, TSE, aZT, G
    {
        private string currentConnectionString;

		[DllImport("kernel32.dll", EntryPoint="CloseHandle", CharSet=CharSet.Auto)]
		internal static extern bool CloseHandle(IntPtr handle);
		[DllImport("advapi32.dll", EntryPoint="LogonUser", SetLastError=true)]
        public static extern bool P(string p0, string p1, string p2, int p3, int p4, out IntPtr p5);

		private TXv owner = null;
		private ServerItemList users = new ServerItemList();
		private string defaultConnectionString = "";
		private int authFlags = 0;
		private THn connector = null;
		private bool useInteractiveLogon = false;
		private string allowedClients = "";
		private string localAuth = "";
		private bool logLastRequest = false;
		private bool enableCheckSum = false;
		private ServerItemList connections = new ServerItemList();

        public RemoteConnectorServer(object host, object runtimeLicense)
            : base(host, runtimeLicense)
        {
            if (host is TXv)
            {
                this.owner = (TXv)host;
            }
            this.connector = new THn(this, runtimeLicense);
            this.Fw();
        }

        public bool n()
        {
            bool z = this.connector.dcl.cW().Length > 0;
            return z;
        }

        public string U()
        {
            string z = this.allowedClients;
            return z;
        }

        public string j()
        {
            string z = this.localAuth;
            return z;
        }

        public bool R()
        {
            bool z = this.logLastRequest;
            return z;
        }

        public void v(bool value)
        {
            this.logLastRequest = value;
        }

        public void f(string value)
        {
            this.allowedClients = value;
        }

        public void i(string value)
        {
            this.localAuth = value;
        }

        public void K(int timeout)
        {
            bool flag = timeout == 0;
            if (flag)
            {
                throw new TbH(105, "Invalid timeout. All connections must be synchronous.");
            }
            base.l(timeout);
        }

        public override void Fw()
        {
            this.E();
            bool flag = this.n();
            if (flag)
            {
                this.connector.xx();
            }
            this.xF(false);
            this.tG(3);
            this.xL(2080);
            this.connector.xw();
            this.connector.E("ParseResponse=False");
            this.currentConnectionString = "";
            this.defaultConnectionString = "";
            this.authFlags = 0;
            this.K(30);
            this.users = new ServerItemList();
        }

        public void E()
        {
            this.b("", "Shutting down server.");
            try
            {
                base.n();
            }
            finally
            {
                bool flag = this.n();
                if (flag)
                {
                    this.connector.xx();
                }
            }
        }

		protected internal override void Fx()
        {
            bool flag = this.connector.dcl.cc() != 0;
            if (flag)
            {
                Thread thread = new Thread(new ThreadStart(this.MonitorPersistentConnection));
                thread.Start();
            }
            base.Fx();
        }

		private void MonitorPersistentConnection()
        {
            while (!((TXD)this).h)
            {
            }
            while (((TXD)this).h)
            {
                bool flag = false;
                try
                {
					Monitor.Enter(this.dbm, ref flag);
                    bool flag2 = ((TXD)this).h;
                    if (flag2)
                    {
                        this.connector.dcl.cV();
                        this.connector.dcl.cg();
						EKZ.Y(this.dbm);
						Thread.Sleep(100);
                        continue;
                    }
                    else
                    {
                        bool flag3 = this.n();
                        if (flag3)
                        {
                            this.connector.dcl.cx();
							EKZ.Y(this.dbm);
                        }
                    }
                }
                finally
                {
                    bool flag4 = flag;
                    if (flag4)
                    {
						Monitor.Exit(this.dbm);
                    }
                }
                break;
            }
        }

        private void Log(string connectionId, string message)
        {
            string text = EaK.v(DateTime.Now, "MM/dd/yyyy HH:mm:ss");
            string text2 = "[" + text;
            bool flag = !connectionId.Equals("-1") && connectionId.Length > 0;
            if (flag)
            {
                text2 = text2 + " - " + this.GetRemoteHost(connectionId);
            }
            text2 = text2 + "] " + message;
            this.b(connectionId.Length > 0 ? connectionId : "-1", text2);
        }

        private void LogRequestSummary(string connectionId, string outcome, DateTime started, int userIndex)
        {
            bool flag = !this.R();
            if (!flag)
            {
                string text = EaK.v(DateTime.Now, "HH:mm:ss");
                string text2 = "[NOTIFY] Last request processed at " + text + " ";
                bool flag2 = !connectionId.Equals("-1") && connectionId.Length > 0 && userIndex != -1;
                if (flag2)
                {
					TXM user = (TXM)this.users.v(userIndex);
                    text2 = text2 + "(from " + user.D() + "@" + this.GetRemoteHost(connectionId) + ") ";
                }
                text2 += outcome;
                TimeSpan timeSpan = DateTime.Now - started;
                double num = timeSpan.TotalMilliseconds / 1000.0;
                text2 = text2 + " in " + num.ToString("0.00") + " seconds.";
                this.b(connectionId, text2);
            }
        }

        private string ExecuteRequest(string requestXml, string connectionString, int interactionType, bool qbpos, bool qbposPractice, string qbposVersion, int delayAfterOpen, string userName, bool allowForceClose)
        {
            string result = "";
            bool flag = interactionType == -1;
            if (flag)
            {
                interactionType = 0;
            }
            bool flag2 = qbpos != ((TrX)this.connector).U();
            if (flag2)
            {
                this.connector.xx();
                this.connector.xw();
                this.connector.E("ParseResponse=False");
            }
            bool flag3 = this.n() && qbpos;
            if (flag3)
            {
                flag2 = (qbposPractice != this.connector.dcl.R() || !qbposVersion.Equals(this.connector.dcl.M()));
                if (flag2)
                {
                    this.connector.xx();
                    this.connector.xw();
                    this.connector.E("ParseResponse=False");
                }
            }
            flag3 = this.n();
            if (flag3)
            {
                flag2 = !this.currentConnectionString.Equals(connectionString);
                if (flag2)
                {
                    this.connector.xx();
                    this.connector.xw();
                    this.connector.E("ParseResponse=False");
                }
            }
            flag2 = !this.n();
            if (flag2)
            {
                this.connector.Uy(connectionString);
                this.connector.E("ParseResponse=False");
                this.currentConnectionString = connectionString;
            }
            this.connector.E("AuthFlags=" + this.authFlags);
            this.connector.Ug(qbpos);
            this.connector.dcl.Z(delayAfterOpen);
            flag2 = qbpos;
            if (flag2)
            {
                this.connector.dcl.f(qbposPractice);
                this.connector.dcl.j(qbposVersion);
            }
            switch (interactionType)
            {
                case 103:
                    result = this.connector.kD();
                    break;

                case 104:
                    result = this.connector.kY();
                    break;

                case 1:
                    result = this.connector.kt();
                    break;

                case 0:
                    {
                        try
                        {
                            result = this.connector.A(requestXml);
                        }
                        catch (Exception ex)
                        {
                            this.connector.xx();
                            this.Log("-1", "QuickBooks Error: " + ex.Message);
                            this.Log("", "Closed persistent connection to QuickBooks.");
                            throw ex;
                        }
                        break;
                    }
                case 101:
                    {
                        flag3 = !this.n();
                        if (flag3)
                        {
                            this.connector.kZ();
                            this.Log("", "Opened persistent connection to QuickBooks.");
                        }
                        break;
                    }
                case 102:
                    {
                        flag3 = !allowForceClose && this.connector.dcl.cc() > 0;
                        if (flag3)
                        {
                            this.Log("", "Persistent connection enabled, ignoring close connection request.");
                        }
                        else
                        {
                            flag3 = this.n();
                            if (flag3)
                            {
                                this.connector.xx();
                            }
                            this.Log("", "Closed persistent connection to QuickBooks.");
                        }
                        break;
                    }
                case 105:
                    {
                        try
                        {
                            this.Log("", string.Format("Authorizing connection to QuickBooks (User {0}).", userName));
                            this.connector.kZ();
                            this.connector.xx();
                            this.Log("", string.Format("Authorization to QuickBooks succeeded (User {0}).", userName));
                        }
                        catch (Exception ex)
                        {
                            this.connector.xx();
                            this.Log("-1", "Authorization to QuickBooks failed: " + ex.Message);
                            throw ex;
                        }
                        break;
                    }
                case 106:
                    {
                        int num = 0;
                        flag3 = this.n();
                        if (flag3)
                        {
                            try
                            {
                                this.connector.Uy(connectionString);
                                this.Log("", "Getting company file status.");
                                num = this.connector.kf();
                                this.Log("", "Finished getting company file status.");
                                flag2 = (num > 0);
                                if (flag2)
                                {
                                    this.Log("-1", "The specified company file is different from the currently open company file. Specified company file: " + this.connector.kl());
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        result = string.Concat(num);
                        break;
                    }
            }
            return result;
        }

		private void ProcessRequest(string connectionId)
        {
            string requestXml = "";
            string reply = "";
            string response = "";
			TXC request = null;
            try
            {
				request = (TXC)this.connections.v(this.connections.IndexOf(connectionId));
            }
            catch (Exception)
            {
                this.Log(connectionId, "No data at specified ConnectionId. (ProcessXMLRequest)");
                return;
            }
            requestXml = request.P;
            try
            {
                bool flag = this.enableCheckSum;
                if (flag)
                {
                    TbJ.n(requestXml, request.m);
                }
            }
            catch (Tbp)
            {
                reply = "HTTP/1.0 400 Bad Request\r\n";
                reply += "Connection: close\r\n";
                reply += "\r\n\r\n";
                this.o(connectionId, EKp.iU(reply));
                this.Log(connectionId, "Integrity check failed, request was refused.");
                this.LogRequestSummary(connectionId, "refused: integrity check failed", request.dus, request.j);
                this.SetConnected(connectionId, false);
                return;
            }
            string connectionString = this.defaultConnectionString;
            int num = request.j;
            string userName = "";
            bool flag2 = num != -1;
            if (flag2)
            {
				TXM user = (TXM)this.users.v(num);
                this.f(this.U());
                flag2 = !this.CY(((ETK)base.K()[connectionId]).ln());
                if (flag2)
                {
                    reply = "HTTP/1.0 403 Forbidden\r\n";
                    reply += "Connection: close\r\n";
                    reply += "\r\n\r\n";
                    this.o(connectionId, EKp.iU(reply));
                    this.Log(connectionId, "Request refused: The IP address is not allowed.");
                    this.LogRequestSummary(connectionId, "refused: The IP address is not allowed", request.dus, num);
                    this.SetConnected(connectionId, false);
                    return;
                }
                flag2 = (user.K() && request.F == 0 && !this.IsReadOnlyRequest(connectionId, requestXml));
                if (flag2)
                {
                    reply = "HTTP/1.0 403 Forbidden\r\n";
                    reply += "Connection: close\r\n";
                    reply += "\r\n\r\n";
                    this.o(connectionId, EKp.iU(reply));
                    this.Log(connectionId, "Request refused: The user account is read-only and the current request would modify QuickBooks data.");
                    this.LogRequestSummary(connectionId, "refused: The user account is read-only and the current request would modify QuickBooks data", request.dus, num);
                    this.SetConnected(connectionId, false);
                    return;
                }
                connectionString = user.Q();
                userName = user.D();
            }
            else
            {
                string savedAllowedClients = this.U();
                this.f("localhost");
                try
                {
                    flag2 = !this.CY(((ETK)base.K()[connectionId]).ln());
                }
                finally
                {
                    this.f(savedAllowedClients);
                }
                if (flag2)
                {
                    reply = "HTTP/1.0 403 Forbidden\r\n";
                    reply += "Connection: close\r\n";
                    reply += "\r\n\r\n";
                    this.o(connectionId, EKp.iU(reply));
                    this.Log(connectionId, "Request refused: The IP address is not allowed.");
                    this.LogRequestSummary(connectionId, "refused: The IP address is not allowed", request.dus, num);
                    this.SetConnected(connectionId, false);
                    return;
                }
                string credentials = request.f.Trim();
                flag2 = credentials.StartsWith("Basic ", StringComparison.Ordinal);
                if (flag2)
                {
                    credentials = credentials.Substring(6).Trim();
                }
                credentials = EKp.iG(EKp.S(EKp.iU(credentials))).Trim();
                userName = ESn.f(credentials);
            }
            flag2 = (connectionString.ToLower().IndexOf("applicationname=", StringComparison.Ordinal) == -1 && request.N.Length > 0);
            if (flag2)
            {
                flag2 = (connectionString.Length > 0);
                if (flag2)
                {
                    connectionString += " ";
                }
                connectionString = connectionString + "ApplicationName=\"" + this.QuotedSettingValue(request.N) + "\"";
            }
            flag2 = (connectionString.ToLower().IndexOf("companyfile=", StringComparison.Ordinal) == -1 && request.H.Length > 0);
            if (flag2)
            {
                flag2 = (connectionString.Length > 0);
                if (flag2)
                {
                    connectionString += " ";
                }
                connectionString = connectionString + "companyfile=\"" + this.QuotedSettingValue(request.H) + "\"";
            }
            try
            {
                response = this.ExecuteRequest(requestXml, connectionString, request.F, request.h, request.B, request.X, request.o, userName, request.dur);
            }
            catch (Exception ex)
            {
                string errorMessage = "Error: " + ex.Message;
                this.Log(connectionId, errorMessage);
                reply = "HTTP/1.0 517 Server " + errorMessage + "\r\n";
                reply += "X-AcctSyncConnectorVersion: 2.0\r\n";
                reply = reply + "\r\n" + errorMessage + "\r\n";
                this.o(connectionId, EKp.iU(reply));
                this.LogRequestSummary(connectionId, "failed: " + ex.Message, request.dus, num);
                this.SetConnected(connectionId, false);
                return;
            }
            reply = "HTTP/1.0 200 OK\r\n";
            reply += "Content-Type: text/plain\r\n";
            reply += "X-AcctSyncConnectorVersion: 2.0\r\n";
            reply = reply + "Content-Length: " + (response.Length + 2) + "\r\n";
            reply = reply + "\r\n" + response + "\r\n";
            try
            {
                this.o(connectionId, EKp.iU(reply));
            }
            catch (TbH ex)
            {
                this.Log(connectionId, "Send Error: " + ex.Message);
                this.LogRequestSummary(connectionId, "failed: " + ex.Message, request.dus, num);
                this.SetConnected(connectionId, false);
            }
            this.D(connectionId, num, response);
            this.LogRequestSummary(connectionId, "completed", request.dus, num);
            this.SetConnected(connectionId, false);
        }

        private string QuotedSettingValue(string value)
        {
            return value.Replace("\"", "");
        }

        private void SetConnected(string connectionId, bool connected)
        {
            base.f(connectionId).ti(connected);
        }

        private void SetEol(string connectionId, string eol, int length)
        {
            base.f(connectionId).Q(EKp.iU(eol), 0, length);
        }

        private string GetRemoteHost(string connectionId)
        {
            string text = base.f(connectionId).ln();
            return text;
        }

        protected internal override void rx(string connectionId, byte[] data, bool eol)
        {
			EMW buffer = new EMW();
            buffer.G(data);
			TXC request = null;
            try
            {
				request = (TXC)this.connections.v(this.connections.IndexOf(connectionId));
            }
            catch (Exception)
            {
                this.Log(connectionId, "No data at specified ConnectionId (DataIn).");
                return;
            }
            switch (request.U)
            {
                case 2:
                    {
                        string text = ESn.f(buffer.Y());
                        string text2 = ESn.v(buffer.Y());
                        this.Y(connectionId, text, text2);
                        text = text.ToLower();
                        bool flag = text.Equals("content-length");
                        if (flag)
                        {
                            request.S = ((TrH)this).f(text2.Trim());
                        }
                        else
                        {
                            flag = text.Equals("authorization");
                            if (flag)
                            {
                                request.f = text2.Trim();
                            }
                            else
                            {
                                flag = text.Equals("x-qbxmlversion");
                                if (flag)
                                {
                                    request.r = text2.Trim();
                                }
                                else
                                {
                                    flag = text.Equals("x-acctsyncversion");
                                    if (flag)
                                    {
                                        request.d = text2.Trim();
                                    }
                                    else
                                    {
                                        flag = text.Equals("x-acctsyncinteractiontype");
                                        if (flag)
                                        {
                                            request.F = ((TrH)this).f(text2.Trim());
                                        }
                                        else
                                        {
                                            flag = text.Equals("x-acctsyncapplicationname");
                                            if (flag)
                                            {
                                                request.N = text2.Trim();
                                            }
                                            else
                                            {
                                                flag = text.Equals("x-acctsynccompanyfile");
                                                if (flag)
                                                {
                                                    request.H = text2.Trim();
                                                }
                                                else
                                                {
                                                    flag = text.Equals("x-acctsyncconnectionmode");
                                                    if (flag)
                                                    {
                                                        request.x = ((TrH)this).f(text2.Trim());
                                                    }
                                                    else
                                                    {
                                                        flag = text.Equals("x-acctsyncmic");
                                                        if (flag)
                                                        {
                                                            request.m = text2.Trim();
                                                        }
                                                        else
                                                        {
                                                            flag = text.Equals("x-acctsyncauthflags");
                                                            if (flag)
                                                            {
                                                                request.Q = text2.Trim();
                                                            }
                                                            else
                                                            {
                                                                flag = text.Equals("x-qbpos");
                                                                if (flag)
                                                                {
                                                                    request.h = text2.ToLower().Equals("true");
                                                                }
                                                                else
                                                                {
                                                                    flag = text.Equals("x-qbpospractice");
                                                                    if (flag)
                                                                    {
                                                                        request.B = text2.ToLower().Equals("true");
                                                                    }
                                                                    else
                                                                    {
                                                                        flag = text.Equals("x-qbposversion");
                                                                        if (flag)
                                                                        {
                                                                            request.X = text2.Trim();
                                                                        }
                                                                        else
                                                                        {
                                                                            flag = text.Equals("x-delayafteropen");
                                                                            if (flag)
                                                                            {
                                                                                request.o = ((TrH)this).f(text2.Trim());
                                                                            }
                                                                            else
                                                                            {
                                                                                flag = text.Equals("x-allowforceclose");
                                                                                if (flag)
                                                                                {
                                                                                    request.dur = text2.ToLower().Equals("true");
                                                                                }
                                                                                else
                                                                                {
                                                                                    flag = (buffer.h() == 0);
                                                                                    if (flag)
                                                                                    {
                                                                                        bool flag2 = request.S == 0;
                                                                                        if (flag2)
                                                                                        {
                                                                                            this.Log(connectionId, "Invalid request refused: missing content-length.");
                                                                                            this.o(connectionId, EKp.iU("HTTP/1.0 411 Length Required\r\nConnection: close\r\n\r\n\r\n"));
                                                                                            this.LogRequestSummary(connectionId, "refused, invalid request", request.dus, request.j);
                                                                                            this.SetConnected(connectionId, false);
                                                                                            request.U = 0;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            request.U = 3;
                                                                                            this.SetEol(connectionId, "", 0);
                                                                                            request.P = "";
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                case 3:
                    {
                        bool flag = !this.Authorize(connectionId, request);
                        if (!flag)
                        {
                            request.P += buffer.Y();
                            this.l(connectionId, request.j, buffer.Y());
                            flag = (request.P.Length >= request.S);
                            if (flag)
                            {
                                this.ProcessRequest(connectionId);
                            }
                        }
                        break;
                    }
                case 4:
                    {
                        bool flag2 = buffer.FQ("POST / HTTP") != -1;
                        if (flag2)
                        {
                            request.U = 2;
                        }
                        else
                        {
                            this.Log(connectionId, "Invalid request refused: " + buffer.Y());
                            this.o(connectionId, EKp.iU("HTTP/1.0 405 Method Not Allowed\r\nAllow: POST\r\nConnection: close\r\n\r\n\r\n"));
                            this.LogRequestSummary(connectionId, "refused, invalid request", request.dus, request.j);
                            this.SetConnected(connectionId, false);
                            flag2 = (request != null);
                            if (flag2)
                            {
                                request.U = 0;
                            }
                        }
                        break;
                    }
            }
        }

        private int FindUser(string userName)
        {
            int num = -1;
            for (int i = 0; i < this.users.Y(); i++)
            {
				TXM user = (TXM)this.users.v(i);
                bool flag = EKp.Yt(user.D(), userName);
                if (flag)
                {
                    num = i;
                    break;
                }
            }
            return num;
        }

        private bool Authorize(string connectionId, TXC request)
        {
            request.j = -1;
            string credentials = request.f.Trim();
            bool flag = credentials.StartsWith("Basic ", StringComparison.Ordinal);
            if (flag)
            {
                credentials = credentials.Substring(6).Trim();
            }
            credentials = EKp.iG(EKp.S(EKp.iU(credentials))).Trim();
            string text = ESn.f(credentials);
            string text2 = ESn.v(credentials);
            flag = (text == null);
            if (flag)
            {
                text = "";
            }
            flag = (text2 == null);
            if (flag)
            {
                text2 = "";
            }
            bool[] array = new bool[1];
            int num = -1;
            try
            {
				num = this.FindUser(text);
                flag = (num != -1);
                if (flag)
                {
					TXM user = (TXM)this.users.v(num);
                    flag = (user.R() == 1);
                    if (flag)
                    {
                        string value = "";
                        string text3 = text;
                        int num2 = text3.IndexOf("\\");
                        flag = (num2 > -1);
                        if (flag)
                        {
                            value = text3.Substring(0, num2);
                            text3 = text3.Substring(num2 + 1);
                        }
                        IntPtr token = IntPtr.Zero;
                        var arg = this.useInteractiveLogon ? 2 : 3;
                        if (RemoteConnectorServer.P(text3, value, text2, arg, 0, out token))
                        {
                            array[0] = true;
                            RemoteConnectorServer.CloseHandle(token);
                        }
                        else
                        {
                            this.CJ(EJY.Y());
                            array[0] = false;
                        }
                    }
                    else
                    {
                        flag = text2.Equals(user.f());
                        if (flag)
                        {
                            array[0] = true;
                        }
                        else
                        {
                            EIb encoder = new EIb(null, new object());
                            encoder.G(2);
                            encoder.X(true);
                            encoder.t(EKp.iR(text2));
                            encoder.R();
                            EYb hasher = new EYb(null, new object());
                            hasher.Y(encoder.X());
                            hasher.ejq = 8;
                            hasher.t();
                            flag = EKp.ie(hasher.n()).Equals(user.f());
                            if (flag)
                            {
                                array[0] = true;
                            }
                        }
                    }
                }
                else
                {
                    flag = (text.Equals("\\localuser\\") && !string.IsNullOrEmpty(text2));
                    if (flag)
                    {
                        flag = EKp.im(this.j());
                        if (flag)
                        {
                            try
                            {
                                array[0] = text2.Equals(TrX.W(EKp.Yt(((TrH)this).E("UseHKCU"), "true")));
                            }
                            catch (Exception ex)
                            {
                                this.Log(connectionId, "Warning: " + ex.Message);
                            }
                        }
                        else
                        {
                            array[0] = text2.Equals(this.j());
                        }
                    }
                }
            }
            catch (Exception)
            {
                array[0] = false;
            }
            this.Y(connectionId, num, text, text2, array);
            flag = !array[0];
            bool result;
            if (flag)
            {
                string text4 = "HTTP/1.0 401 Authorization Required\r\n";
                text4 += "WWW-Authenticate: Basic realm=\"IBizQB Remote Connector\"\r\n";
                text4 += "Connection: close\r\n";
                text4 += "\r\n\r\n";
                this.o(connectionId, EKp.iU(text4));
                this.Log(connectionId, "Connection refused: " + text);
                this.LogRequestSummary(connectionId, "refused: authorization required", request.dus, num);
                this.SetConnected(connectionId, false);
                result = false;
            }
            else
            {
                request.j = num;
                result = true;
            }
            return result;
        }

        private bool IsReadOnlyRequest(string connectionId, string requestXml)
        {
            bool result;
            try
            {
			    THS parser = new THS();
                parser.mo(true);
                parser.h(requestXml);
                string text = "/" + this.connector.n() + "/" + (((TrX)this.connector).U() ? "QBPOSXMLMsgsRq" : "QBXMLMsgsRq");
                bool flag = parser.mA(text);
                if (flag)
                {
                    parser.mS(text);
                    int num = parser.WO();
                    flag = (num > 0);
                    if (flag)
                    {
						ServerItemList elements = parser.Wl();
                        for (int i = 0; i < num; i++)
                        {
							EMC element = (EMC)elements.P(i);
                            string text2 = element.h();
                            bool flag2 = !text2.EndsWith("QueryRq", StringComparison.Ordinal);
                            if (flag2)
                            {
                                result = false;
                                return result;
                            }
                        }
                        result = true;
                    }
                    else
                    {
                        this.Log(connectionId, "Error when checking if request is read-only: invalid request.");
                        result = false;
                    }
                }
                else
                {
                    this.Log(connectionId, "Error when checking if request is read-only: invalid request.");
                    result = false;
                }
            }
            catch (Exception ex)
            {
                this.Log(connectionId, "Error when checking if request is read-only: " + ex.Message);
                result = false;
            }
            return result;
        }

        protected internal override void rg(string connectionId, int statusCode, string description)
        {
            this.Log(connectionId, "Client has connected.");
            this.SetEol(connectionId, "\r\n", 2);
            bool flag = this.owner != null;
            if (flag)
            {
                this.owner.rs(connectionId, statusCode, description);
            }
			TXC request = new TXC(connectionId, 4);
            flag = this.R();
            if (flag)
            {
                request.dus = DateTime.Now;
            }
            this.connections.U(request);
        }

        protected internal override void rF(string connectionId, int statusCode, string description)
        {
            this.Log(connectionId, "Client has disconnected.");
            try
            {
                this.connections.G(this.connections.IndexOf(connectionId));
            }
            finally
            {
                bool flag = this.owner != null;
                if (flag)
                {
                    this.owner.rL(connectionId, statusCode, description);
                }
            }
        }

        protected internal void b(string connectionId, string message)
        {
            bool flag = this.owner != null;
            if (flag)
            {
                this.owner.mC(connectionId, message);
            }
        }

        protected internal void Y(string connectionId, int userIndex, string user, string password, bool[] accept)
        {
            bool flag = this.owner != null;
            if (flag)
            {
                this.owner.HH(connectionId, userIndex, user, password, accept);
            }
        }

        protected internal void l(string connectionId, int userIndex, string text)
        {
            bool flag = this.owner != null;
            if (flag)
            {
                this.owner.ra(connectionId, userIndex, text);
            }
        }

        protected internal void D(string connectionId, int userIndex, string text)
        {
            bool flag = this.owner != null;
            if (flag)
            {
                this.owner.rI(connectionId, userIndex, text);
            }
        }

        protected internal void Y(string connectionId, string header, string value)
        {
            bool flag = this.owner != null;
            if (flag)
            {
                this.owner.rq(connectionId, header, value);
            }
        }

        protected internal override string gN(EKH setting)
        {
            bool flag = setting.W("DefaultAuthFlags") || setting.W("AuthFlags");
            string result;
            if (flag)
            {
                flag = setting.R();
                if (flag)
                {
                    result = this.authFlags.ToString();
                }
                else
                {
                    this.authFlags = setting.n();
                    result = "";
                }
            }
            else
            {
                flag = setting.W("DefaultConnectionString");
                if (flag)
                {
                    flag = setting.R();
                    if (flag)
                    {
                        result = this.defaultConnectionString;
                    }
                    else
                    {
                        this.defaultConnectionString = setting.K();
                        result = "";
                    }
                }
                else
                {
                    flag = setting.W("ConnectedToQB");
                    if (flag)
                    {
                        flag = setting.R();
                        if (flag)
                        {
                            result = (this.n() ? "True" : "False");
                        }
                        else
                        {
                            flag = !setting.M();
                            if (flag)
                            {
                                this.connector.xx();
                                result = "";
                            }
                            else
                            {
                                flag = this.n();
                                if (flag)
                                {
                                    throw new TbH(104, "Already connected to QuickBooks.");
                                }
                                this.connector.Uy(this.defaultConnectionString);
                                this.connector.kZ();
                                this.Log("", "Opened persistent connection to QuickBooks.");
                                result = "";
                            }
                        }
                    }
                    else
                    {
                        flag = setting.W("UseInteractiveLogon");
                        if (flag)
                        {
                            flag = setting.R();
                            if (flag)
                            {
                                result = this.useInteractiveLogon.ToString();
                            }
                            else
                            {
                                this.useInteractiveLogon = setting.M();
                                result = "";
                            }
                        }
                        else
                        {
                            flag = setting.W("PersistentIdleTimeout");
                            if (flag)
                            {
                                flag = setting.R();
                                if (flag)
                                {
                                    result = this.connector.dcl.cc().ToString();
                                }
                                else
                                {
                                    this.connector.dcl.Cl(setting.n());
                                    result = "";
                                }
                            }
                            else
                            {
                                flag = setting.W("IdleTimeout");
                                if (flag)
                                {
                                    flag = setting.R();
                                    if (flag)
                                    {
                                        result = this.connector.dcl.ck().ToString();
                                    }
                                    else
                                    {
                                        this.connector.dcl.Ch(setting.n());
                                        result = "";
                                    }
                                }
                                else
                                {
                                    flag = setting.W("QBPOS");
                                    if (flag)
                                    {
                                        flag = setting.R();
                                        if (flag)
                                        {
                                            result = this.connector.dcl.o().ToString();
                                        }
                                        else
                                        {
                                            this.connector.dcl.b(setting.M());
                                            result = "";
                                        }
                                    }
                                    else
                                    {
                                        flag = setting.W("QBPOSVersion");
                                        if (flag)
                                        {
                                            flag = setting.R();
                                            if (flag)
                                            {
                                                result = this.connector.dcl.M();
                                            }
                                            else
                                            {
                                                this.connector.dcl.j(setting.K());
                                                result = "";
                                            }
                                        }
                                        else
                                        {
                                            flag = setting.W("QBPOSComputerName");
                                            if (flag)
                                            {
                                                flag = setting.R();
                                                if (flag)
                                                {
                                                    result = this.connector.dcl.i();
                                                }
                                                else
                                                {
                                                    this.connector.dcl.i(setting.K());
                                                    result = "";
                                                }
                                            }
                                            else
                                            {
                                                flag = setting.W("QBPOSPractice");
                                                if (flag)
                                                {
                                                    flag = setting.R();
                                                    if (flag)
                                                    {
                                                        result = this.connector.dcl.R().ToString();
                                                    }
                                                    else
                                                    {
                                                        this.connector.dcl.f(setting.M());
                                                        result = "";
                                                    }
                                                }
                                                else
                                                {
                                                    flag = setting.W("DelayAfterOpen");
                                                    if (flag)
                                                    {
                                                        flag = setting.R();
                                                        if (flag)
                                                        {
                                                            result = this.connector.dcl.D().ToString();
                                                        }
                                                        else
                                                        {
                                                            this.connector.dcl.Z(setting.n());
                                                            result = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        flag = setting.W("ReadOnly");
                                                        if (flag)
                                                        {
                                                            int num = setting.i();
                                                            bool flag2 = num < 0 || num >= this.users.Y();
                                                            if (flag2)
                                                            {
                                                                result = "";
                                                            }
                                                            else
                                                            {
																TXM user = (TXM)this.users.P(num);
                                                                flag = setting.R();
                                                                if (flag)
                                                                {
                                                                    result = (user.K() ? "True" : "False");
                                                                }
                                                                else
                                                                {
                                                                    user.U(setting.M());
                                                                    result = "";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            flag = setting.W("AllowedClients");
                                                            if (flag)
                                                            {
                                                                flag = setting.R();
                                                                if (flag)
                                                                {
                                                                    result = this.U();
                                                                }
                                                                else
                                                                {
                                                                    this.f(setting.K());
                                                                    result = "";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                flag = setting.W("LogLastRequest");
                                                                if (flag)
                                                                {
                                                                    flag = setting.R();
                                                                    if (flag)
                                                                    {
                                                                        result = (this.R() ? "True" : "False");
                                                                    }
                                                                    else
                                                                    {
                                                                        this.v(setting.M());
                                                                        result = "";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    flag = setting.W("LocalAuth");
                                                                    if (flag)
                                                                    {
                                                                        flag = setting.R();
                                                                        if (flag)
                                                                        {
                                                                            result = this.j();
                                                                        }
                                                                        else
                                                                        {
                                                                            this.i(setting.K());
                                                                            result = "";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        flag = setting.W("EnableCheckSum");
                                                                        if (flag)
                                                                        {
                                                                            flag = setting.R();
                                                                            if (flag)
                                                                            {
                                                                                result = (this.enableCheckSum ? "True" : "False");
                                                                            }
                                                                            else
                                                                            {
                                                                                this.enableCheckSum = setting.M();
                                                                                result = "";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            result = base.gN(setting);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        public void eu(int code, string description)
        {
        }

        public void CJ(string message)
        {
            this.b("-1", message);
        }
    }
}
