using bz220n;
namespace bz220n {
using bz220n;
/// <summary>
/// Object property. y starts as "object", and n stores a definitions reference.
/// </summary>
internal class ObjectProperty : PropertySchema, IPropertySchema {
  	
    private SchemaRef reference;
    
  	public ObjectProperty() {
  		  h("object");
  	}
  	
    public string NN() {
        return y;
    }
    public void h(string value) {
        y = value; 
    }
    public void n(string value) {
        this.reference = new SchemaRef(RefType.F, value);
    }
}
}
