namespace bz220n {
using bz220n;
/// <summary>
/// Model defined by a reference, a description, properties and an example.
/// </summary>
internal class RefModel : IModel {
    private SchemaRef genericRef;
    private string description;
    private ExternalDocs externalDocs;
    private aZm<string, IPropertySchema> properties;
    private object example;
    private string title;
  	
    public RefModel() {
    }
    public string NA() {
        return title;
    }
    public void NE(string value) {
        title = value; 
    }
    public string ND() {
        return this.description;
    }
    public void NX(string value) {
        this.description = value; 
    }
    public aZm<string, IPropertySchema> NQ() {
        return properties;
    }
    public void Nl(aZm<string, IPropertySchema> value) {
        properties = value; 
    }
    public object Nb() {
        return this.example;
    }
    public void Nt(object value) {
        this.example = value; 
    }
    public ExternalDocs Ng() {
        return externalDocs;
    }
    /// <summary>
    /// Shallow copy. The properties table is shared with the original, and title and externalDocs
    /// are not copied.
    /// </summary>
    public object NH() {
        RefModel copy = new RefModel();
        copy.genericRef = this.genericRef;
        copy.description = this.description;
        copy.properties = properties;
        copy.example = this.example;
        object result = copy;
        return result;
    }
    /// <summary>
    /// Always null.
    /// </summary>
    public aZm<string,object> NU() {
        return null;
    }
    /// <summary>
    /// Throws NullReferenceException until Ns has set a reference.
    /// </summary>
    public string NM() {
        return this.genericRef.j();
    }
  	/// <summary>
  	/// value must not be null. A bare name is placed under "#/definitions/".
  	/// </summary>
  	public void Ns(string value) {
  	    this.genericRef = new SchemaRef(RefType.F, value);
  	}
}
}
