using System.Xml.Linq;

namespace Syrilix.Web
{
    /// <summary>
    /// Loads an XML document from a web address (with the given authentication) or a file path.
    /// </summary>
    public interface IDocumentLoader
    {
        XDocument Load(string path, IHttpWebRequestAuthentication authentication);
    }
}
