/*
 * Holds only an empty vendor-extension aZm, and its constructor does nothing.
 */
namespace bz220n {
using bz220n;
internal class CCq {
    private aZm<string, object> vendorExtensions = new aZm<string, object>();

  	public CCq() {
  	}
}
}
