/*
 * Holds one name/value pair, serialized as "name" and "value". The constructor appends a colon, so
 * "Price" becomes "Price:".
 */
using Newtonsoft.Json;

namespace Syrilix.Office365Groups
{
  public class Fact
  {
    [JsonProperty(PropertyName = "name")]
    public string Name { get; private set; }

    [JsonProperty(PropertyName = "value")]
    public string Value { get; private set; }

    public Fact(string name, string value)
    {
      Name = string.Format("{0}:", name);
      Value = value;
    }
  }
}
