namespace bz220n {
using bz220n;
/// <summary>
/// One operation. The parameters list starts empty, while tags and responses stay null until they
/// are set.
/// </summary>
internal class ApiOperation {
    private Xqp<string> tags;
    private string summary;
    private string description;
    private Xqp<IParameter> parameters = new Xqp<IParameter>();
    private aZm<string, ApiResponse> responses;
    private string operationId;

    public Xqp<string> u() {
        return tags;
    }
    public void L(Xqp<string> value) {
        tags = value; 
    }
    public void m(string value) {
        this.summary = value; 
    }
    public void f(string value) {
        description = value; 
    }
    public Xqp<IParameter> f() {
        return parameters;
    }
    public void B(Xqp<IParameter> value) {
        parameters = value;
    }
    /// <summary>
    /// Returns null until j is called, and callers invoke u on the result.
    /// </summary>
    public aZm<string, ApiResponse> m() {
        return responses;
    }
    public void j(aZm<string, ApiResponse> value) {
        responses = value; 
    }
    public string x() {
        return operationId;
    }
    public void i(string value) {
        operationId = value; 
    }
	
	private aZm<string,object> vendorExtensions = new aZm<string,object>();
}
}
