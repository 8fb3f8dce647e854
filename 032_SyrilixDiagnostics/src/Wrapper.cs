/*
 * String holder that crosses AppDomain boundaries by reference, not by copy.
 */
using System;

namespace Syrilix.Diagnostics
{
    //Internal
    sealed class Wrapper : MarshalByRefObject
    {
        public string Value { get; set; }
    }
}
