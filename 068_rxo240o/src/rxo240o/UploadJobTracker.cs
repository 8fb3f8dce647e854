using System;
using EvdeFen.Sql;

namespace rxo240o
{
  /// <summary>
  /// Counts finished jobs, successful or failed, and keeps the last error so the uploader knows
  /// when to stop waiting.
  /// </summary>
  internal sealed class UploadJobTracker : iP
  {
    private System.Exception lastError;

    private int finishedCount = 0;

    public void Mi(MRW runner)
    {
    }

    public void MN(MRW runner)
    {
    }

    public void MS(MRW runner)
    {
    }

    public void Mf(MRW runner, iY job)
    {
    }

    public void MP(MRW runner, iY job)
    {
      // Jobs finish on other threads, so the count is incremented atomically.
      System.Threading.Interlocked.Increment(ref finishedCount);
    }

    public void B(MRW runner, iY job, System.Exception error)
    {
      System.Threading.Interlocked.Increment(ref finishedCount);
      // Only the most recent error is kept; earlier ones are overwritten.
      lastError = error;
    }

    public void Mh(string message)
    {
    }

    public System.Exception y()
    {
      System.Exception error = lastError;

      return error;
    }

    public int E()
    {
      int count = finishedCount;

      return count;
    }
  }
}
