namespace bj220w
{
  using System;

  /// <summary>
  /// An exception representing SQL exceptions that are handled in the code.
  /// </summary>
  [Serializable()] 
  internal class Vcp : VcE
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="fmt">The format of the message.</param>
    /// <param name="args">The arguments consumed by the formatter.</param>
    public Vcp(string fmt, string args) : base(1, "08001", fmt, args, null)
    {
    }
  }
}
