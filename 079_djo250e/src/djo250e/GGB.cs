/*
 * Stores a name, a tag, a value and a path as strings behind single-letter getters and setters,
 * with no checks on any of them.
 */
namespace djo250e {
  internal class GGB {
    private string name;
    private string value;
    private string path;
    private string tag;

    public GGB() {
    }

    /// <summary>
    /// Value and path start as empty strings here, but stay null after the parameterless
    /// constructor.
    /// </summary>
    public GGB(string name, string tag) {
      this.name = name;
      this.tag = tag;
      this.value = "";
      this.path = "";
    }

    public string H() {
      return this.path;
    }
    public void y(string path) {
      this.path = path;
    }
    public string y() {
      return this.value;
    }
    public void L(string value) {
      this.value = value;
    }
    public void x(string tag) {
      this.tag = tag;
    }
    public string i() {
      return this.name;
    }
    public void w(string name) {
      this.name = name;
    }
  }
}
