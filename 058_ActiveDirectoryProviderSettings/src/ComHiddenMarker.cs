/*
 * Declares an empty class that is kept hidden from COM.
 */
using System.Runtime.InteropServices;

namespace ActiveDirectoryProvider.Settings
{
  [ComVisible(false)]
  internal class ComHiddenMarker
  {
    public ComHiddenMarker()
    {
    }
  }
}
