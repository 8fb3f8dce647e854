namespace bz220n {
using bz220n;
/// <summary>
/// Abstract layer over PropertySchema that restates CXq. The integer and number schemas derive from it.
/// </summary>
internal abstract class AbstractNumericProperty : PropertySchema, CXq {
}
}
