namespace bz220n {
using bz220n;
internal class UrlScheme {
    private readonly string scheme;
    public UrlScheme(string value) {
        scheme = value; 
    }
  		
    /// <summary>
    /// Checks http, https, ws and wss in that order and returns the first whose value pq.Np
    /// matches. Returns null if none does.
    /// </summary>
    public static UrlScheme h(string value) {
        UrlScheme[] schemes = Values();
        for (int i = 0; i < schemes.Length; i++) {
            UrlScheme candidate = schemes[i];
            if (pq.Np(candidate.ToValue(), value)) {
                return candidate; 
            }
        }
        return null;
    }
    private static UrlScheme[] Values() {
        // Builds a new array on each call.
        UrlScheme[] result = new UrlScheme[]{c, e, x, w};
        return result;
    }
    private string ToValue() {
        return scheme;
    }
    public static UrlScheme c = new UrlScheme("http");
    public static UrlScheme e = new UrlScheme("https");
    public static UrlScheme x = new UrlScheme("ws");
    public static UrlScheme w = new UrlScheme("wss");
}
}
