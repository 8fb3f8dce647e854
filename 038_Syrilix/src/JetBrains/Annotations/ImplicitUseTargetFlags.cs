using System;

namespace JetBrains.Annotations
{
    /// <summary>
    /// Specifies what is considered used implicitly.
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Same as <see cref="Itself"/>.
        /// </summary>
        Default = 1,

        /// <summary>
        /// The marked item itself.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// The members of the marked item.
        /// </summary>
        Members = 2,

        /// <summary>
        /// The marked item and its members.
        /// </summary>
        WithMembers = 3
    }
}
