/*
 * Creates an element by calling its Write method with a null stream.
 */
namespace Syrilix.FileSystem
{
    public static class ElementExtensions
    {

        public static void Create(this IElement element)
        {
            element.Write(null);
        }
    }
}
