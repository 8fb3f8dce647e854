/*
 * Adapts the RecordStream write calls onto a GUP target: each write goes to target.o with false,
 * and Close sends one empty call with true before optionally calling kE.
 */
using System;
using System.Data.Common;
using System.Data.Sql;
using System.Data.SqlTypes;
using System.Linq.Expressions;
using System.Transactions;
using evdefen.ado;
using evdefen.util;
using evdefen.core;

namespace HubSpotConnector {
  sealed class StreamAdapter : RecordStream {
    GUP target;
    bool closeTarget = false;

    public StreamAdapter(GUP target, bool closeTarget) {
      this.target = target;
      this.closeTarget = closeTarget;
    }

    public override void WriteByte(int value) {
      // The cast keeps only the low 8 bits, so 300 is sent as 44.
      Write(new byte[] { (byte)value }, 0, 1);
    }

    public override void Write(byte[] buffer, int offset, int count) {
      target.o(buffer, offset, count, false);
    }

    public override void Close() {
      try {
        // Any failure here is rethrown wrapped in AuthMechanismException.
        target.o(EmptyBytes.dss, 0, 0, true);
      } catch (Exception exception) {
        throw new AuthMechanismException(exception);
      } finally {
        // Because this sits in finally, kE still runs when the final call throws, but only if the
        // constructor was given closeTarget true.
        if (this.closeTarget) {
          target.kE();
        }
      }
    }
  }
}
