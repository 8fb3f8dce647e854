/*
 * Passes codes, notices and records from the message sink base straight to the source object when
 * it is a ForwardTarget, and drops them when it is not.
 */
using System;
using System.Runtime;

namespace HubSpotConnector {
    internal sealed class MessageForwarder : MessageSinkBase {

        private ForwardTarget target;

        public
        MessageForwarder(Object source, Object context) : base (source, context) {
            // Only a ForwardTarget source sets the target, so each relay method checks it for null
            // before calling.
            if (source is ForwardTarget) {
                target = (ForwardTarget) source;
            }
        }

        public override void RelayCode(int code, String message) {
            if (target != null) {
                target.NS(code, message);
            }
        }

        public override void RelayNotice(String name, String message) {
            if (target != null) {
                target.NN(name, message);
            }
        }

        public override void RelayRecord(String name, String value, int index) {
            if (target != null) {
                target.RS(name, value, index);
            }
        }

    }
}
