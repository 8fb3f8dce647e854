namespace bz220n {
/// <summary>
/// Closed set of two formats. The private constructor prevents further instances.
/// </summary>
internal class StringFormat {
    private readonly string format;
    private StringFormat(string value) {
        format = value; 
    }
    public static StringFormat l = new StringFormat("uri");
    public static StringFormat B = new StringFormat("url");
}
}
