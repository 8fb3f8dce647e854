using System;

namespace JetBrains.Annotations
{
    /// <summary>
    /// Specifies the kinds of implicit use.
    /// </summary>
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Access, assignment and instantiation with a fixed constructor signature.
        /// </summary>
        Default = 7,

        /// <summary>
        /// The member is accessed.
        /// </summary>
        Access = 1,

        /// <summary>
        /// The member is assigned.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// The type is instantiated with a fixed constructor signature.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// The type is instantiated without a fixed constructor signature.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }
}
