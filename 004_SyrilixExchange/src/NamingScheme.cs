namespace Syrilix.Exchange
{
    /// <summary>
    /// How should properties be named, when a first or read is performed.
    /// </summary>
    public enum NamingScheme
    {
        /// <summary>
        /// Use the native exchange property names.
        /// </summary>
        None = 0,

        /// <summary>
        /// Use the SharePoint-compatible names (e.g. Title for Subject).
        /// These are only applied if the item-type is known.
        /// 
        /// Any explicitly specified alias is preferred over the compatible alias.
        /// </summary>
        SharePoint = 1
    }
}
