/*
 * Declares VOq as a subclass of Va that adds no members.
 */
namespace reo220X {
	internal class VOq : Va {
	}
}
