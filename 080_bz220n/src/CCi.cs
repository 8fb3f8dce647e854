/*
 * Models one API operation: tags, summary, description, parameters, an operationId, and responses
 * stored in an aZm under string keys.
 */
namespace bz220n {
using bz220n;
internal class CCi {
    private Xqp<string> tags;
    private string summary;
    private string description;
    /// <summary>
    /// Starts as an empty Xqp, so f returns a non-null value unless B was given null.
    /// </summary>
    private Xqp<CXi> parameters = new Xqp<CXi>();
    /// <summary>
    /// Stays null until j is called. CmJ.pk reads it through m and looks up the "200" entry, so j
    /// must be called before pk is used.
    /// </summary>
    private aZm<string, CmB> responses;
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
    public Xqp<CXi> f() {
        Xqp<CXi> result = parameters;
        return result;
    }
    public void B(Xqp<CXi> value) {
        parameters = value;
    }
    public aZm<string, CmB> m() {
        aZm<string,CmB> result = responses;
        return result;
    }
    public void j(aZm<string, CmB> value) {
        responses = value; 
    }
    public string x() {
        string result = operationId;
        return result;
    }
    public void i(string value) {
        operationId = value; 
    }
	
	private aZm<string,object> vendorExtensions = new aZm<string,object>();
}
}
