/*
 * Part of a partial class holding one shared static field and one per-instance field.
 */
namespace bj220w
{
    internal partial class yBj
    {
        /// <summary>
        /// Static and left without an initializer here, unlike T.
        /// </summary>
        private static NjI<string, NjI<string, string>> R;
        private NjI<string, string> T = new NjI<string, string>();

        // inaccessible constructor prevents instantiation
        private yBj()
        { }
    }
}
