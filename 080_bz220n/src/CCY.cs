/*
 * Object-typed property: y starts as "object", and n stores a CCK reference built with the
 * "#/definitions/" prefix.
 */
using bz220n;
namespace bz220n {
using bz220n;
internal class CCY : CXG, CXq {
  	
    private CCK reference;
    
  	public CCY() {
  		  h("object");
  	}
  	
    public string NN() {
        string result = y;
        return result;
    }
    public void h(string value) {
        y = value; 
    }
    public void n(string value) {
        this.reference = new CCK(CCZ.F, value);
    }
}
}
