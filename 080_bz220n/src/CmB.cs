/*
 * Response entry holding a description and a CXq schema, which CmJ.pk reads through u.
 */
namespace bz220n {
using bz220n;
internal class CmB {
    private string description;
    private CXq schema;
	
	private aZm<string,object> vendorExtensions = new aZm<string,object>();
	public CmB() {
	}
    public void q(string value) {
        this.description = value; 
    }
    public CXq u() {
        CXq result = this.schema;
        return result;
    }
    public void i(CXq value) {
        this.schema = value;
    }
}
}
