namespace bz220n {
using System;
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Array property. y starts as "array", and r holds the item schema.
/// </summary>
internal class ArrayProperty : PropertySchema, IPropertySchema {
    protected internal IPropertySchema r;
    
    public ArrayProperty() {
        y = "array";
    }
    
    /// <summary>
    /// Exact, case-sensitive match. Null gives false.
    /// </summary>
    public static bool d(string type) {
        return "array".Equals(type);
    }
    public IPropertySchema V() {
        return r;
    }
    public void i(IPropertySchema value) {
        r = value;
    }
}
}
