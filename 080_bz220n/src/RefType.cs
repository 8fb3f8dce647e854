namespace bz220n {
/// <summary>
/// Reference prefix for one section. SchemaRef prepends it to bare names and uses its length to shorten
/// local refs.
/// </summary>
internal class RefType {
    private readonly string internalPrefix;
    public RefType(string prefix) {
        this.internalPrefix = prefix; 
    }
    public string x() {
        return this.internalPrefix;
    }
    public static RefType F = new RefType("#/definitions/");
    public static RefType L = new RefType("#/parameters/");
    public static RefType R = new RefType("#/paths/");
    public static RefType w = new RefType("#/responses/");
}
}
