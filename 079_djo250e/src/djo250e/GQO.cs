/*
 * Declares the internal class GQO, which has no members.
 */
namespace djo250e
{
    internal class GQO
    {
    }
}
