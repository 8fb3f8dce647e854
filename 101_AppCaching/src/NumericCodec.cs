/*
 * Declares an abstract contract for writing a long into a slice of a byte array, chosen by offset
 * and length, and reading it back from such a slice. Two sealed implementations each send both
 * directions to their own pair of ByteConverter helpers.
 */
using System.Data.Common;

namespace App.Caching {
  internal abstract class NumericCodec {
    public abstract void Write(long value, byte[] buffer, int offset, int length);
    public abstract long Read(byte[] buffer, int offset, int length);
  }

  /// <summary>
  /// Handles no conversion itself: both methods hand every argument unchanged to ByteConverter, and
  /// ReverseCodec does the same through a different pair.
  /// </summary>
  internal sealed class ForwardCodec : NumericCodec {
    public override void Write(long value, byte[] buffer, int offset, int length) {
      ByteConverter.h(value, buffer, offset, length);
    }

    public override long Read(byte[] buffer, int offset, int length) {
      long result = ByteConverter.gw(buffer, offset, length);
      return result;
    }
  }

  internal sealed class ReverseCodec : NumericCodec {
    public override void Write(long value, byte[] buffer, int offset, int length) {
      ByteConverter.w(value, buffer, offset, length);
    }

    public override long Read(byte[] buffer, int offset, int length) {
      long result = ByteConverter.gS(buffer, offset, length);
      return result;
    }
  }
}
