using rqo220f;

namespace rqo220f
{
  // Script error that records the file and line of the failing element.
  internal class ScriptElementException : ScriptException
  {
    internal XhY V;
    internal string I = "";
    internal int A = 0;

    internal ScriptElementException(string code, string message, XhY node) : base(code, message, FormatLocation(node))
    {
      if (node != null && node.bzi != null)
      {
        I = XfQ.c(node.bzi.byu);
        A = node.N - node.bzi.byt;
      }
      V = node;
    }

    private static string FormatLocation(XhY node)
    {
      string location = "";
      if (node != null && node.bzi != null && node.bzi.byu != null)
      {
        location = "\n File: " + XfQ.c(node.bzi.byu) + "\n Line: " + (node.N - node.bzi.byt);
      }
      return location;
    }
  }
}
