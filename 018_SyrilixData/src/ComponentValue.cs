/*
 * Holds one connection-string component: its resolved unique name, the key spelling from the
 * input, and its value.
 */
namespace Syrilix.Data
{
  internal class ComponentValue
  {
    public ComponentValue(string uniqueName, string aliasUsed, string value)
    {
      UniqueName = uniqueName;
      AliasUsed = aliasUsed;
      Value = value;
    }

    public string UniqueName { get; private set; }
    public string Value { get; set; }
    public string AliasUsed { get; private set; }
  }
}
