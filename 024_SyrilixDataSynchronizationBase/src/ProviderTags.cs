/*
 * Holds one entry of the embedded tag JSON: an invariant name and its tags.
 */
namespace Syrilix.Data.Synchronization.Base
{
  internal class ProviderTags
  {
    public string InvariantName { get; set; }
    public string[] Tags { get; set; }
  }
}
