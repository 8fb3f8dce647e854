/*
 * Declares an empty class with no members or behaviour of its own.
 */
namespace djo250e {
	internal class TypeAnchor {
	}
}
