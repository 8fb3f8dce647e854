// The namespace that src/YouTubeConnection.cs opens; none of its types is named there.
namespace Raldarex.Data.Mbc.AdoWrapper { internal sealed class NamespaceMarker { } }
