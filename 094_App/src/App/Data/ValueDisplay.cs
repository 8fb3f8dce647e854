/*
 * Builds a display value's text by passing itself and its Scale to a DisplayFormatter.
 */
namespace App.Data {
  internal class ValueDisplay : DisplayBase {
    /// <summary>
    /// Read fresh on every ToString call; defaults to 1.
    /// </summary>
    internal int Scale = 1;

    internal ValueDisplay() {
    }

    public override string ToString() {
      DisplayFormatter formatter = new DisplayFormatter(this, this.Scale);
      string text = formatter.ToString();
      return text;
    }
  }
}
