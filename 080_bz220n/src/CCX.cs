using bz220n;
namespace bz220n {
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Same shape as DateTimeProperty: y is "datetime" and the format is optional.
/// </summary>
internal class CCX : PropertySchema, CXq {
    public CCX() {
        y = "datetime";
    }
    
    public CCX(string format) {
        y = "datetime";
        t = format;
    }
}
}
