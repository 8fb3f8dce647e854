/*
 * Mutable row error holding the row's key, the side it came from, and its error message.
 */
namespace Syrilix.Data.Synchronization.Api.Client
{
  public class SynchronizationRowErrorModel
  {
    public string Key { get; set; }

    public string Side { get; set; }

    public SimpleErrorModel Error { get; set; }
  }
}
