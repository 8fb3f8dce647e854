using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using nvzTS;
using nTRyX;
using nWeQR;
using nlMky;
using nfytD;
namespace rqo220f {
  internal sealed class RemoteConnectorServer : KeM, Kfn, XzK, v {
    private string currentConnectionString;
    [DllImport("kernel32.dll", EntryPoint="CloseHandle", CharSet=CharSet.Auto)]
    internal static extern bool CloseHandle(IntPtr handle);
    [DllImport("advapi32.dll", EntryPoint="LogonUser", SetLastError=true)]
    public static extern bool n(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);
    private Kec eventSink = null;
    private nXA users = new nXA();
    private string defaultConnectionString = "";
    private int authFlags = 0;
    private KOl connector = null;
    private bool useInteractiveLogon = false;
    private string allowedClients = "";
    private string localAuth = "";
    private bool logLastRequest = false;
    private bool enableCheckSum = false;
    private nXA connections = new nXA();

    
    public RemoteConnectorServer(object owner, object context) : 
            base(owner, context) {
      if ((owner is Kec)) {
        eventSink = ((Kec)(owner));
      }
      connector = new KOl(this, context);
      xV();
    }

    
    public bool b() {
      return (connector.cwl.Ta().Length > 0);
    }

    
    public string v() {
      return this.allowedClients;
    }

    
    public string X() {
      return localAuth;
    }

    
    public bool a() {
      return logLastRequest;
    }

    
    public void H(bool value) {
      this.logLastRequest = value;
    }

    
    public void D(string value) {
      this.allowedClients = value;
    }

    
    public void e(string value) {
      this.localAuth = value;
    }

    
    public void Q(int timeout) {
      if ((timeout == 0)) {
        throw new ComponentException(105, "Invalid timeout. All connections must be synchronous.");
      }
      base.c(timeout);
    }

    /// <summary>Resets the connector status. All connections to the connector are closed.
    ///             </summary>
    public override void xV() {
      D();
      if (b()) {
        connector.xD();
      }
      nx(false);
      rY(3);
      ng(2080);
      connector.nV();
      ((KYO)(connector)).U("ParseResponse=False");
      currentConnectionString = "";
      defaultConnectionString = "";
      authFlags = 0;
      this.Q(30);
      users = new nXA();
    }

    /// <summary>Shuts down the server and closes the connection to QuickBooks.
    ///             </summary>
    public void D() {
      P("", "Shutting down server.");
      try {
        this.M();
      }
      finally {
        if (b()) {
          connector.xD();
        }
      }
    }

    protected internal override void xn() {
      if ((connector.cwl.TX() != 0)) {
        System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(MonitorPersistentConnection));
        thread.Start();
      }
      base.xn();
    }

    private void MonitorPersistentConnection() {
      while ((this.q == false)) {
      }
      for (
      ; q; 
      ) {
        bool lockTaken = false;
        object lockObject = ((KYO)(this)).Q;
        try {
          System.Threading.Monitor.Enter(lockObject, ref lockTaken);
          if (!q) {
            if (b()) {
              connector.cwl.TE();
              nSz.c(((KYO)(this)).Q);
            }
            return;
          }
          connector.cwl.TH();
          connector.cwl.Tv();
          nSz.c(((KYO)(this)).Q);
          System.Threading.Thread.Sleep(100);
        }
        finally {
          if (lockTaken) {
            System.Threading.Monitor.Exit(lockObject);
          }
        }
      }
    }

    private void Log(string connectionId, string message) {
      string timestamp = DateText.L(DateTime.Now, "MM/dd/yyyy HH:mm:ss");
      string line = ("[" + timestamp);
      if (!connectionId.Equals("-1")) {
        if ((connectionId.Length > 0)) {
          line = (line + (" - " + GetRemoteHost(connectionId)));
        }
      }
      line = (line + ("] " + message));
      P((connectionId.Length > 0) ? connectionId : "-1", line);
    }

    private void LogRequest(string connectionId, string result, DateTime startTime, int userIndex) {
      if (!a()) {
        return;
      }
      string time = DateText.L(DateTime.Now, "HH:mm:ss");
      string notice = ("[NOTIFY] Last request processed at " + time + " ");
      if ((!connectionId.Equals("-1") && ((0 < connectionId.Length) 
                  && (userIndex != -1)))) {
        KeP user = ((KeP)(users.H(userIndex)));
        notice = (notice + ("(from " + (user.L() 
                        + ("@" + (GetRemoteHost(connectionId) + ") ")))));
      }
      notice = (notice + result);
      TimeSpan elapsed = (DateTime.Now - startTime);
      double seconds = (elapsed.TotalMilliseconds / 1000);
      notice = (notice +
          (" in "
              + (seconds.ToString("0.00")
                      + " seconds.")));
      P(connectionId, notice);
    }

    private string ProcessRequest(string request, string connectionString, int interactionType, bool usePos, bool posPractice, string posVersion, int delayAfterOpen, string userName, bool allowForceClose) {
      string response = "";
      if ((interactionType == -1)) {
        interactionType = 0;
      }
      if ((usePos != connector.D())) {
        connector.xD();
        connector.nV();
        ((KYO)(connector)).U("ParseResponse=False");
      }
      if ((b() && usePos)) {
        if (((posPractice != connector.cwl.r()) 
                    || !posVersion.Equals(connector.cwl.H()))) {
          connector.xD();
          connector.nV();
          ((KYO)(connector)).U("ParseResponse=False");
        }
      }
      if (b()) {
        if (!currentConnectionString.Equals(connectionString)) {
          connector.xD();
          connector.nV();
          ((KYO)(connector)).U("ParseResponse=False");
        }
      }
      if (!b()) {
        connector.gJ(connectionString);
        ((KYO)(connector)).U("ParseResponse=False");
        currentConnectionString = connectionString;
      }
      ((KYO)(connector)).U(("AuthFlags=" + authFlags));
      connector.gV(usePos);
      connector.cwl.v(delayAfterOpen);
      if (usePos) {
        connector.cwl.J(posPractice);
        connector.cwl.U(posVersion);
      }
      switch (interactionType) {
        case 103:
          response = connector.xH();
          break;
        case 104:
          response = connector.xQ();
          break;
        case 1:
          response = connector.xw();
          break;
        case 0:
          try {
            response = connector.W(request);
          }
          catch (Exception ex) {
            connector.xD();
            Log("-1", ("QuickBooks Error: " + ex.Message));
            Log("", "Closed persistent connection to QuickBooks.");
            throw;
          }
          break;
        case 101:
          if (!b()) {
            connector.xp();
            Log("", "Opened persistent connection to QuickBooks.");
          }
          break;
        case 102:
          if (((allowForceClose == false) 
                      && (connector.cwl.TX() > 0))) {
            Log("", "Persistent connection enabled, ignoring close connection request.");
          }
          else {
            if (b()) {
              connector.xD();
            }
            Log("", "Closed persistent connection to QuickBooks.");
          }
          break;
        case 105:
          try {
            Log("", string.Format("Authorizing connection to QuickBooks (User {0}).", userName));
            connector.xp();
            connector.xD();
            Log("", string.Format("Authorization to QuickBooks succeeded (User {0}).", userName));
          }
          catch (Exception ex) {
            connector.xD();
            Log("-1", ("Authorization to QuickBooks failed: " + ex.Message));
            throw;
          }
          break;
        case 106:
          int status = 0;
          if (b()) {
            try {
              connector.gJ(connectionString);
              Log("", "Getting company file status.");
              status = connector.xV();
              Log("", "Finished getting company file status.");
              if ((status > 0)) {
                Log("-1", ("The specified company file is different from the currently open company file. Specified company file: " + connector.xl()));
              }
            }
            catch (Exception) {
            }
          }
          response = ("" + status);
          break;
      }
      return response;
    }

    private void ProcessXmlRequest(string connectionId) {
      string request = "";
      string reply = "";
      string response = "";
      KeD state = null;
      try {
        state = ((KeD)(connections.H(connections.IndexOf(connectionId))));
      }
      catch (Exception) {
        Log(connectionId, "No data at specified ConnectionId. (ProcessXMLRequest)");
        return;
      }
      request = state.n;
      if (enableCheckSum) {
        try {
          Kiv.P(request, state.E);
        }
        catch (QbComponentException) {
          reply = "HTTP/1.0 400 Bad Request\r\n";
          reply = (reply + "Connection: close\r\n");
          reply = (reply + "\r\n\r\n");
          U(connectionId, nSb.lD(reply));
          Log(connectionId, "Integrity check failed, request was refused.");
          LogRequest(connectionId, "refused: integrity check failed", state.k, state.P);
          Disconnect(connectionId, false);
          return;
        }
      }
      string connectionString = defaultConnectionString;
      int userIndex = state.P;
      string userName = "";
      if ((userIndex != -1)) {
        KeP user = ((KeP)(users.H(userIndex)));
        D(v());
        if (!v(((nKS)(i()[connectionId])).Sc())) {
          reply = "HTTP/1.0 403 Forbidden\r\n";
          reply = (reply + "Connection: close\r\n");
          reply = (reply + "\r\n\r\n");
          U(connectionId, nSb.lD(reply));
          Log(connectionId, "Request refused: The IP address is not allowed.");
          LogRequest(connectionId, "refused: The IP address is not allowed", state.k, userIndex);
          Disconnect(connectionId, false);
          return;
        }
        if (((user.M() && (state.A == 0)) 
                    && !IsReadOnlyRequest(connectionId, request))) {
          reply = "HTTP/1.0 403 Forbidden\r\n";
          reply = (reply + "Connection: close\r\n");
          reply = (reply + "\r\n\r\n");
          U(connectionId, nSb.lD(reply));
          Log(connectionId, "Request refused: The user account is read-only and the current request would modify QuickBooks data.");
          LogRequest(connectionId, "refused: The user account is read-only and the current request would modify QuickBooks data", state.k, userIndex);
          Disconnect(connectionId, false);
          return;
        }
        connectionString = user.P();
        userName = user.L();
      }
      else {
        string previousClients = v();
        bool allowed;
        D("localhost");
        try {
          allowed = v(((nKS)(i()[connectionId])).Sc());
        }
        finally {
          D(previousClients);
        }
        if (!allowed) {
          reply = "HTTP/1.0 403 Forbidden\r\n";
          reply = (reply + "Connection: close\r\n");
          reply = (reply + "\r\n\r\n");
          U(connectionId, nSb.lD(reply));
          Log(connectionId, "Request refused: The IP address is not allowed.");
          LogRequest(connectionId, "refused: The IP address is not allowed", state.k, userIndex);
          Disconnect(connectionId, false);
          return;
        }
        string authorization = state.L.Trim();
        if (((authorization.StartsWith("Basic ", StringComparison.Ordinal) == true) 
                    && (((authorization = authorization.Substring(6).Trim())
                            .Length > 0) == true))) {
        }
        string credentials = nSb.le(nSb.i(nSb.lD(authorization))).Trim();
        string localUser = HeaderLine.c(credentials);
        userName = localUser;
      }
      if (((connectionString.ToLower().IndexOf("applicationname="
                      ,System.StringComparison.Ordinal) == -1) 
                  && (state.x.Length > 0) == true)) {
        if ((0
                    < connectionString.Length)) {
          connectionString = (connectionString + " ");
        }
        connectionString = (connectionString + ("ApplicationName=\"" + (state.x.Replace("\"", "") + "\"")));
      }
      if (((connectionString.ToLower().IndexOf("companyfile="
                      ,System.StringComparison.Ordinal) == -1) 
                  && (state.u.Length > 0) == true)) {
        if ((0
                    < connectionString.Length)) {
          connectionString = (connectionString + " ");
        }
        connectionString = (connectionString + ("companyfile=\"" + (state.u.Replace("\"", "") + "\"")));
      }
      try {
        response = ProcessRequest(request, connectionString, state.A, state.dmm, state.c, state.g, state.dmn, userName, state.dmo);
      }
      catch (Exception ex) {
        string error = ("Error: " + ex.Message);
        Log(connectionId, error);
        reply = ("HTTP/1.0 517 Server " + error + "\r\n");
        reply = (reply + "X-AcctSyncConnectorVersion: 2.0\r\n");
        reply = (reply + ("\r\n" + (error + "\r\n")));
        U(connectionId, nSb.lD(reply));
        LogRequest(connectionId, ("failed: " + ex.Message), state.k, userIndex);
        Disconnect(connectionId, false);
        return;
      }
      reply = "HTTP/1.0 200 OK\r\n";
      reply = (reply + "Content-Type: text/plain\r\n");
      reply = (reply + "X-AcctSyncConnectorVersion: 2.0\r\n");
      object header = reply;
      object[] parts = new object[4];
      parts[0] = header;
      parts[1] = "Content-Length: ";
      parts[2] = (response.Length + 2);
      parts[3] = "\r\n";
      reply = string.Concat(parts);
      reply = (reply + ("\r\n"
                  + ((response + "\r\n"))));
      try {
        U(connectionId, nSb.lD(reply));
      }
      catch (ComponentException ex) {
        Log(connectionId, ("Send Error: " + ex.Message));
        LogRequest(connectionId, ("failed: " + ex.Message), state.k, userIndex);
        Disconnect(connectionId, false);
        return;
      }
      T(connectionId, userIndex, response);
      LogRequest(connectionId, "completed", state.k, userIndex);
      Disconnect(connectionId, false);
    }

    private void Disconnect(string connectionId, bool force) {
      this.Y(connectionId).uD(force);
    }

    private void SendText(string connectionId, string text, int length) {
      this.Y(connectionId).G(nSb.lD(text), 0, length);
    }

    private string GetRemoteHost(string connectionId) {
      string host = this.Y(connectionId).Sc();
      return host;
    }

    protected internal override void pn(string connectionId, byte[] data, bool endOfLine) {
      nPA buffer = new nPA();
      buffer.U(data);
      KeD state = null;
      try {
        state = ((KeD)(connections.H(connections.IndexOf(connectionId))));
      }
      catch (Exception) {
        Log(connectionId, "No data at specified ConnectionId (DataIn).");
        return;
      }
      switch (state.Q) {
        case 4:
          if ((0 
                      <= buffer.mw("POST / HTTP"))) {
            state.Q = 2;
          }
          else {
            Log(connectionId, ("Invalid request refused: " + buffer.b()));
            U(connectionId, nSb.lD(
                    ("HTTP/1.0 405 Method Not Allowed\r\nAllow: POST\r\nConnection: close\r\n\r\n\r\n"
                    )));
            LogRequest(connectionId, "refused, invalid request", state.k, state.P);
            Disconnect(connectionId, false);
            if ((state != null)) {
              state.Q = 0;
            }
          }
          break;
        case 2:
          string field = HeaderLine.c(buffer.b());
          string value = HeaderLine.O(buffer.b());
          H(connectionId, field, value);
          field = field.ToLower();
          if (field.Equals("content-length")) {
            state.S = ((KYO)(this)).S(value.Trim());
          }
          else {
            if (field.Equals("authorization")) {
              state.L = value.Trim();
            }
            else {
              if (field.Equals("x-qbxmlversion")) {
                state.w = value.Trim();
              }
              else {
                if (field.Equals("x-acctsyncversion")) {
                  state.s = value.Trim();
                }
                else {
                  if (field.Equals("x-acctsyncinteractiontype")) {
                    state.A = ((KYO)(this)).S(value.Trim());
                  }
                  else {
                    if (field.Equals("x-acctsyncapplicationname")) {
                      state.x = value.Trim();
                    }
                    else {
                      if (field.Equals("x-acctsynccompanyfile")) {
                        state.u = value.Trim();
                      }
                      else {
                        if (field.Equals("x-acctsyncconnectionmode")) {
                          state.f = ((KYO)(this)).S(value.Trim());
                        }
                        else {
                          if (field.Equals("x-acctsyncmic")) {
                            state.E = value.Trim();
                          }
                          else {
                            if (field.Equals("x-acctsyncauthflags")) {
                              state.K = value.Trim();
                            }
                            else {
                              if (field.Equals("x-qbpos")) {
                                state.dmm = value.ToLower().Equals("true");
                              }
                              else {
                                if (field.Equals("x-qbpospractice")) {
                                  state.c = value.ToLower().Equals("true");
                                }
                                else {
                                  if (field.Equals("x-qbposversion")) {
                                    state.g = value.Trim();
                                  }
                                  else {
                                    if (field.Equals("x-delayafteropen")) {
                                      state.dmn = ((KYO)(this)).S(value.Trim());
                                    }
                                    else {
                                      if (field.Equals("x-allowforceclose")) {
                                        state.dmo = value.ToLower().Equals("true");
                                      }
                                      else {
                                        if ((buffer.G() == 0)) {
                                          if ((state.S == 0)) {
                                            Log(connectionId, "Invalid request refused: missing content-length.");
                                            U(connectionId, nSb.lD(
                                                    ("HTTP/1.0 411 Length Required\r\nConnection: close\r\n\r\n\r\n"
                                                    )));
                                            LogRequest(connectionId, "refused, invalid request", state.k, state.P);
                                            Disconnect(connectionId, false);
                                            state.Q = 0;
                                          }
                                          else {
                                            state.Q = 3;
                                            SendText(connectionId, "", 0);
                                            state.n = "";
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
        case 3:
          if (this.Authenticate(connectionId, state)) {
            state.n = (state.n + buffer.b());
            this.Y(connectionId, state.P, buffer.b());
            if ((state.n.Length >= state.S)) {
              ProcessXmlRequest(connectionId);
            }
          }
          break;
      }
    }

    private int FindUser(string userName) {
      int found = -1;
      for (int index = 0; (index < users.Q()); index = (index + 1)) {
        KeP user = ((KeP)(users.H(index)));
        if (nSb.YX(user.L(), userName)) {
          found = index;
          break;
        }
      }
      int result = found;
      return result;
    }

    private bool Authenticate(string connectionId, KeD state) {
      state.P = -1;
      string authorization = state.L.Trim();
      if (((authorization.StartsWith("Basic ", StringComparison.Ordinal) == true) && 
                  ((authorization = authorization.Substring(6).Trim())
                          .Length > 0))) {
      }
      string credentials = nSb.le(nSb.i(nSb.lD(authorization))).Trim();
      string userName = HeaderLine.c(credentials);
      string password = HeaderLine.O(credentials);
      if ((userName == null)) {
        userName = "";
      }
      if ((password == null)) {
        password = "";
      }
      bool[] accepted = new bool[1];
      accepted[0] = false;
      int userIndex = -1;
      try {
        userIndex = FindUser(userName);
        if ((userIndex != -1)) {
          KeP user = ((KeP)(users.H(userIndex)));
          if ((user.Q() == 1)) {
            string domain = "";
            string account = userName;
            int separator = account.IndexOf("\\");
            if ((separator > -1)) {
              domain = account.Substring(0, separator);
              account = account.Substring((separator + 1));
            }
            IntPtr token = System.IntPtr.Zero;
            if (n(account, domain, password, ((!useInteractiveLogon) ? 3 : 2), 0, out token)) {
              accepted[0] = true;
              CloseHandle(token);
            }
            else {
              RA(nvu.N());
              accepted[0] = false;
            }
          }
          else {
            if (password.Equals(user.r())) {
              accepted[0] = true;
            }
            else {
              nMi hasher = new nMi(null, new object());
              hasher.S(2);
              hasher.T(true);
              hasher.H(nSb.la(password));
              hasher.G();
              nui encoder = new nui(null, new object());
              encoder.S(hasher.W());
              encoder.s = 8;
              encoder.G();
              if (nSb.lQ(encoder.L())
                      .Equals(user.r())) {
                accepted[0] = true;
              }
            }
          }
        }
        else {
          if ((
                      userName.Equals("\\localuser\\") 
                      && (0 < password.Length))) {
            if (nSb.vB(X())) {
              try {
                accepted[0] = password.Equals(KYe.J(nSb.YX(U("UseHKCU"), "true")));
              }
              catch (Exception ex) {
                Log(connectionId, ("Warning: " + ex.Message));
              }
            }
            else {
              accepted[0] = password.Equals(X());
            }
          }
        }
      }
      catch (Exception) {
        accepted[0] = false;
      }
      S(connectionId, userIndex, userName, password, accepted);
      if (!accepted[0]) {
        string reply = "HTTP/1.0 401 Authorization Required\r\n";
        reply = (reply + "WWW-Authenticate: Basic realm=\"IBizQB Remote Connector\"\r\n");
        reply = (reply + "Connection: close\r\n");
        reply = (reply + "\r\n\r\n");
        U(connectionId, nSb.lD(reply));
        Log(connectionId, "Connection refused: invalid credentials.");
        LogRequest(connectionId, "refused: authorization required", state.k, userIndex);
        Disconnect(connectionId, false);
        return false;
      }
      state.P = userIndex;
      return true;
    }

    private bool IsReadOnlyRequest(string connectionId, string request) {
      try {
        KOf xml = new KOf();
        xml.JG(true);
        xml.JJ(request);
        string path = ("/" + (((KYe)(connector)).U() + ("/" + (connector.D() ? "QBPOSXMLMsgsRq" : "QBXMLMsgsRq"))));
        if (xml.JA(path)) {
          xml.Jv(path);
          int count = xml.Sf();
          if ((count > 0)) {
            nXA children = xml.SQ();
            for (int index = 0; (index < count); index = (index + 1)) {
              nPD child = ((nPD)(children.r(index)));
              string name = child.M();
              if (!name.EndsWith("QueryRq"
                              ,System.StringComparison.Ordinal)) {
                return false;
              }
            }
            return true;
          }
          Log(connectionId, "Error when checking if request is read-only: invalid request.");
          return false;
        }
        Log(connectionId, "Error when checking if request is read-only: invalid request.");
        return false;
      }
      catch (Exception ex) {
        Log(connectionId, ("Error when checking if request is read-only: " + ex.Message));
        return false;
      }
    }

    protected internal override void ps(string connectionId, int statusCode, string description) {
      Log(connectionId, "Client has connected.");
      SendText(connectionId, "\r\n", 2);
      if ((eventSink != null)) {
        eventSink.pd(connectionId
                    , statusCode
                    , description);
      }
      KeD state = new KeD(connectionId, 4);
      if (a()) {
        state.k = DateTime.Now;
      }
      connections.e(state);
    }

    protected internal override void px(string connectionId, int statusCode, string description) {
      Log(connectionId, "Client has disconnected.");
      try {
        connections.U(connections.IndexOf(connectionId));
      }
      finally {
        if ((eventSink != null)) {
          eventSink.pg(connectionId
                      , statusCode
                      , description);
        }
      }
    }

    protected internal void P(string connectionId, string message) {
      if ((eventSink != null)) {
        eventSink.ts(connectionId
                    , message);
      }
    }

    protected internal void S(string connectionId, int userIndex, string user, string password, bool[] accepted) {
      if ((eventSink != null)) {
        eventSink.ll(connectionId, userIndex, user
                    , password, accepted);
      }
    }

    protected internal void Y(string connectionId, int userIndex, string data) {
      if ((eventSink != null)) {
        eventSink.pF(connectionId, userIndex, data);
      }
    }

    protected internal void T(string connectionId, int userIndex, string response) {
      if ((eventSink != null)) {
        eventSink.pK(connectionId, userIndex, response);
      }
    }

    protected internal void H(string connectionId, string field, string value) {
      if ((eventSink != null)) {
        eventSink.py(connectionId, field, value);
      }
    }

    protected internal override string sq(nSO setting) {
      string value = "";
      if ((setting.L("DefaultAuthFlags") || setting.L("AuthFlags"))) {
        if (setting.f()) {
          value = ("" + authFlags);
        }
        else {
          authFlags = setting.M();
          value = "";
        }
      }
      else {
        if (setting.L("DefaultConnectionString")) {
          if (setting.f()) {
            value = defaultConnectionString;
          }
          else {
            defaultConnectionString = setting.G();
            value = "";
          }
        }
        else {
          if (setting.L("ConnectedToQB")) {
            if (setting.f()) {
              value = (b() ? "True" : "False");
            }
            else {
              if (!setting.T()) {
                connector.xD();
                value = "";
              }
              else {
                if (b()) {
                  throw new ComponentException(104, "Already connected to QuickBooks.");
                }
                connector.gJ(defaultConnectionString);
                connector.xp();
                Log("", "Opened persistent connection to QuickBooks.");
                value = "";
              }
            }
          }
          else {
            if (setting.L("UseInteractiveLogon")) {
              if (setting.f()) {
                value = ("" + this.useInteractiveLogon);
              }
              else {
                useInteractiveLogon = setting.T();
                value = "";
              }
            }
            else {
              if (setting.L("PersistentIdleTimeout")) {
                if (setting.f()) {
                  value = ("" + connector.cwl.TX());
                }
                else {
                  connector.cwl.H(setting.M());
                  value = "";
                }
              }
              else {
                if (setting.L("IdleTimeout")) {
                  if (setting.f()) {
                    value = ("" + connector.cwl.Tu());
                  }
                  else {
                    connector.cwl.c(setting.M());
                    value = "";
                  }
                }
                else {
                  if (setting.L("QBPOS")) {
                    if (setting.f()) {
                      value = ("" + connector.cwl.P());
                    }
                    else {
                      connector.cwl.i(setting.T());
                      value = "";
                    }
                  }
                  else {
                    if (setting.L("QBPOSVersion")) {
                      if (setting.f()) {
                        value = connector.cwl.H();
                      }
                      else {
                        connector.cwl.U(setting.G());
                        value = "";
                      }
                    }
                    else {
                      if (setting.L("QBPOSComputerName")) {
                        if (setting.f()) {
                          value = connector.cwl.v();
                        }
                        else {
                          connector.cwl.S(setting.G());
                          value = "";
                        }
                      }
                      else {
                        if (setting.L("QBPOSPractice")) {
                          if (setting.f()) {
                            value = ("" + connector.cwl.r());
                          }
                          else {
                            connector.cwl.J(setting.T());
                            value = "";
                          }
                        }
                        else {
                          if (setting.L("DelayAfterOpen")) {
                            if (setting.f()) {
                              value = ("" + connector.cwl.Z());
                            }
                            else {
                              connector.cwl.v(setting.M());
                              value = "";
                            }
                          }
                          else {
                            if (setting.L("ReadOnly")) {
                              int index = setting.Q();
                              if (((index >= 0) 
                                          && (index < users.Q()))) {
                                KeP user = ((KeP)(users.r(index)));
                                if (setting.f()) {
                                  value = user.M() ? "True" : "False";
                                }
                                else {
                                  user.W(setting.T());
                                  value = "";
                                }
                              }
                              else {
                                value = "";
                              }
                            }
                            else {
                              if (setting.L("AllowedClients")) {
                                if (setting.f()) {
                                  value = this.v();
                                }
                                else {
                                  D(setting.G());
                                  value = "";
                                }
                              }
                              else {
                                if (setting.L("LogLastRequest")) {
                                  if (setting.f()) {
                                    value = a() ? "True" : "False";
                                  }
                                  else {
                                    H(setting.T());
                                    value = "";
                                  }
                                }
                                else {
                                  if (setting.L("LocalAuth")) {
                                    if (setting.f()) {
                                      value = X();
                                    }
                                    else {
                                      e(setting.G());
                                      value = "";
                                    }
                                  }
                                  else {
                                    if (setting.L("EnableCheckSum")) {
                                      if (setting.f()) {
                                        value = enableCheckSum ? "True" : "False";
                                      }
                                      else {
                                        enableCheckSum = setting.T();
                                        value = "";
                                      }
                                    }
                                    else {
                                      value = base.sq(setting);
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
      return value;
    }

    public void wF(int code, string message) {
    }

    public void RA(string message) {
      P("-1", message);
    }
  }
}
