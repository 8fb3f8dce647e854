/*
 * Passes codes, updates and indexed records from the alternate sink base straight to the source
 * object when that source is a ForwardTarget, and does nothing with them otherwise.
 */
using System;
using System.Runtime;

namespace HubSpotConnector {
    internal sealed class AlternateMessageForwarder : AlternateSinkBase {

        private ForwardTarget target;

        public
        AlternateMessageForwarder(Object source, Object context) : base (source, context) {
            // The target is set only here, so a source that is not a ForwardTarget leaves it null
            // for the forwarder's whole life.
            if (source is ForwardTarget) {
                target = (ForwardTarget) source;
            }
        }

        public override void RelayCode(int code, String message) {
            if (target != null) {
                target.NS(code, message);
            }
        }

        public override void RelayUpdate(String name, String message) {
            if (target != null) {
                target.Nb(name, message);
            }
        }

        public override void RelayRecordIndexed(String name, String value, int index) {
            if (target != null) {
                target.RS(name, value, index);
            }
        }

    }
}
