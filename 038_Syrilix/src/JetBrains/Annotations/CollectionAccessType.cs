using System;

namespace JetBrains.Annotations
{
    /// <summary>
    /// Specifies how a collection is accessed.
    /// </summary>
    [Flags]
    internal enum CollectionAccessType
    {
        /// <summary>
        /// No access.
        /// </summary>
        None = 0,

        /// <summary>
        /// The content is read.
        /// </summary>
        Read = 1,

        /// <summary>
        /// The existing content is modified.
        /// </summary>
        ModifyExistingContent = 2,

        /// <summary>
        /// The content is updated.
        /// </summary>
        UpdatedContent = 6
    }
}
