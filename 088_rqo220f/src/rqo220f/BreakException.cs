using rqo220f;

namespace rqo220f
{
  // Thrown by the break keyword to leave the enclosing loop or call.
  internal sealed class BreakException : ScriptElementException
  {
    public BreakException(XhY node) : base("mirorel:break", "mirorel:break can only be used within a loop or call.", node)
    {
    }
  }
}
