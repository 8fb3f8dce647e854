/*
 * Declares part of a sealed class, derived from jhV, that stores an array of strings.
 */
namespace djo250e
{
   internal sealed partial class StringListNode : jhV
   {
      private string[] values;
   }
}
