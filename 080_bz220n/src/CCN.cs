/*
 * Form-data parameter: the constructor sets CXY's E field to "formData" through NP.
 */
namespace bz220n {
using bz220n;
internal class CCN : CXS<CCN> {
    public CCN() {
        NP("formData");
    }
}
}
