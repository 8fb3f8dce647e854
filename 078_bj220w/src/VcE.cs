namespace bj220w
{
  using System;

  /// <summary>
  /// Base class for exceptions that carry an error code and a SQL state.
  /// </summary>
  [Serializable] 
  internal abstract class VcE : uT
  {
    /// <summary>
    /// The SQL state.
    /// </summary>
    protected internal string I;
    /// <summary>
    /// The error code.
    /// </summary>
    protected internal int F = 0;
    /// <summary>
    /// The code and state are kept here, while the message format, its argument and the inner
    /// exception go to the uT base.
    /// </summary>
    public VcE(int code, string state, string fmt, string arg, System.Exception ie) : base(fmt, arg, ie)
    {
      this.F = code;
      this.I = state;
    }

    /// <summary>
    /// Retrieves the error code.
    /// </summary>
    public int Q()
    {
      return this.F;
    }

    /// <summary>
    /// Retrieves the SQL State matching this error condition.
    /// </summary>
    public string K() { 
      return this.I;
    }

    /// <summary>
    /// The GetObjectData implementation.
    /// </summary>
    /// <param name="info">The serialization information.</param>
    /// <param name="context">The serialization context.</param>
    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      if (info == null)
        throw new System.ArgumentNullException("info");

      // Code and state are written under these keys before the base data. Any code that rebuilds
      // the exception from serialized data must read the same keys.
      info.AddValue("GetExceptionType", Q());
      info.AddValue("GetSqlState", K());

      base.GetObjectData(info, context);
    }
  }
}
