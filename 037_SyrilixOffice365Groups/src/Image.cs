/*
 * Holds a read-only title and image URL pair, serialized as "title" and "image" inside a section's
 * image list. Section.AddImage creates these.
 */
using Newtonsoft.Json;

namespace Syrilix.Office365Groups
{
  public class Image
  {
    private string _title;
    private string _image;
    [JsonProperty(PropertyName = "image")]
    public string ImageUrl { get { return _image; } }
    [JsonProperty(PropertyName = "title")]
    public string Title { get { return _title; } }

    public Image (string title, string image)
    {
      _title = title;
      _image = image;
    }
  }
}
