/*
 * Two shared string-format instances, "uri" and "url", built through a private constructor.
 */
namespace bz220n {
internal class CCf {
    private readonly string format;
    private CCf(string value) {
        format = value; 
    }
    public static CCf l = new CCf("uri");
    public static CCf B = new CCf("url");
}
}
