using System.Text;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// The log modules of the socket layer: FV its state and TLS events, Fr data received, Fb data
  /// sent. w names the connection, x a step under it.
  /// </summary>
  internal static class SocketLogModules {
    public static readonly Module FV = new Module("Socket", null);
    public static readonly Module Fr = new Module("Receive", null);
    public static readonly Module Fb = new Module("Send", null);

    internal sealed class Module : ILogModule {
      private readonly string name;
      private readonly Module parent;

      public Module(string name, Module parent) {
        this.name = name;
        this.parent = parent;
      }

      public Module w(string connectionId) {
        return new Module(connectionId, this);
      }

      public Module x(string step) {
        return new Module(step, this);
      }

      public string Name() {
        return name;
      }

      public void Build(StringBuilder s) {
        if (parent != null) {
          parent.Build(s);
          if (name == null) return;
          s.Append('/');
        }
        s.Append(name);
      }
    }
  }
}
