// Stand-in for the NTLM engine behind the authentication_windows_client plugin; NTLM is not part of this build.
namespace sr240k {
  /// <summary>
  /// Stands in for the NTLM engine: it takes the account, secret, version and challenge and
  /// refuses to build a message, since no NTLM implementation comes with this build.
  /// </summary>
  internal sealed class NtlmEngine {
    public void e(string value) { }
    public void O(string value) { }
    public void x(int value) { }
    public void Q(string value) { }

    public void i() {
      throw new YS("authentication_windows_client", "Windows (NTLM) authentication is not available in this build.");
    }

    public void Q() {
      throw new YS("authentication_windows_client", "Windows (NTLM) authentication is not available in this build.");
    }

    public string d() {
      throw new YS("authentication_windows_client", "Windows (NTLM) authentication is not available in this build.");
    }

    public string G() {
      throw new YS("authentication_windows_client", "Windows (NTLM) authentication is not available in this build.");
    }
  }
}
