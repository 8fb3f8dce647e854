namespace bz220n {
using bz220n;
/// <summary>
/// One response: a description and an optional schema that stays null until i is called.
/// </summary>
internal class ApiResponse {
    private string description;
    private IPropertySchema schema;
	
	private aZm<string,object> vendorExtensions = new aZm<string,object>();
	public ApiResponse() {
	}
    public void q(string value) {
        this.description = value; 
    }
    public IPropertySchema u() {
        return this.schema;
    }
    public void i(IPropertySchema value) {
        this.schema = value;
    }
}
}
