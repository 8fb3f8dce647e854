/*
 * Fixed set of four scheme instances: http, https, ws and wss. h returns the first one for which
 * pq.Np(its text, value) is true, or null when none is.
 */
namespace bz220n {
using bz220n;
internal class Cma {
    private readonly string scheme;
    public Cma(string value) {
        scheme = value; 
    }
  		
    public static Cma h(string value) {
        Cma[] schemes = Values();
        for (int i = 0; i < schemes.Length; i++) {
            Cma candidate = schemes[i];
            if (pq.Np(candidate.ToValue(), value)) {
                return candidate; 
            }
        }
        return null;
    }
    /// <summary>
    /// Builds a new array on each call, in the order c, e, x, w, which is the order h searches; the
    /// first match wins.
    /// </summary>
    private static Cma[] Values() {
        Cma[] result = new Cma[]{c, e, x, w};
        return result;
    }
    private string ToValue() {
        string result = scheme;
        return result;
    }
    public static Cma c = new Cma("http");
    public static Cma e = new Cma("https");
    public static Cma x = new Cma("ws");
    public static Cma w = new Cma("wss");
}
}
