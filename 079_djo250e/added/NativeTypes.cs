/*
 * Declares empty structs and one empty class in the nsoftware.Sys.Internal.Public namespace; none
 * of them has fields or members.
 */
using System;

namespace nsoftware.Sys.Internal.Public {
	internal struct CERT_PUBLIC_KEY_INFO {
	}
	/// <summary>
	/// SecHandle is the only reference type here, so unlike the structs a SecHandle variable can
	/// hold null.
	/// </summary>
	internal class SecHandle {
	}
	internal struct CRYPT_BLOB {
	}
	internal struct SYSTEMTIME {
	}
	internal struct MYFILETIME {
	}
	internal struct CERT_INFO {
	}
	internal struct CRYPT_ALGORITHM_IDENTIFIER {
	}
	internal struct CERT_REQUEST_INFO {
	}
	internal struct CERT_TRUST_STATUS {
	}
	internal struct SecBuffer {
	}
	internal struct SecPkgContext_ConnectionInfo {
	}
	internal struct SecPkgContext_SessionInfo {
	}
	internal struct SecPkgContext_StreamSizes {
	}
	internal struct CERT_CHAIN_POLICY_STATUS {
	}
	internal struct NetworkParameters {
	}
}
