/*
 * Holds a user name and password taken from the connection's "user" and "pass" values.
 */
namespace Couchbase.Provider {
	internal sealed class CredentialsProvider : IExecutionContext {
		public string User;
		public string Password;
		public void LoadCredentials(QueryConnection conn) {
			// Both values are replaced until both are non-empty, after which later calls leave
			// them unchanged.
			if (StringUtils.Oj(User) || StringUtils.Oj(Password)) {
				User = conn.QS().MI("user");
				Password = conn.QS().MI("pass");
			}
		}
	}
}
