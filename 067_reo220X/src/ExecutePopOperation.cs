/*
 * Runs one POP request. rL builds a PopClient from the OperationRun and calls one client method,
 * chosen by testing the Operation attribute of Y against five names; unmatched names do nothing.
 * Connect, disconnect and delete each write one row to the run with jY and then qX. Listing picks
 * qg.H or qg.R depending on pH.Jn of dateafter.
 */
namespace reo220X {
	using EvdeFen.Sql;
	
	using System.Net.Sockets;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using System.Windows.Forms;
	
	internal class ExecutePopOperation : EmailOperationBase, IEmailOperation {
		public string rA() {
			string output = null;
			return output;
		}
		public void rL(OperationRun info) {
			J(info);
			PopClient qg = new PopClient(info);
			string str = this.Y.qo("Operation");
			bool flag = !pH.kd(str, "popGetPart");
			if (!flag) {
				qg.f();
			} else {
				flag = !pH.kd(str, "connect");
				if (!flag) {
					qg.K();
					info.jY("Status", "Successfully connected.");
					info.qX();
				} else {
					flag = !pH.kd(str, "popDisconnect");
					if (!flag) {
						string str2 = qg.O();
						info.jY("Status", str2);
						info.qX();
					} else {
						flag = !pH.kd(str, "popListMessages");
						if (!flag) {
							flag = !pH.Jn(info.qv("dateafter"));
							if (!flag) {
								qg.H();
							} else {
								qg.R();
							}
						} else {
							flag = !pH.kd(str, "popDelete");
							if (!flag) {
								qg.Q();
								info.jY("success", "true");
								info.qX();
							}
						}
					}
				}
			}
		}
	}
}
