namespace bz220n {
using System;
using bz220n;
/// <summary>
/// Object model that keeps the required list and the properties' required flags in step, whichever
/// is set first.
/// </summary>
internal class ObjectTypeModel : ModelBase {
    private string name;
    private Xqp<string> required;
    private aZm<string, IPropertySchema> properties;
    private string type;
    
    private bool isSimple = false;

    public void B(string value) {
      type = value; 
    }
    public void h(string value) {
        name = value; 
    }
    /// <summary>
    /// Marks the properties already added as required and ignores names that are not present. value
    /// must not be null once properties exist.
    /// </summary>
    public void q(Xqp<string> value) {
        required = value;
        if (properties != null) {
            foreach (string propertyName in value) {
                IPropertySchema property = properties.u(propertyName);
                if (property != null) {
                    property.NM(true);
                }
            }
        }
    }
    /// <summary>
    /// Null properties are dropped silently. A property added after q is marked here, so the order
    /// of the two calls does not matter. Flags are only ever set to true.
    /// </summary>
    public void u(string key, IPropertySchema property) {
        if (property == null) {
            return;
        }
        if (properties == null) {
            properties = new aZm<string,IPropertySchema>();
        }
        if (required != null) {
            foreach (string requiredName in required) {
                if (key.Equals(requiredName)) {
                    property.NM(true);
                }
            }
        }
        properties.q(key, property);
    }
    public aZm<string,IPropertySchema> p() {
        return properties;
    }
    /// <summary>
    /// Each entry goes through u, so null values are skipped and the required flags apply.
    /// </summary>
    public void j(aZm<string,IPropertySchema> value) {
        if (value != null) {
            XqK keys = value.Y();
            while (keys.Hg()) {
                string key = (string) keys.Hb();
                u(key, value.u(key)); 
            }
        }
    }
	
}
}
