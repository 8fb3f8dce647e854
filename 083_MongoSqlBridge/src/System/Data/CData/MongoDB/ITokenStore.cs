namespace System.Data.CData.MongoDB;


/// <summary>
/// Wrap ReadToken and WriteToken in AcquireLock and ReleaseLock on the same TokenName, releasing in
/// a finally block. For example, MaxWaitMs of 5000 waits up to five seconds.
/// </summary>
public interface ITokenStore
{
  /// <summary>
  /// Read the given value from storage
  /// </summary>
  string ReadToken(string TokenName);
  /// <summary>
  /// Write a value to storage
  /// </summary>
  void WriteToken(string TokenName, string Token);
  /// <summary>
  /// Acquire a lock for synchronous usage of the given resource
  /// </summary>
  void AcquireLock(string TokenName, int MaxWaitMs);
  /// <summary>
  /// Release a lock previously acquired using AcquireLock()
  /// </summary>
  void ReleaseLock(string TokenName);
}
