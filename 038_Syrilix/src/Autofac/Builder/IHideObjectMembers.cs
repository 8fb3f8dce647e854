using System;
using System.ComponentModel;

namespace Autofac.Builder
{
    /// <summary>
    /// Hides the <see cref="GetType"/> method from intellisense.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal interface IHideObjectMembers
    {
        /// <summary>
        /// Gets the <see cref="Type"/> of the current instance.
        /// </summary>
        /// <remarks>
        /// Hidden from intellisense.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Type GetType();
    }
}
