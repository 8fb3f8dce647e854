/*
 * Declares the empty internal class Fnw, which has no members.
 */
using MelmeTro;

namespace dwo220E
{
    internal class Fnw
    {
    }
}
