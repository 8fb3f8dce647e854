using System;

namespace djo250e {
	// The AWS credential providers that AwsSignIn picks; each would ask an AWS service (STS, the instance metadata service,
	// a SAML or OIDC identity provider), which is outside this machine: refused.
	internal sealed class Ec2RoleCredentialProvider : AwsCredentialProvider {
		public override void sW(ID connection, NamedValues properties) {
			throw Refused.For("EC2 role");
		}
	}

	internal sealed class WebIdentityCredentialProvider : AwsCredentialProvider {
		public override void sW(ID connection, NamedValues properties) {
			throw Refused.For("web identity");
		}
	}

	internal sealed class AssumeRoleCredentialProvider : AwsCredentialProvider {
		public override void sW(ID connection, NamedValues properties) {
			throw Refused.For("assumed role");
		}
	}

	internal sealed class yPF : AwsCredentialProvider {
		public override void sW(ID connection, NamedValues properties) {
			throw Refused.For("session token");
		}
	}

	internal sealed class yPw : AwsCredentialProvider {
		public override void sW(ID connection, NamedValues properties) {
			throw Refused.For("SAML");
		}
	}

	internal sealed class yPV : AwsCredentialProvider {
		public override void sW(ID connection, NamedValues properties) {
			throw Refused.For("profile");
		}
	}

	internal static class Refused {
		internal static Exception For(string kind) {
			return new NotSupportedException("AWS " + kind + " credentials are not available: AWS can't be reached from here.");
		}
	}
}
