/*
 * Subclass of EIo passing its two arguments and 0 to the base.
 */
namespace bao220o {
    using System;

    internal sealed class EIr : EIo
    {

        public EIr(Object obj, Object Owner) : base(obj, Owner, 0) { }

    }
}
