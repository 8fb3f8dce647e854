/*
 * Represents one card section: a title, a text, optional activity fields and lazily created lists
 * of facts and images. The lists exist only after the first add, so a section with no facts
 * exposes null rather than an empty array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Office365Groups
{
  public class Section
  {
    [JsonProperty(PropertyName = "title")]
    public string Title { get; private set; }
    [JsonProperty(PropertyName = "text")]
    public string Text { get; private set; }
    [JsonProperty(PropertyName = "activityTitle")]
    public string ActivityTitle;
    [JsonProperty(PropertyName = "activitySubtitle")]
    public string ActivitySubtitle;
    [JsonProperty(PropertyName = "activityText")]
    public string ActivityText;
    [JsonProperty(PropertyName = "activityImage")]
    public string ActivityImage;

    private List<Fact> _facts;
    /// <summary>
    /// Returns null until AddFact runs, and otherwise a new array copy, so changes to the array do
    /// not reach the list. Images below follows the same rule.
    /// </summary>
    public Fact[] Facts { get { if (_facts != null) return _facts.ToArray(); return null; } }
    private List<Image> _images;
    public Image[] Images { get { if (_images != null) return _images.ToArray(); return null; } }

    /// <summary>
    /// Despite the parameter names, these set the section's own title and text, not the card's.
    /// </summary>
    public Section(string cardTitle, string cardText)
    {
      Title = cardTitle;
      Text = cardText;
    }

    public void AddFact(string name, string value)
    {
      if (_facts == null)
        _facts = new List<Fact>();
      _facts.Add(new Fact(name, value));
    }

    public void AddImage(string title, string image)
    {
      if (_images == null)
        _images = new List<Image>();
      _images.Add(new Image(title, image));
    }
  }
}
