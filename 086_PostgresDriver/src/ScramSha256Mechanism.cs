/*
 * Completes the SCRAM exchange with SHA-256 hashing and HMAC-SHA-256, passing the names SHA256 and
 * HMACSHA256 to HashHelper, and reports SCRAM-SHA-256 as its mechanism.
 */
namespace PostgresDriver
{
	/// <summary>
	/// SCRAM SHA 256 implementation.
	/// 
	/// @since 2017
	/// </summary>
	internal sealed class ScramSha256Mechanism : ScramMechanism
	{
		protected internal ScramSha256Mechanism(string cs) : base(cs)
		{
		}

		protected internal override byte[] Hash(byte[] m)
		{
			byte[] b = HashHelper.XE("SHA256", m);
			return b;
		}

		protected internal override byte[] Hmac(byte[] m, byte[] v)
		{
			byte[] b = HashHelper.L("HMACSHA256", m, v);
			return b;
		}

		public override string MechanismName()
		{
			string a = "SCRAM-SHA-256";
			return a;
		}
	}
}
