/*
 * Keeps a 256-byte working buffer and a write offset; CopyBuffer allocates a new array of exactly
 * _offset bytes and hands it to ArrayUtil.D together with the buffer.
 */
using System;
namespace App.BingAdo {
  sealed class ByteAccumulator {
    private byte[] _buffer;
    private int _offset;
    private int _currentBit;
    private String _charsetName = EncodingUtil.DefaultEncoding().WebName;
    private bool _forceConversion = false;

    internal ByteAccumulator() {
      _buffer = new byte[256];
      _currentBit = -1;
    }

    internal byte[] CopyBuffer() {
      byte[] buf = new byte[_offset];
      ArrayUtil.D(_buffer, 0, buf, 0, _offset);
      return buf;
    }
  }
}
