namespace bz220n {
using bz220n;
/// <summary>
/// Description, version, title and terms of service, set only through these methods. The extension
/// table starts empty.
/// </summary>
internal class ApiInfo {
    private string description;
    private string version;
    private string title;
    private string termsOfService;

    public void V(string value) {
        description = value;
    }
    public void B(string value) {
        version = value;
    }
    public void e(string value) {
        title = value;
    }
    public void p(string value) {
        this.termsOfService = value; 
    }
    private aZm<string,object> vendorExtensions = new aZm<string,object>();
}
}
