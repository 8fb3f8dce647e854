using System.Text;

namespace sr240k {
  /// <summary>
  /// A mutable text value: d sets it, t appends, R clears, C and ToString read it, v gives its
  /// length, M compares it ignoring case.
  /// </summary>
  internal sealed class qZV {
    private readonly StringBuilder text = new StringBuilder();

    public void d(string value) {
      text.Length = 0;
      if (value != null) text.Append(value);
    }

    public void t(string value) {
      if (value != null) text.Append(value);
    }

    public void R() {
      text.Length = 0;
    }

    public string C() {
      return text.ToString();
    }

    /// <summary>True when the value equals the text, ignoring case.</summary>
    public bool M(string other) {
      return string.Equals(text.ToString(), other, System.StringComparison.OrdinalIgnoreCase);
    }

    public int v() {
      return text.Length;
    }

    public override string ToString() {
      return text.ToString();
    }
  }
}
