/*
 * Keeps nine text values, each in its own DataBuffer, plus an integer auth mechanism. Each Get and
 * Set pair forwards to the matching buffer's GetValue or SetValue, and only SetAuthMechanism
 * checks its input. Reset empties every buffer in place and zeroes the mechanism. Clone yields a
 * copy whose buffers are separate, so the two instances can then be changed independently.
 */
using System;
using System.Data;

namespace HubSpotConnector {
	sealed internal class ConnectionCredentials : ICloneable
	{
		/// <summary>
		/// Clears the buffers in place rather than replacing them; a clone has its own buffers
		/// and is not affected.
		/// </summary>
		public void Reset() {
			username.Clear();
			password.Clear();
			domain.Clear();
			host.Clear();
			// authMechanism is a plain int rather than a buffer, so it is set back directly; 0 is
			// both its initial value and inside the accepted range.
			authMechanism = 0;
			database.Clear();
			realm.Clear();
			serviceName.Clear();
			token.Clear();
			clientId.Clear();
		}
		public string GetUsername() {
			string r = username.GetValue();
			return r;
		}
		public void SetUsername(string r) {
			username.SetValue(r);
		}
		public string GetPassword() {
			string r = password.GetValue();
			return r;
		}
		public void SetPassword(string r) {
			password.SetValue(r);
		}
		public string GetDomain() {
			string r = domain.GetValue();
			return r;
		}
		public void SetDomain(string r) {
			domain.SetValue(r);
		}
		public string GetHost() {
			string r = host.GetValue();
			return r;
		}
		public void SetHost(string r) {
			host.SetValue(r);
		}
		public int GetAuthMechanism() {
			int r = authMechanism;
			return r;
		}
		public void SetAuthMechanism(int r) {
			// Accepts 0 through 5 only: for 5 a is true, while -1 or 6 make a false and throw with
			// code 202 before the field is written, so the old value stays.
			bool a = r >= 0 && !(r > 5);
			if(!a) {
				throw new AuthMechanismException(202, "Invalid AuthMechanism, must be 0, 1, 2, 3, 4, or 5.");
			}
			authMechanism = r;
		}
		public string GetDatabase() {
			string r = database.GetValue();
			return r;
		}
		public void SetDatabase(string r) {
			database.SetValue(r);
		}
		public string GetRealm() {
			string r = realm.GetValue();
			return r;
		}
		public void SetRealm(string r) {
			realm.SetValue(r);
		}
		public string GetServiceName() {
			string r = serviceName.GetValue();
			return r;
		}
		public void SetServiceName(string r) {
			serviceName.SetValue(r);
		}
		public string GetToken() {
			string r = token.GetValue();
			return r;
		}
		public void SetToken(string r) {
			token.SetValue(r);
		}
		public string GetClientId() {
			string r = clientId.GetValue();
			return r;
		}
		public void SetClientId(string r) {
			clientId.SetValue(r);
		}
		/// <summary>
		/// The clone gets its own copy of each DataBuffer, so a Set or Reset on either instance
		/// does not change the other.
		/// </summary>
		public object Clone() {
			// MemberwiseClone copies authMechanism by value but leaves each buffer field shared
			// with this instance, hence the replacements below.
			ConnectionCredentials r = (ConnectionCredentials)MemberwiseClone();
			r.username = CopyBuffer(username);
			r.password = CopyBuffer(password);
			r.domain = CopyBuffer(domain);
			r.host = CopyBuffer(host);
			r.database = CopyBuffer(database);
			r.realm = CopyBuffer(realm);
			r.serviceName = CopyBuffer(serviceName);
			r.token = CopyBuffer(token);
			r.clientId = CopyBuffer(clientId);
			return r;
		}
		private static DataBuffer CopyBuffer(DataBuffer b) {
			// A fresh buffer is filled from b through GetValue and SetValue rather than reusing b
			// itself.
			DataBuffer c = new DataBuffer();
			c.SetValue(b.GetValue());
			return c;
		}
		/// <summary>
		/// Every buffer field starts as a constructed DataBuffer, so a getter can be called before
		/// any setter.
		/// </summary>
		DataBuffer username = new DataBuffer();
		DataBuffer password = new DataBuffer();
		DataBuffer domain = new DataBuffer(); 
		DataBuffer host = new DataBuffer();
		private int authMechanism = 0;
		DataBuffer database = new DataBuffer();
		DataBuffer realm = new DataBuffer();
		DataBuffer serviceName = new DataBuffer();
		DataBuffer token = new DataBuffer();
		DataBuffer clientId = new DataBuffer();
	}
}
