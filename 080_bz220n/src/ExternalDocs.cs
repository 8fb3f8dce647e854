namespace bz220n {
using bz220n;
internal class ExternalDocs {
    private string description;
    private string url;
    private aZm<string, object> vendorExtensions = new aZm<string, object>();
  
    public ExternalDocs() {
    }
    public void W(string value) {
        this.description = value; 
    }
    public void m(string value) {
        url = value; 
    }
    /// <summary>
    /// Folds description, url and the extension table as 31*h + x, starting at 1, with null
    /// counting as 0. With both strings null the result is 29791 plus the table's hash. Overflow
    /// wraps.
    /// </summary>
    public override int GetHashCode() {
        int prime = 31;
        int result = 1;
        result = prime * result + ((this.description == null) ? 0 : this.description.GetHashCode());
        result = prime * result + ((url == null) ? 0 : url.GetHashCode());
        result = prime * result + ((this.vendorExtensions == null) ? 0 : this.vendorExtensions.GetHashCode());
        int hash = result;
        return hash;
  	}
}
}
