/*
 * Serializable exception for feed connection errors, with the standard message, inner-exception
 * and serialization constructors.
 */
using System;
using System.Diagnostics;

namespace Syrilix.Rss.RSS
{
  [Serializable]
  [DebuggerNonUserCode]
  public class RssConnectionException : Exception
  {
    public RssConnectionException() { }
    public RssConnectionException(string message) : base(message) { }
    public RssConnectionException(string message, Exception innerException) : base(message, innerException) { }
    /// <summary>
    /// Lets serialization rebuild the exception.
    /// </summary>
    protected RssConnectionException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context) { }
  }
}
