using System;

namespace djo250e {
	/// <summary>
	/// The file-transfer client under ynS (the library's SFTP/FTP component, which no part holds and no registry
	/// serves): its settings are taken, and every call that would reach a server is refused.
	/// </summary>
	internal class FileTransferClient {
		private static Exception Refused() {
			return new NotSupportedException("The file-transfer client is not available: remote servers can't be reached from here.");
		}

		public virtual void rG() { throw Refused(); }
		public virtual void rh() { }
		public virtual void jh(QVS p_writer) { throw Refused(); }
		public virtual void jf(QVS p_writer) { throw Refused(); }
		public virtual void jQ(object p_stateObject) { }
		public virtual void rf() { throw Refused(); }
		public virtual int rQ() {
			throw new NotSupportedException("ynh.rQ is not here.");
		}
		public virtual bool jU(int p_index) {
			throw new NotSupportedException("ynh.jU is not here.");
		}
		public virtual string jK(int p_index) {
			throw new NotSupportedException("ynh.jK is not here.");
		}
		public virtual string jr(int p_index) {
			throw new NotSupportedException("ynh.jr is not here.");
		}
		public virtual string jb(int p_index) {
			throw new NotSupportedException("ynh.jb is not here.");
		}
		public virtual void jp(string p_path) { throw Refused(); }
		public virtual void jm(string p_name) { throw Refused(); }
		public virtual void rU() { }
		public virtual void Dispose() { }
		public virtual void DD(int p_TYPE, string p_STORE, string p_PASSWORD, string p_SUBJECT) { }
		public virtual void jV(byte[] p_certificate) { }
		public virtual void WQ(string p_path) { }
		public virtual void DC(int p_TYPE, string p_STORE, string p_PASSWORD, string p_SUBJECT) { }
		public virtual void WV(int p_reason) { }
		public virtual string jW(string p_CONFIG) {
			throw new NotSupportedException("ynh.jW is not here.");
		}
		public FileTransferClient(params object[] args) { }
		public dynamic jB(object p0) { throw new NotSupportedException("ynh.jB is not here."); }
		public dynamic oc(object p0) { throw new NotSupportedException("ynh.oc is not here."); }
		public dynamic S(object p0) { throw new NotSupportedException("ynh.S is not here."); }
		public dynamic k(object p0, object p1) { throw new NotSupportedException("ynh.k is not here."); }
		public dynamic H(object p0) { throw new NotSupportedException("ynh.H is not here."); }
		public dynamic k(object p0) { throw new NotSupportedException("ynh.k is not here."); }
		public dynamic od(object p0) { throw new NotSupportedException("ynh.od is not here."); }
		public dynamic kP(object p0) { throw new NotSupportedException("ynh.kP is not here."); }
		public dynamic Vx(object p0) { throw new NotSupportedException("ynh.Vx is not here."); }
		public dynamic dnv { get { throw new NotSupportedException("ynh.dnv is not here."); } }
		public dynamic Ve(object p0) { throw new NotSupportedException("ynh.Ve is not here."); }
		public dynamic Vt(object p0) { throw new NotSupportedException("ynh.Vt is not here."); }
		public dynamic z(params object[] args) { throw new NotSupportedException("ynh.z is not here."); }
		public dynamic e(params object[] args) { throw new NotSupportedException("ynh.e is not here."); }
		public dynamic oP(object p0) { throw new NotSupportedException("ynh.oP is not here."); }
	}
}
