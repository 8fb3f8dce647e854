// Stand-in for the native structures (Windows security, certificate, time and network records) that the nsoftware system library embedded in part 100 passes.
namespace nsoftware.Sys.Internal.Public {
	/// <summary>A security handle (SSPI).</summary>
	public class SecHandle {
	}

	/// <summary>A security buffer (SSPI).</summary>
	public class SecBuffer {
	}

	/// <summary>The connection record of a TLS context (Schannel).</summary>
	public class SecPkgContext_ConnectionInfo {
	}

	/// <summary>The stream sizes of a TLS context (Schannel).</summary>
	public class SecPkgContext_StreamSizes {
	}

	/// <summary>A certificate's public key record (crypt32).</summary>
	public class CERT_PUBLIC_KEY_INFO {
	}

	/// <summary>A certificate's contents (crypt32).</summary>
	public class CERT_INFO {
	}

	/// <summary>A certificate request's contents (crypt32).</summary>
	public class CERT_REQUEST_INFO {
	}

	/// <summary>A certificate chain's trust status (crypt32).</summary>
	public class CERT_TRUST_STATUS {
	}

	/// <summary>A chain policy check's status (crypt32).</summary>
	public class CERT_CHAIN_POLICY_STATUS {
	}

	/// <summary>An algorithm identifier (crypt32).</summary>
	public class CRYPT_ALGORITHM_IDENTIFIER {
	}

	/// <summary>A block of bytes (crypt32).</summary>
	public class CRYPT_BLOB {
	}

	/// <summary>A system time (kernel32).</summary>
	public class SYSTEMTIME {
	}

	/// <summary>A file time (kernel32).</summary>
	public class MYFILETIME {
	}

	/// <summary>The network parameters of the host (iphlpapi).</summary>
	public class NetworkParameters {
	}

	/// <summary>A service database entry (ws2_32).</summary>
	public class servent {
	}
}
