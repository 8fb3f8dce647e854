using System;

namespace djo250e {
	// The AWS credential providers that yMV picks; each would ask an AWS service (STS, the instance metadata service,
	// a SAML or OIDC identity provider), which is outside this machine: refused.
	internal sealed class yPT : yPA {
		public override void sW(ID connection, QnF properties) {
			throw Refused.For("EC2 role");
		}
	}

	internal sealed class yPO : yPA {
		public override void sW(ID connection, QnF properties) {
			throw Refused.For("web identity");
		}
	}

	internal sealed class yPr : yPA {
		public override void sW(ID connection, QnF properties) {
			throw Refused.For("assumed role");
		}
	}

	internal sealed class yPF : yPA {
		public override void sW(ID connection, QnF properties) {
			throw Refused.For("session token");
		}
	}

	internal sealed class yPw : yPA {
		public override void sW(ID connection, QnF properties) {
			throw Refused.For("SAML");
		}
	}

	internal sealed class yPV : yPA {
		public override void sW(ID connection, QnF properties) {
			throw Refused.For("profile");
		}
	}

	internal static class Refused {
		internal static Exception For(string kind) {
			return new NotSupportedException("AWS " + kind + " credentials are not available: AWS can't be reached from here.");
		}
	}
}
