using bz220n;
namespace bz220n {
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Same shape as DateTimeProperty: y is "datetime" and the format is optional.
/// </summary>
internal class DateProperty : PropertySchema, IPropertySchema {
    public DateProperty() {
        y = "datetime";
    }
    
    public DateProperty(string format) {
        y = "datetime";
        t = format;
    }
}
}
