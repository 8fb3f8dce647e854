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
			throw new NotSupportedException("FileTransferClient.rQ is not here.");
		}
		public virtual bool jU(int p_index) {
			throw new NotSupportedException("FileTransferClient.jU is not here.");
		}
		public virtual string jK(int p_index) {
			throw new NotSupportedException("FileTransferClient.jK is not here.");
		}
		public virtual string jr(int p_index) {
			throw new NotSupportedException("FileTransferClient.jr is not here.");
		}
		public virtual string jb(int p_index) {
			throw new NotSupportedException("FileTransferClient.jb is not here.");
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
			throw new NotSupportedException("FileTransferClient.jW is not here.");
		}
		public FileTransferClient(params object[] args) { }
		public dynamic jB(object p0) { throw new NotSupportedException("FileTransferClient.jB is not here."); }
		public dynamic oc(object p0) { throw new NotSupportedException("FileTransferClient.oc is not here."); }
		public dynamic S(object p0) { throw new NotSupportedException("FileTransferClient.S is not here."); }
		public dynamic k(object p0, object p1) { throw new NotSupportedException("FileTransferClient.k is not here."); }
		public dynamic H(object p0) { throw new NotSupportedException("FileTransferClient.H is not here."); }
		public dynamic k(object p0) { throw new NotSupportedException("FileTransferClient.k is not here."); }
		public dynamic od(object p0) { throw new NotSupportedException("FileTransferClient.od is not here."); }
		public dynamic kP(object p0) { throw new NotSupportedException("FileTransferClient.kP is not here."); }
		public dynamic Vx(object p0) { throw new NotSupportedException("FileTransferClient.Vx is not here."); }
		public dynamic dnv { get { throw new NotSupportedException("FileTransferClient.dnv is not here."); } }
		public dynamic Ve(object p0) { throw new NotSupportedException("FileTransferClient.Ve is not here."); }
		public dynamic Vt(object p0) { throw new NotSupportedException("FileTransferClient.Vt is not here."); }
		public dynamic z(params object[] args) { throw new NotSupportedException("FileTransferClient.z is not here."); }
		public dynamic e(params object[] args) { throw new NotSupportedException("FileTransferClient.e is not here."); }
		public dynamic oP(object p0) { throw new NotSupportedException("FileTransferClient.oP is not here."); }
	}
}
