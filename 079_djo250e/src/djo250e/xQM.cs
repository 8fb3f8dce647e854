/*
 * Declares part of a sealed class deriving from jhV, holding one private string array.
 */
namespace djo250e {
    internal sealed partial class xQM : jhV {
        private string[] L;
    }
}
