/*
 * Releases the ids tied to a connection. After loading the connection and inputs, it finds each
 * key in the shared connectionGuids map whose value equals this connection's ki() string. It adds
 * those keys as numbered connectionguid inputs and removes them from the map, then runs
 * ReleaseConnectionIdsOperation with these inputs.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using System.Data.SqlTypes;

namespace bao220o {
    class QbReleaseConnectionOperation:QbOperationBase, IQbOperation {
        public void rz(OperationContext c) {
            this.Release(c);
        }

        public void Release(OperationContext c) {
            this.context = c;

            this.connection = (QbConnection)c.dB("connection");

            this.inputs = c.dg();
            TextHelpers.tF(c.dd(), inputs, false);
            RemoteConnectorSettings.Y(c, inputs);

            string sConnID = this.connection.ki();
            int iCounter = 0;
            KeySnapshotEnumerator keys = QbOperationBase.connectionGuids.E();
            while (keys.yV()) {
                string sKey = keys.yw().ToString();
                Boolean bEquals = sConnID.Equals(QbOperationBase.connectionGuids.c(sKey));

                if (bEquals) {
                    // iCounter numbers the matched keys 0, 1, 2 and so on in enumeration order.
                    this.inputs.rk("connectionguid", sKey, iCounter++);
                    QbOperationBase.connectionGuids.Remove(sKey);
                }
            }

            c.Ng(new ReleaseConnectionIdsOperation(), this.inputs);
        }

        public string pu() {
            string sResult = "";
            return sResult;
        }

    }
}
