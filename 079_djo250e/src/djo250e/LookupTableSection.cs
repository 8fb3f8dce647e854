/*
 * Declares a sealed partial class, derived from jhV, that holds one private string array.
 */
using System.IO.Compression;
namespace djo250e
{
    internal sealed partial class LookupTableSection : jhV
    {
        private string[] lut;
    }
}
