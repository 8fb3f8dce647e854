/*
 * Names the three synchronization directions as string values. Each property returns the same
 * literal every time, so directions compare as plain strings.
 */
namespace Syrilix.Data.Synchronization.Api.Client
{
  public static class SynchronizationDirectionModel
  {
    public static string LeftToRight => "LeftToRight";

    public static string RightToLeft => "RightToLeft";

    public static string Bidirectional => "Bidirectional";
  }
}
