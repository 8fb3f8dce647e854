/*
 * Immutable holder for one error message, used as the Error of SynchronizationRowErrorModel.
 */
namespace Syrilix.Data.Synchronization.Api.Client
{
  public class SimpleErrorModel
  {
    public SimpleErrorModel(string message)
    {
      Message = message;
    }

    public string Message { get; }
  }
}
