/*
 * Wraps a reference prefix string that x returns. Four shared static instances hold the
 * definitions, parameters, paths and responses prefixes, and CCK uses them.
 */
namespace bz220n {
internal class CCZ {
    private readonly string internalPrefix;
    public CCZ(string prefix) {
        this.internalPrefix = prefix; 
    }
    public string x() {
        string result = this.internalPrefix;
        return result;
    }
    public static CCZ F = new CCZ("#/definitions/");
    public static CCZ L = new CCZ("#/parameters/");
    public static CCZ R = new CCZ("#/paths/");
    public static CCZ w = new CCZ("#/responses/");
}
}
