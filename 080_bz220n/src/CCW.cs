/*
 * Model schema holding a title, a description, properties, an example, external docs and a CCK
 * reference. NH produces a partial copy, and NM and Ns read and write the reference as a CCK built
 * against the "#/definitions/" prefix.
 */
namespace bz220n {
using bz220n;
internal class CCW : CXo {
    private CCK genericRef;
    private string description;
    private CCJ externalDocs;
    private aZm<string, CXq> properties;
    private object example;
    private string title;
  	
    public CCW() {
    }
    public string NA() {
        string result = title;
        return result;
    }
    public void NE(string value) {
        title = value; 
    }
    public string ND() {
        string result = this.description;
        return result;
    }
    public void NX(string value) {
        this.description = value; 
    }
    public aZm<string, CXq> NQ() {
        aZm<string, CXq> result = properties;
        return result;
    }
    public void Nl(aZm<string, CXq> value) {
        properties = value; 
    }
    public object Nb() {
        object result = this.example;
        return result;
    }
    public void Nt(object value) {
        this.example = value; 
    }
    public CCJ Ng() {
        CCJ result = externalDocs;
        return result;
    }
    /// <summary>
    /// Carries over only genericRef, description, properties and example. The copy's CCK is the
    /// same object as the original's, and its title and externalDocs start unset.
    /// </summary>
    public object NH() {
        CCW copy = new CCW();
        copy.genericRef = this.genericRef;
        copy.description = this.description;
        copy.properties = properties;
        copy.example = this.example;
        object result = copy;
        return result;
    }
    /// <summary>
    /// Always returns null, because this class keeps no vendor-extension aZm.
    /// </summary>
    public aZm<string,object> NU() {
        aZm<string, object> result = null;
        return result;
    }
    /// <summary>
    /// Returns the full, prefixed reference. Ns must have been called first, since genericRef
    /// starts null.
    /// </summary>
    public string NM() {
        string result = this.genericRef.j();
        return result;
    }
  	/// <summary>
  	/// Builds the CCK against CCZ.F, so a bare name such as "Pet" reads back from NM as
  	/// "#/definitions/Pet".
  	/// </summary>
  	public void Ns(string value) {
  	    this.genericRef = new CCK(CCZ.F, value);
  	}
}
}
