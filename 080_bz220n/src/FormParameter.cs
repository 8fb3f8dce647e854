namespace bz220n {
using bz220n;
/// <summary>
/// Parameter whose location is fixed to "formData".
/// </summary>
internal class FormParameter : SimpleParameter<FormParameter> {
    public FormParameter() {
        NP("formData");
    }
}
}
