namespace Syrilix.Common
{
    /// <summary>
    /// Utility to ease grammatical correct phrasing.
    /// </summary>
    public static class PhrasingUtility
    {
        /// <summary>
        /// Creates a grammatical correct phrase for elements.
        /// </summary>
        /// <param name="count">Count of the element</param>
        /// <param name="phrase">A phrase that describes the elements e.g. "All items"</param>
        /// <returns>A grammatical correct sentence.</returns>
        public static string CreatePhrase(this int count, string phrase)
        {
            return CreatePhrase(count, phrase, string.Empty, string.Empty);
        }

        /// <summary>
        /// Creates a grammatical correct phrase for elements.
        /// </summary>
        /// <param name="count">Count of the element</param>
        /// <param name="phrase">A phrase that describes the elements e.g. "All items"</param>
        /// <param name="verbSingle">A verb to use for singular s e.g. "is"</param>
        /// <param name="verbPlural">A verb to use for plural e.g. "are"</param>
        /// <returns>A grammatical correct sentence e.g. "All items are unchanged"</returns>
        public static string CreatePhrase(int count, string phrase, string verbSingle, string verbPlural)
        {
            // Plural "s" and plural verb are used for every count except exactly 1, including 0
            // and negatives.
            string elementS = "s";
            string verb = verbPlural;
            if (count == 1)
            {
                elementS = string.Empty;
                verb = verbSingle;
            }

            // An empty verb adds no trailing space, e.g. (3, "item") gives "3 items" and (1,
            // "file", "is", "are") gives "1 file is".
            if (!string.IsNullOrEmpty(verb))
            {
                verb = " " + verb;
            }

            return $"{count} {phrase}{elementS}{verb}";
        }
    }
}
