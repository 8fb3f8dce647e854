// Stand-in for the stream, file, date and pattern helpers of the runtime core that part 082's embedded libraries share.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace sr240k {
  /// <summary>
  /// A byte stream: FA reads (-1 at its end), Fg writes, WU writes one byte, rm flushes, rD
  /// closes, rT tells how many bytes are left to read. The base runs over the stream it is given.
  /// </summary>
  public abstract class ASZ {
    private readonly Stream inner;

    protected ASZ() {
    }

    protected ASZ(Stream inner) {
      this.inner = inner;
    }

    private Stream Inner {
      get {
        if (inner == null) throw new IOException("The stream " + GetType().Name + " holds no underlying stream.");
        return inner;
      }
    }

    public virtual int FA(byte[] buffer, int offset, int count) {
      int read = Inner.Read(buffer, offset, count);
      return read == 0 && count > 0 ? -1 : read;
    }

    public virtual void Fg(byte[] buffer, int offset, int count) {
      Inner.Write(buffer, offset, count);
    }

    public virtual void WU(int value) {
      Inner.WriteByte((byte)value);
    }

    public virtual void rm() {
      Inner.Flush();
    }

    public virtual void rD() {
      Inner.Dispose();
    }

    public virtual long rT() {
      return Inner.Length - Inner.Position;
    }
  }

  /// <summary>Writes a local file; createNew refuses a file that is there already.</summary>
  public sealed class XZV : ASZ {
    public XZV(string path, bool createNew) : base(new FileStream(path, createNew ? FileMode.CreateNew : FileMode.Create, FileAccess.Write)) {
    }
  }

  /// <summary>Reads a local file.</summary>
  public sealed class XZq : ASZ {
    public XZq(string path) : base(new FileStream(path, FileMode.Open, FileAccess.Read)) {
    }
  }

  /// <summary>
  /// A local path: t it exists, Oq it is a folder, OS makes the folder, Ot lists a folder's
  /// names, J its length, d and J(ms) its change time in milliseconds since 1970, OU its full path.
  /// </summary>
  public sealed class XnP {
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private readonly string path;

    public XnP(string path) {
      this.path = path;
    }

    public bool t() {
      return File.Exists(path) || Directory.Exists(path);
    }

    public bool Oq() {
      return Directory.Exists(path);
    }

    public void OS() {
      Directory.CreateDirectory(path);
    }

    public XnP OU() {
      return new XnP(Path.GetFullPath(path));
    }

    /// <summary>The names in the folder; null when it is not a folder.</summary>
    public string[] Ot() {
      if (!Directory.Exists(path)) return null;
      string[] entries = Directory.GetFileSystemEntries(path);
      for (int i = 0; i < entries.Length; i++) entries[i] = Path.GetFileName(entries[i]);
      return entries;
    }

    public long J() {
      return new FileInfo(path).Length;
    }

    public long d() {
      return (long)(File.GetLastWriteTimeUtc(path) - Epoch).TotalMilliseconds;
    }

    public void J(long milliseconds) {
      File.SetLastWriteTimeUtc(path, Epoch.AddMilliseconds(milliseconds));
    }

    /// <summary>The separator of this system's paths.</summary>
    public static char Ov() {
      return Path.DirectorySeparatorChar;
    }
  }

  /// <summary>A moment: u its milliseconds since 1970, L it written in a .NET date format.</summary>
  public sealed class ASF {
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private readonly DateTime value;

    public ASF() {
      value = DateTime.UtcNow;
    }

    public ASF(long milliseconds) {
      value = Epoch.AddMilliseconds(milliseconds);
    }

    public long u() {
      return (long)(value - Epoch).TotalMilliseconds;
    }

    public string L(string format) {
      return value.ToLocalTime().ToString(format, CultureInfo.InvariantCulture);
    }
  }

  /// <summary>Cuts text into tokens at any of the delimiter characters: J more are left, e the next.</summary>
  public sealed class XnJ {
    private readonly string text;
    private readonly string delimiters;
    private readonly bool returnDelimiters;
    private int position;

    public XnJ(string text, string delimiters, bool returnDelimiters) {
      this.text = text ?? "";
      this.delimiters = delimiters;
      this.returnDelimiters = returnDelimiters;
    }

    public bool J() {
      Skip();
      return position < text.Length;
    }

    public string e() {
      Skip();
      if (position >= text.Length) throw new InvalidOperationException("No more tokens.");
      if (delimiters.IndexOf(text[position]) >= 0) return text[position++].ToString();
      int start = position;
      while (position < text.Length && delimiters.IndexOf(text[position]) < 0) position++;
      return text.Substring(start, position - start);
    }

    private void Skip() {
      if (returnDelimiters) return;
      while (position < text.Length && delimiters.IndexOf(text[position]) >= 0) position++;
    }
  }

  /// <summary>File-name patterns: * any run, ? any one character.</summary>
  public static class XnS {
    public static bool S(string name, string pattern, bool ignoreCase) {
      StringBuilder expression = new StringBuilder("^");
      foreach (char c in pattern) {
        if (c == '*') expression.Append(".*");
        else if (c == '?') expression.Append('.');
        else expression.Append(Regex.Escape(c.ToString()));
      }
      expression.Append('$');
      return Regex.IsMatch(name, expression.ToString(), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
    }
  }
}
