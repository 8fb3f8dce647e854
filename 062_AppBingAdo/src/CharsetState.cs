/*
 * Holds a charset mode and the input and output encodings that mode implies, and converts that
 * pair to and from one combined name. On auto-detect, a system default code page of 932 selects
 * the ISO-2022-JP mode; any other code page selects the off mode.
 */
using System;
namespace App.BingAdo {
  sealed class CharsetState : EncodingUtil {
    private const int CHARSET_OFF = 0;
    private const int CHARSET_JA_S = 1;
    private const int CHARSET_END = 2;

    static ObjectList charsetDetectList;
    private int _charsetType;
  private String outputEncoding;
  private String inputEncoding;

  static CharsetState() {
    charsetDetectList = new ObjectList();
    charsetDetectList.w("");
    charsetDetectList.w("US-ASCII");
  }

  private ObjectList candidateList = new ObjectList();
  public CharsetState(bool autoDetect) {
    if (autoDetect) {
      // With autoDetect false SetMode never runs, so the mode stays 0 and both encodings stay
      // null.
      if (DefaultEncoding().CodePage == 932) {
        SetMode(CHARSET_JA_S);
      } else {
        SetMode(CHARSET_OFF);
      }
    }
  }

  public CharsetState() : this(true) {}

  internal void SetMode(int type) {
    // Out-of-range types fall back to off, e.g. 5 becomes 0; every call starts a fresh candidate
    // list.
    _charsetType = (type < CHARSET_OFF || type >= CHARSET_END) ? CHARSET_OFF : type;
    candidateList = new ObjectList();
    switch (_charsetType) {
      case CHARSET_OFF:
        outputEncoding = inputEncoding = null;
        candidateList.w("");
        candidateList.w("US-ASCII");
        break;
      case CHARSET_JA_S:
        outputEncoding = "ISO-2022-JP";
        inputEncoding = "";
        candidateList.w("");
        candidateList.w("US-ASCII");
        candidateList.w("ISO-2022-JP");
        break;
      default:
        break;
    }
  }

  internal int GetMode() {
    return _charsetType;
  }

  internal String GetCharsetName() {
    String inEnc = inputEncoding == null ? "" : inputEncoding;
    // Example: input "UTF-8" and output "ISO-2022-JP" give "UTF-8/ISO-2022-JP", input "" gives
    // just "ISO-2022-JP", and equal names appear once.
    if (outputEncoding != null && outputEncoding.Length > 0 && !inEnc.Equals(outputEncoding)) {
      if (inEnc.Length > 0) inEnc += "/";
      inEnc += outputEncoding;
    }
    return inEnc;
  }
  internal void SplitCharset(String charset) {
    if (charset == null) {
      charset = "";
    }
    int idx = charset.IndexOf("/");
    // Without a slash both encodings receive the whole text; null counts as empty.
    inputEncoding = (idx == -1) ? charset : StringHelper.K(charset,0, idx);
    outputEncoding = (idx == -1) ? charset : StringHelper.s(charset, idx + 1);
  }
  }
}
