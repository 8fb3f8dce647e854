using System;

namespace rro220s
{
    /// <summary>Identifies a session (DeN passes it to each session it opens).</summary>
    internal sealed class SessionId
    {
    }

    /// <summary>Options a session is opened with; built from its owner (DeN passes null).</summary>
    internal sealed class SessionOptions
    {
        public SessionOptions(object owner)
        {
        }
    }

    /// <summary>A session of the engine.</summary>
    internal sealed class EngineSession
    {
        public EngineSession(SharedEngine engine, SessionOptions options, SessionId sessionId, int poolSize)
        {
        }
    }

    /// <summary>The engine shared by a process (DeN builds one for a host and user).</summary>
    internal sealed class SharedEngine
    {
        private string host;
        private string user;

        public SharedEngine(string host, string user)
        {
            this.host = host;
            this.user = user;
        }

        /// <summary>A session for sessionId; it holds no connections, since the engine's session and pool are in no part.</summary>
        public EngineSession Q(SessionOptions options, object a, object b, SessionId sessionId, int poolSize)
        {
            return new EngineSession(this, options, sessionId, poolSize);
        }

        /// <summary>Where the engine runs: "user@host", or the host alone.</summary>
        public string M()
        {
            return string.IsNullOrEmpty(this.user) ? this.host : this.user + "@" + this.host;
        }
    }
}
