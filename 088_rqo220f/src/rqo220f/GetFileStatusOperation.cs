using System;

namespace rqo220f {
    internal class GetFileStatusOperation : XzD, IQbOperation {
        public void pz(OperationItem context) {
            QbObject component = new QbObject(context);
            string connection, status, message;
            bool flag;
            try {
                try {
                    // The connection value is passed to the component only when it is non-empty.
                    // Otherwise the component keeps its own setting.
                    connection = context.Ez("conn");
                    flag = StringUtil.oC(connection);
                    if (!flag) {
                        component.Rl(connection);
                    }
                    status = component.Rj("QBFileStatus");
                    // An empty status is reported as "-1" rather than as an empty value.
                    flag = !StringUtil.oC(status);
                    if (!flag) {
                        status = "-1";
                    }
                    context.qR("qbfilestatus", status);
                    context.hn();
                } catch (Exception ex) {
                    message = ex.Message;
                    // Matches exact message text. The timeout check runs before the refusal and
                    // authorization checks, and each match replaces the original exception with a
                    // plain message.
                    flag = message.IndexOf("Connection timed out: connect") < 0 && message.IndexOf("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time") < 0;
                    if (!flag) {
                        throw OperationErrors.k("500", "Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.", new object[0]);
                    }
                    flag = message.IndexOf("Connection refused: connect") < 0 && message.IndexOf("Connection failed: No connection could be made because the target machine actively refused it") < 0;
                    if (!flag) {
                        throw OperationErrors.k("500", "Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, and the connection string is correct.", new object[0]);
                    }
                    flag = message.IndexOf("401 Authorization Required") < 0;
                    if (!flag) {
                        throw OperationErrors.k("500", "Authorization failed. Please specify the correct User and Password.", new object[0]);
                    }
                    // Any message that matches none of the checks is rethrown wrapped in OperationException.
                    throw new OperationException(ex);
                }
            } finally {
                // Runs on success and on failure. component.b() is called only when U() returns 0.
                flag = !(component.U() == 0);
                if (!flag) {
                    component.b();
                }
            }
        }
        public string uB() {
            string result = "";
            return result;
        }
    }
}
