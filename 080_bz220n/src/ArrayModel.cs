using bz220n;
namespace bz220n {
/// <summary>
/// Array model. Its type starts as "array" and i can change it.
/// </summary>
internal class ArrayModel : ModelBase {
    private string type;
    private string description;
    private IPropertySchema items;

    public ArrayModel() {
        type = "array";
    }

    public void i(string value) {
        type = value;
    }
    public void m(string value) {
        this.description = value; 
    }
    public void T(IPropertySchema value) {
        items = value;
    }
}
}
