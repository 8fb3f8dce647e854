namespace bz220n {
using bz220n;
/// <summary>
/// Abstract layer over PropertySchema that restates IPropertySchema. The integer and number schemas derive from it.
/// </summary>
internal abstract class AbstractNumericProperty : PropertySchema, IPropertySchema {
}
}
