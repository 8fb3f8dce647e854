/*
 * Declares an empty sealed internal type that has no members.
 */
namespace bj220w
{
  internal sealed class Vcc
  {
  }
}
