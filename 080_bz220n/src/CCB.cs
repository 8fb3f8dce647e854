/*
 * Empty internal class with a parameterless constructor and no fields or methods.
 */
using bz220n;
namespace bz220n {
using bz220n;
internal class CCB {
  	
  	public CCB() {
  	}
}
}
