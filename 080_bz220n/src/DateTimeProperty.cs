using bz220n;
namespace bz220n {
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Date-time property. Both constructors set y to "datetime", and the second also sets the format.
/// </summary>
internal class DateTimeProperty : PropertySchema, IPropertySchema {
    
    public DateTimeProperty() {
        y = "datetime";
    }
    
    public DateTimeProperty(string format) {
        y = "datetime";
        t = format;
    }
}
}
