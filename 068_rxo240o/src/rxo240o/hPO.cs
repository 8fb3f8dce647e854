/*
 * Static helpers for buffers and bytes: hash-algorithm names by index, character and hex checks,
 * hex conversion, stream copying, and encode or decode passes through SvP. Each of j, c, p and s
 * builds a fresh SvP, loads input, picks a format code, runs Js and reads the output, so calls
 * share no state. j and c swallow a ComponentException from Js, while p and s let it propagate.
 */
using System.IO;


namespace rxo240o {
  internal sealed class hPO {
    public static void m(TextBuffer target, int value) {
      target.q(SQS.Ea(value));
    }

    public static void w(string feature) {
      // Throws error 501 whenever ComponentBase.eha is set and otherwise returns, so it works as a
      // guard before the named feature.
      bool allowed = !ComponentBase.eha;
      if (!allowed) {
        throw new ComponentException(501, feature + " is not supported in FIPS mode.");
      }
    }

    public static bool m(string text) {
      bool result = new hZP(text).V();
      return result;
    }

    public static string c(int algorithm) {
      string name;
      // Indexes 0 through 8 map to fixed names, for example 2 gives SHA256; any other value,
      // including negatives, yields an empty string rather than an exception.
      switch (algorithm) {
      case 0:
        name = "SHA1";
        break;
      case 1:
        name = "SHA224";
        break;
      case 2:
        name = "SHA256";
        break;
      case 3:
        name = "SHA384";
        break;
      case 4:
        name = "SHA512";
        break;
      case 5:
        name = "RIPEMD160";
        break;
      case 6:
        name = "MD2";
        break;
      case 7:
        name = "MD5";
        break;
      case 8:
        name = "MD5SHA1";
        break;
      default:
        name = "";
        break;
      }

      return name;
    }

    public static void m(byte[] data, int length, TextBuffer target) {
      target.p(hBA.dO(hBA.V(8, data, 0, length, true)));
    }

    public static bool r(char ch) {
      bool result;
      // True only for ASCII letters and digits; underscores, accented letters and other symbols
      // return false.
      if (ch < 'a' || ch > 'z') {
        if (ch < 'A' || ch > 'Z') {
          if (ch < '0' || ch > '9') {
            result = false;
          }
          else {
            result = true;
          }
        }
        else {
          result = true;
        }
      }
      else {
        result = true;
      }

      return result;
    }

    public static void r(string hex, TextBuffer target) {
      bool even = hex.Length % 2 == 0;
      // An odd-length string returns at once and leaves target unchanged; only even lengths reach
      // the conversion.
      if (!even) {
        return;
      }

      target.q(hBA.y(8, hBA.dI(hex)));
    }

    public static bool G(string text) {
      bool result;
      // Odd lengths fail before scanning, and an empty string passes because the loop never runs;
      // case is ignored, so "0aFf" is accepted while "0g" stops at g.
      bool odd = text.Length % 2 != 0;
      if (odd) {
        result = false;
      }
      else {
        result = true;
        int index, length;
        for (index = 0, length = text.Length; index < length; index++) {
          char ch = text[index];
          bool isHex;
          if (ch < 'a' || ch > 'f') {
            if (ch < 'A' || ch > 'F') {
              isHex = ch >= '0' && !(ch > '9');
            }
            else {
              isHex = true;
            }
          }
          else {
            isHex = true;
          }

          if (!isHex) {
            result = false;
            break;
          }
        }
      }

      return result;
    }

    public static void j(byte[] data, int offset, int length, TextBuffer target) {
      SvP encoder = new SvP(null, new object());
      encoder.Jd(false);
      encoder.FU(false);
      encoder.s(data, offset, length);
      encoder.X(14);
      // Swallowing the exception means target still receives whatever F returns after a failed
      // run.
      try {
        encoder.Js(2);
      }
      catch (ComponentException) {
      }

      target.q(encoder.F());
    }

    public static void a(string text, TextBuffer target) {
      byte[] data = hBA.dI(text);
      hPO.c(data, 0, data.Length, 14, target);
    }

    public static void c(byte[] data, int offset, int length, int format, TextBuffer target) {
      SvP decoder = new SvP(null, new object());
      decoder.X(data, offset, length);
      decoder.X(format);
      try {
        decoder.Js(1);
      }
      catch (ComponentException) {
      }

      target.q(decoder.E());
    }

    /// <summary>
    /// Format 1 stays 1, 2 becomes 8, 3 becomes 14, and anything else gives -1 so callers can
    /// reject it.
    /// </summary>
    private static int MapEncoding(int format) {
      int result;
      bool notMatched = !(format == 1);
      if (!notMatched) {
        result = 1;
      }
      else {
        notMatched = !(format == 2);
        if (!notMatched) {
          result = 8;
        }
        else {
          notMatched = !(format == 3);
          if (!notMatched) {
            result = 14;
          }
          else {
            result = -1;
          }
        }
      }

      return result;
    }

    public static byte[] p(int format, byte[] data, int offset, int length) {
      byte[] result;
      // Format 0 bypasses SvP and returns hBA.j over the slice; other codes must map through
      // MapEncoding or error 500 is thrown before SvP is built.
      bool encoded = !(format == 0);
      if (!encoded) {
        result = hBA.j(data, offset, length);
      }
      else {
        int encoding = hPO.MapEncoding(format);
        encoded = !(encoding == -1);
        if (!encoded) {
          throw new ComponentException(500, "Unsupported encoding format.");
        }

        SvP decoder = new SvP(null, new object());
        decoder.X(data, offset, length);
        decoder.X(encoding);
        decoder.Js(1);
        result = decoder.E();
      }

      return result;
    }

    public static byte[] s(int format, byte[] data, int offset, int length) {
      byte[] result;
      // Mirrors p but loads through s with FU(true) and reads F; unlike j, exceptions from Js are
      // not caught.
      bool encoded = !(format == 0);
      if (!encoded) {
        result = hBA.j(data, offset, length);
      }
      else {
        int encoding = hPO.MapEncoding(format);
        encoded = !(encoding == -1);
        if (!encoded) {
          throw new ComponentException(500, "Unsupported encoding format.");
        }

        SvP encoder = new SvP(null, new object());
        encoder.FU(true);
        encoder.s(data, offset, length);
        encoder.X(encoding);
        encoder.Js(2);
        result = encoder.F();
      }

      return result;
    }

    public static long d(string text) {
      hZP parser = new hZP(text);
      long result = parser.t();
      return result;
    }

    public static void I(SfZ input, TextBuffer target) {
      int read = 0;
      byte[] buffer = new byte[262144];
      try {
        // Loops until TZ returns zero or less, appending only the count actually read so leftover
        // bytes from an earlier chunk never reach target.
        while ((read = input.TZ(buffer)) > 0) {
          target.E(buffer, read);
        }
      }
      catch (IOException ex) {
        // Bytes appended before the failure remain in target.
        throw new ComponentException(104, "An I/O exception has occurred: " + ComponentException.F(ex));
      }
    }
  }
}
