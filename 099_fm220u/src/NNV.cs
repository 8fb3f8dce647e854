/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace fm220u {
	internal class NNV {
		public NNV() {
		}
	}
}
