/*
 * Relays parser callbacks to an Fg held in y and carries the request settings used with it. Unless
 * y is already set, Jcc.XN runs the base n and creates an FU when v has entries, or a plain Fg
 * otherwise; it then passes j to N and hands v to y when v has entries. XK() later passes N and x.
 * JcA and JcF install an FY or an FT before calling the base, and pass only N in XK(). JcJ holds
 * the request type, post data, base URL, URL, repeat paths and path-to-name maps, and its
 * a(settings) fills each one only while it is still empty.
 */
namespace cg190q {
    internal class Jcc : Fzo {
        public Fg y;
        public Jcc() {
        }
        public Jcc(OperationContext context) : base(context) {
        }
        public override void XB() {
            base.XB();
            // y must exist here, because y.M is called without a null check.
            y.M(this.o);
        }
        public override void XK(string text) {
            y.s(text);
        }
        public override void XN(OperationContext context) {
            n(context);
            if (y == null) {
                // FU is chosen when v holds entries, and those entries are handed to it through CK
                // below.
                y = v.G() == 0 ? new Fg(context) : new FU(context);
            }
            N.n(j);
            if (v.G() > 0) {
                y.CK(v);
            }
        }
        public override void XO(object item) {
            if (item is Fm) {
                // Only Fm items are added, each cast to Fw.
                y.H((Fw)item);
            }
        }
        public override void XK() {
            y.t(N);
            y.CK(this.x);
        }
        public override void UU(char[] buffer, int start, int length) {
            y.o(buffer, start, length);
        }
        public override void XN() {
            if (y != null) {
                y.a();
            }
        }
        public override string XO() {
            string result = y.Y();
            return result;
        }
    }
    internal class JcA : Jcc {
        public JcA(OperationContext context) : base(context) {
        }
        public override void XN(OperationContext context) {
            // y is replaced on every call, so the base's null check always keeps the FY.
            y = new FY(context);
            base.XN(context);
        }
        public override void XK() {
            // Unlike Jcc, x is not passed to y here.
            y.t(N);
        }
    }
    internal class JcF : Jcc {
        public JcF(OperationContext context) : base(context) {
        }
        public override void XN(OperationContext context) {
            y = new FT(context);
            base.XN(context);
        }
        public override void XK() {
            y.t(N);
        }
    }
    internal class JcJ : RequestSettings {
        private string requestType = "";
        private string baseUrl = "";
        private string postData = "";
        private bool useTransformSink = false;
        private ApJ<string, string> elements = new ApJ<string, string>();
        private ApJ<string, string> aggregates = new ApJ<string, string>();
        private ApJ<string, string> delimited = new ApJ<string, string>();
        private ASI<string> subRepeatElements = new ASI<string>();
        private ASI<string> repeatElementPaths = new ASI<string>();
        protected internal RowSinkKind djc = (RowSinkKind)11;
        public JcJ() {
        }
        public string M() {
            string result = requestType;
            return result;
        }
        public void t(string value) {
            requestType = value;
        }
        public ApJ<string, string> d() {
            ApJ<string, string> result = elements;
            return result;
        }
        public ApJ<string, string> x() {
            ApJ<string, string> result = aggregates;
            return result;
        }
        public void j(string name, string path) {
            // The path is the key and the name the value, the reverse of the argument order; k
            // below does the same for delimited values.
            aggregates.k(path, name);
        }
        public ApJ<string, string> q() {
            ApJ<string, string> result = delimited;
            return result;
        }
        public void k(string name, string path) {
            delimited.k(path, name);
        }
        public ASI<string> R() {
            ASI<string> result = subRepeatElements;
            return result;
        }
        public ASI<string> a() {
            ASI<string> result = repeatElementPaths;
            return result;
        }
        public void H(string path) {
            // H appends to the same list that a fills from "repeatelementxpath", so paths added
            // first stop a from loading that list.
            repeatElementPaths.Add(path);
        }
        public string j() {
            string result = this.postData;
            return result;
        }
        public bool o() {
            bool result = useTransformSink;
            return result;
        }
        public RowSinkKind f() {
            RowSinkKind result = djc;
            return result;
        }
        public void c(RowSinkKind value) {
            djc = value;
        }
        public void a(NamedValueRow settings) {
            // Each value is taken from settings only while it is still empty, so values set
            // earlier win; a requestType that is already set stays even if settings holds
            // "requesttype".
            if (TextHelpers.tk(requestType) && !TextHelpers.tk(settings.OT("requesttype"))) {
                requestType = settings.OT("requesttype");
            }
            if (TextHelpers.tk(this.postData) && !TextHelpers.tk(settings.OT("postdata"))) {
                this.postData = settings.OT("postdata");
            }
            if (TextHelpers.tk(baseUrl) && !TextHelpers.tk(settings.OT("baseurl"))) {
                baseUrl = settings.OT("baseurl");
            }
            // Fu comes from RequestSettings and is filled from "url" in the same way.
            if (TextHelpers.tk(Fu) && !TextHelpers.tk(settings.OT("url"))) {
                Fu = settings.OT("url");
            }
            // Once the flag is true it is no longer read from settings; while it is false, any
            // non-empty "usetransformsink" is parsed with false as the fallback.
            if (!useTransformSink && !TextHelpers.tk(settings.OT("usetransformsink"))) {
                useTransformSink = TextHelpers.Ey(settings.OT("usetransformsink"), false);
            }
            // Lists are loaded only when empty, so a second call does not add duplicates.
            if (repeatElementPaths.q() == 0) {
                // OJ gives how many values a name holds, and mB returns the value at an index.
                for (int index = 0; index < settings.OJ("repeatelementxpath"); index++) {
                    repeatElementPaths.Add(settings.mB("repeatelementxpath", index));
                }
            }
            if (subRepeatElements.q() == 0) {
                for (int index = 0; index < settings.OJ("subrepeatelement"); index++) {
                    subRepeatElements.Add(settings.mB("subrepeatelement", index));
                }
            }
            if (elements.x() == 0) {
                // Paths and names are paired by index; the count comes from "elementname" here,
                // but from the path entries for aggregates and delimited values.
                for (int index = 0; index < settings.OJ("elementname"); index++) {
                    elements.k(settings.mB("elementpath", index), settings.mB("elementname", index));
                }
            }
            if (aggregates.x() == 0) {
                for (int index = 0; index < settings.OJ("aggregatepath"); index++) {
                    aggregates.k(settings.mB("aggregatepath", index), settings.mB("aggregatename", index));
                }
            }
            if (delimited.x() == 0) {
                for (int index = 0; index < settings.OJ("delimitedpath"); index++) {
                    delimited.k(settings.mB("delimitedpath", index), settings.mB("delimitedname", index));
                }
            }
        }
    }
}
