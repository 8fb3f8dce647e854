/*
 * Defines delimiter handling and two segment syntaxes used to read headers and write trailers,
 * plus several small helper classes. XAD holds seven delimiter characters, tests characters
 * against them and escapes values with the release character. XAO is the shared base: it owns one
 * XAD, a six-slot tag table X filled by each subclass, and helpers that fill trailers and pad
 * values. XAq (DXS/DXE) and XAV (UNA/UNB/UNG/UNH) supply their own defaults, schemas and header
 * readers. Reading a header changes the syntax object's delimiters and version, and those changes
 * last until VVo or VVE reset them. XVJ counts id attributes, XVF holds a byte body with
 * properties, and the other classes are thin subclasses that each fix one number.
 */
using System;

namespace sr240k
{
    /// <summary>
    /// Counts attributes that pass the id-name test in ml and whose value matches the id set
    /// through M. The count builds up over every ml call on the instance, and nothing in this class
    /// resets it.
    /// </summary>
    sealed class XVJ : ArX
    {
        public XVJ(Object model, Object data) : base(model, data)
        {
        }

        /// <summary>
        /// Sets the id that ml compares against. Counts taken before the change are kept.
        /// </summary>
        public void M(string value)
        {
            idValue = value;
        }

        /// <summary>
        /// True only after at least two matching attributes have been counted, so a single match
        /// gives false.
        /// </summary>
        public bool i()
        {
            bool result = matchCount > 1;
            return result;
        }

        /// <summary>
        /// Runs the base handling first and then scans the attribute list that qe() returns
        /// afterwards.
        /// </summary>
        public override void ml(String first, String second, String third, bool flag)
        {
            base.ml(first, second, third, flag);
            for (int index = 0; index < qe().Count; index++)
            {
                ArK attribute = (ArK)qe()[index];
                String attributeName = attribute.b();
                // An attribute qualifies by name when XII.VR accepts it against "id", or when it
                // ends with ":id". The suffix test is ordinal and case-sensitive, so "a:ID" does
                // not pass it.
                bool skip = !XII.VR("id", attributeName) && !attributeName.EndsWith(":id", StringComparison.Ordinal);
                if (!skip)
                {
                    // Only a name that qualifies goes on to have its value compared with idValue.
                    skip = !XII.VR(idValue, attribute.J());
                    if (!skip)
                    {
                        matchCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Id searched for by ml; it starts empty.
        /// </summary>
        private string idValue = "";

        /// <summary>
        /// Matches found so far. It is only ever incremented.
        /// </summary>
        private int matchCount = 0;

    }

    /// <summary>
    /// Thin XOX subclass whose only behavior is passing 3 to VTI at construction.
    /// </summary>
    sealed class XVc : XOX
    {
        public XVc(Object model, Object source) : base(model, source)
        {
            VTI(3);
        }
    }

    /// <summary>
    /// XOW subclass that applies P(2) at construction and again after every base VTW, so the value
    /// 2 is re-applied whatever base.VTW changed.
    /// </summary>
    sealed class XVM : XOW
    {
        public XVM(Object document, Object source) : base(document, source)
        {
            P(2);
        }

        public override void VTW()
        {
            base.VTW();
            P(2);
        }
    }

    /// <summary>
    /// Thin XOU subclass that passes 3 to VTI at construction.
    /// </summary>
    sealed class XVr : XOU
    {
        public XVr(Object document, Object source) : base(document, source)
        {
            VTI(3);
        }
    }
    /// <summary>
    /// Thin XOX subclass that passes 4 to VTI at construction.
    /// </summary>
    sealed class XVL : XOX
    {
        public XVL(Object model, Object source) : base(model, source)
        {
            VTI(4);
        }
    }
    /// <summary>
    /// Same pattern as XVM, but with P(3) applied at construction and after each base VTW.
    /// </summary>
    sealed class XVG : XOW
    {
        public XVG(Object document, Object source) : base(document, source)
        {
            P(3);
        }

        public override void VTW()
        {
            base.VTW();
            P(3);
        }
    }
    /// <summary>
    /// Thin XOU subclass that passes 4 to VTI at construction.
    /// </summary>
    sealed class XVE : XOU
    {
        public XVE(Object document, Object source) : base(document, source)
        {
            VTI(4);
        }
    }
    /// <summary>
    /// Holds a byte body and a property set, with hasContent tracking whether both are non-empty. C
    /// and i each recompute that flag from both fields, so it is correct after either call.
    /// </summary>
    sealed class XVF
    {
        /// <summary>
        /// When non-null, e throws instead of returning a default, and both setters clear all state
        /// first.
        /// </summary>
        private Object context = null;

        private XVO properties = new XVO();

        private byte[] body = null;

        private String text = "";

        private bool hasContent = false;

        private bool handled = false;

        /// <summary>
        /// Runs only from C and i, and only while context is non-null.
        /// </summary>
        private void Reset()
        {
            context = null;
            body = null;
            this.properties.a();
            hasContent = false;
            this.text = "";
        }

        private void ThrowNoContext()
        {
            throw new AnX(4002, "Cannot obtain HTTP request context");
        }

        /// <summary>
        /// Returns the stored body. With no body it falls back to VMV.dox when context is null, and
        /// throws AnX 4002 when context is set.
        /// </summary>
        public byte[] e()
        {
            byte[] result = body;
            if (body == null)
            {
                if (context == null)
                {
                    result = VMV.dox;
                }
                else
                {
                    this.ThrowNoContext();
                }
            }
            return result;
        }

        public XVO b()
        {
            XVO result = this.properties;
            return result;
        }

        /// <summary>
        /// An empty array is stored as null, so e treats it the same as having no body.
        /// </summary>
        public void C(byte[] data)
        {
            bool noContext = context == null;
            if (!noContext)
            {
                Reset();
            }
            bool hasData = data != null && data.Length != 0;
            if (!hasData)
            {
                body = null;
            }
            else
            {
                body = data;
            }
            // Needs a non-empty body and at least one property. For example, calling C before i
            // leaves the flag false until i copies a property in.
            hasContent = body != null && body.Length > 0 && this.properties.R().Count > 0;
        }

        /// <summary>
        /// Replaces the properties with the w()/v() pairs of the items. A null list leaves the set
        /// empty.
        /// </summary>
        public void i(ASr items)
        {
            bool noContext = context == null;
            if (!noContext)
            {
                Reset();
            }
            // Cleared even when Reset did not run, so earlier properties never survive this call.
            this.properties.a();
            if (items != null)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    // Each entry is cast to AUU, so an entry of another type throws
                    // InvalidCastException.
                    AUU item = (AUU)items[index];
                    this.properties.t(item.w(), item.v());
                }
            }
            hasContent = body != null && body.Length > 0 && this.properties.R().Count > 0;
        }
    }
    sealed class XVI : XOX
    {
        public XVI(Object model, Object source) : base(model, source)
        {
            VTI(0);
        }
    }
    sealed class XVn : XOW
    {
        public XVn(Object document, Object source) : base(document, source)
        {
            P(1);
        }

        public override void VTW()
        {
            base.VTW();
            P(1);
        }
    }
    sealed class XVZ : XOU
    {
        public XVZ(Object document, Object source) : base(document, source)
        {
            VTI(0);
        }
    }
    /// <summary>
    /// Seven delimiter characters, each '\0' until set. Several tests below treat '\0' as "unset".
    /// </summary>
    sealed class XAD : VGF
    {
        public XAD()
        {
            // Every delimiter starts unset, so t() is true for a new instance.
            segmentTerminator = '\0';
            elementSeparator = '\0';
            this.componentSeparator = '\0';
            subComponentSeparator = '\0';
            repetitionSeparator = '\0';
            releaseCharacter = '\0';
            this.secondarySeparator = '\0';
        }

        private char segmentTerminator;

        private char elementSeparator;

        private char componentSeparator;

        private char subComponentSeparator;

        private char repetitionSeparator;

        private char releaseCharacter;

        private char secondarySeparator;

        /// <summary>
        /// Release character: qJ tests against it, and x(String, StringBuilder) writes it before
        /// each delimiter found in a value.
        /// </summary>
        public char x()
        {
            char result = releaseCharacter;
            return result;
        }

        public void x(char value)
        {
            releaseCharacter = value;
        }

        public char J()
        {
            char result = repetitionSeparator;
            return result;
        }

        public void J(char value)
        {
            repetitionSeparator = value;
        }

        public char e()
        {
            char result = this.componentSeparator;
            return result;
        }

        public void e(char value)
        {
            this.componentSeparator = value;
        }

        public char P()
        {
            char result = subComponentSeparator;
            return result;
        }

        public void P(char value)
        {
            subComponentSeparator = value;
        }

        public char R()
        {
            char result = elementSeparator;
            return result;
        }

        public void R(char value)
        {
            elementSeparator = value;
        }

        public char d()
        {
            char result = segmentTerminator;
            return result;
        }

        public void d(char value)
        {
            segmentTerminator = value;
        }

        /// <summary>
        /// While no secondary separator is set, this falls back to the element separator. For
        /// example, with R() '+' and no secondary set, v() returns '+'.
        /// </summary>
        public char v()
        {
            char result = this.secondarySeparator == 0 ? R() : this.secondarySeparator;
            return result;
        }

        public void v(char value)
        {
            this.secondarySeparator = value;
        }

        /// <summary>
        /// True for segment ends, element, repetition and secondary separators. Component and
        /// subcomponent separators are left out here and added by G and b.
        /// </summary>
        public bool t(char value)
        {
            bool result = qx(value) || value == R() || value == J() || value == v();
            return result;
        }

        /// <summary>
        /// True only while all seven delimiters are still '\0'.
        /// </summary>
        public bool t()
        {
            bool result = segmentTerminator == 0 && elementSeparator == 0 &&
                this.componentSeparator == 0 && subComponentSeparator == 0 &&
                repetitionSeparator == 0 && releaseCharacter == 0 && this.secondarySeparator == 0;
            return result;
        }

        /// <summary>
        /// Widens t(char) with the component separator.
        /// </summary>
        public bool G(char value)
        {
            bool result = qe(value) || this.t(value);
            return result;
        }

        /// <summary>
        /// Widest test: subcomponent separator, then everything G covers.
        /// </summary>
        public bool b(char value)
        {
            bool result = this.qP(value) || G(value);
            return result;
        }

        /// <summary>
        /// With no terminator set, CR and LF count as segment ends; '\0' then also matches, because
        /// it equals d().
        /// </summary>
        public bool qx(char value)
        {
            bool result = value == d() ||
                (d() == 0 && (value == '\r' || value == '\n'));
            return result;
        }

        public bool qJ(char value)
        {
            bool result = value == x();
            return result;
        }

        public bool qe(char value)
        {
            bool result = value == e();
            return result;
        }

        public bool qP(char value)
        {
            bool result = value == P();
            return result;
        }

        /// <summary>
        /// Matches any of the seven delimiters, the release character included. A delimiter left at
        /// '\0' makes a '\0' character in the input match as well.
        /// </summary>
        public bool qR(char value)
        {
            bool result = value == d() || value == R() || value == J() || value == x() ||
                value == e() || value == P() || value == v();
            return result;
        }

        /// <summary>
        /// Escapes a value into output by writing the release character before each delimiter
        /// character. For example, with '+' as element separator and '?' as release, "a+b" becomes
        /// "a?+b". A null value writes nothing.
        /// </summary>
        public void x(String value, System.Text.StringBuilder output)
        {
            if (value != null)
            {
                int length = value.Length;
                for (int index = 0; index < length; index++)
                {
                    char current = value[index];
                    if (qR(current))
                    {
                        // A delimiter in data cannot be written without a release character, so
                        // this throws AnX 1099. Characters before the offending one are already in
                        // output at that point.
                        if (x() == '\0')
                        {
                            Object[] parts = new Object[5];
                            parts[0] = "A delimiter is present in the document (";
                            parts[1] = current;
                            parts[2] = "), but no release character has been set, or this standard does not support it. If the standard allows for a release character, define it, or remove the delimiter (";
                            parts[3] = current;
                            parts[4] = ") from the values to translate this document.";
                            String message = String.Concat(parts);
                            throw new AnX(1099, message);
                        }

                        output.Append(x());
                    }
                    output.Append(current);
                }
            }
        }

        /// <summary>
        /// Copies all seven delimiters after base.yX. XAO.VVg uses this to update its own XAD in
        /// place, so a reference obtained earlier from XAO.e() sees the new values.
        /// </summary>
        public void yX(XAD other)
        {
            base.yX(other);
            segmentTerminator = other.segmentTerminator;
            elementSeparator = other.elementSeparator;
            this.componentSeparator = other.componentSeparator;
            subComponentSeparator = other.subComponentSeparator;
            repetitionSeparator = other.repetitionSeparator;
            releaseCharacter = other.releaseCharacter;
            this.secondarySeparator = other.secondarySeparator;
        }
    }

    /// <summary>
    /// Base for a syntax. It keeps one XAD object for the life of the instance, a six-slot tag
    /// table, a version string, a schema URI and an extended-mode flag.
    /// </summary>
    abstract class XAO : VGF
    {
        /// <summary>
        /// The abstract VVo(XAD) runs here, before the subclass constructor body. Overrides of it
        /// must not depend on state set in subclass constructors.
        /// </summary>
        public XAO()
        {
            VVo(this.delimiters);
            schemaUri = "http://www.vendor.example";
            extendedMode = false;
        }

        /// <summary>
        /// Slots 0 to 5 are read by u, P, i, L, v and G and by the trailer builders. Subclasses
        /// must assign all six before any of those run.
        /// </summary>
        protected internal String[] X;

        private XAD delimiters = new XAD();

        private String version = "";

        private String schemaUri;

        private bool extendedMode;

        /// <summary>
        /// Restores defaults. VVN(false) goes through the virtual method, so XAV rebuilds its
        /// schemas when the mode actually changes.
        /// </summary>
        public virtual void VVE()
        {
            VVo(this.delimiters);
            version = "";
            schemaUri = "http://www.vendor.example";
            VVN(false);
        }

        public abstract int VVg();

        public String[] H()
        {
            String[] result = X;
            return result;
        }

        public virtual String VVA()
        {
            String result = version;
            return result;
        }

        protected internal virtual void VVA(String value)
        {
            version = value;
        }

        public XAD e()
        {
            XAD result = this.delimiters;
            return result;
        }

        /// <summary>
        /// Copies into the existing delimiter object rather than replacing it.
        /// </summary>
        protected internal virtual void VVg(XAD value)
        {
            this.delimiters.yX(value);
        }

        public String M()
        {
            String result = schemaUri;
            return result;
        }

        public void P(String value)
        {
            schemaUri = value;
        }

        public bool w()
        {
            bool result = extendedMode;
            return result;
        }

        public virtual void VVN(bool value)
        {
            extendedMode = value;
        }

        /// <summary>
        /// Each of the six tag tests compares a tag with one X slot through XAH.x: d uses slot 0, x
        /// slot 1, f slot 2, Q slot 3, u slot 4 and R slot 5.
        /// </summary>
        public bool d(String tag)
        {
            bool result = XAH.x(u(), tag);
            return result;
        }

        public bool x(String tag)
        {
            bool result = XAH.x(P(), tag);
            return result;
        }

        public bool f(String tag)
        {
            bool result = XAH.x(this.i(), tag);
            return result;
        }

        public bool Q(String tag)
        {
            bool result = XAH.x(this.L(), tag);
            return result;
        }

        public bool u(String tag)
        {
            bool result = XAH.x(v(), tag);
            return result;
        }

        public bool R(String tag)
        {
            bool result = XAH.x(G(), tag);
            return result;
        }

        public String u()
        {
            String result = X[0];
            return result;
        }

        public String P()
        {
            String result = X[1];
            return result;
        }

        public String i()
        {
            String result = X[2];
            return result;
        }

        public String L()
        {
            String result = X[3];
            return result;
        }

        public String v()
        {
            String result = X[4];
            return result;
        }

        public String G()
        {
            String result = X[5];
            return result;
        }

        /// <summary>
        /// Same reset as VVE. XAq and XAV extend this version with a reset of their segment reader.
        /// </summary>
        public virtual void VVo()
        {
            VVo(this.delimiters);
            version = "";
            schemaUri = "http://www.vendor.example";
            VVN(false);
        }

        public abstract void VVo(XAD delimiters);

        public abstract String VVh(XOI segment);

        public abstract String VVk(XOI segment);

        public abstract String VVX(XOI segment);

        public abstract String VVI(XOI segment);

        /// <summary>
        /// By default takes the value at position 1 through M(1).
        /// </summary>
        public virtual String VVc(XOI segment)
        {
            String result = segment.M(1);
            return result;
        }

        /// <summary>
        /// Default answers for the subclasses to override; XAq overrides VVh with a version check.
        /// </summary>
        public virtual bool VVh()
        {
            bool result = true;
            return result;
        }

        public virtual bool VVk()
        {
            bool result = true;
            return result;
        }

        public virtual bool VVX()
        {
            bool result = true;
            return result;
        }

        public virtual bool VVI()
        {
            bool result = true;
            return result;
        }

        public virtual bool VVs()
        {
            bool result = true;
            return result;
        }

        public virtual bool VVr(XOI segment)
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// When false, the trailer builders below leave field 1 without a control number.
        /// </summary>
        public virtual bool VVp()
        {
            bool result = true;
            return result;
        }

        public virtual int VVl()
        {
            int result = -1;
            return result;
        }

        public virtual XAO VVy()
        {
            XAO result = null;
            return result;
        }

        public abstract void VVs(XOI segment);

        public abstract XOI kX(XAS reader, String text);

        public abstract XSX VVp(String tag);

        public abstract String VVN();

        public abstract void VVl(XOI segment);

        public abstract void VVy(XOI segment);

        /// <summary>
        /// Fills the trailer for slot X[5]: the schema from VVp, the count in field 0, and the
        /// control number read from source by VVk in field 1. XAq swaps those two fields
        /// afterwards.
        /// </summary>
        public virtual void EW(XOI source, XOI trailer, int count)
        {
            trailer.J(VVp(X[5]));
            String controlNumber = VVk(source);
            trailer.w(0, count);
            bool skip = !VVp();
            if (!skip)
            {
                trailer.t(1, controlNumber);
            }
        }

        /// <summary>
        /// Same pattern for slot X[4], using VVX. For XAq that slot is an empty string, so VVp
        /// gives a null schema there.
        /// </summary>
        public virtual void Ec(XOI source, XOI trailer, int count)
        {
            trailer.J(VVp(X[4]));
            String controlNumber = this.VVX(source);
            trailer.w(0, count);
            bool skip = !VVp();
            if (!skip)
            {
                trailer.t(1, controlNumber);
            }
        }

        public abstract void Ey(XSS schemaSet, String code, XOI segment);

        /// <summary>
        /// Same pattern for slot X[3], but the schema comes from schemaSet.u. When the set is null
        /// or has no entry for the tag, trailer.a receives the tag instead, and VVI supplies the
        /// control number.
        /// </summary>
        public virtual void jW(XSS schemaSet, XOI source, XOI trailer, int count)
        {
            bool found = false;
            XSX schema;
            String controlNumber;
            bool skip = schemaSet == null;
            if (!skip)
            {
                schema = schemaSet.u(X[3]);
                skip = schema == null;
                if (!skip)
                {
                    trailer.J(schema);
                    found = true;
                }
            }
            skip = found;
            if (!skip)
            {
                trailer.a(X[3]);
            }
            controlNumber = this.VVI(source);
            trailer.w(0, count);
            skip = !VVp();
            if (!skip)
            {
                trailer.t(1, controlNumber);
            }
        }

        public abstract void VVW(XOI segment);

        /// <summary>
        /// Padding still needed: O() minus the value's length. A zero or negative result adds no
        /// padding, because t writes only for positive counts.
        /// </summary>
        public static int S(XYU field, String value)
        {
            int result = field.O() - value.Length;
            return result;
        }

        /// <summary>
        /// Writes a value according to the field type from Y(): 3 escapes and then right-pads with
        /// spaces, 1 appends unescaped and pads with spaces, 4 left-pads with zeros, and any other
        /// type appends as is. A null field only escapes.
        /// </summary>
        public static void J(XYU field, String value, XAD delimiters, System.Text.StringBuilder output)
        {
            if (field == null)
            {
                delimiters.x(value, output);
                return;
            }
            String text = value;
            switch (field.Y())
            {
                case 3:
                    delimiters.x(text, output);
                    t(S(field, value), ' ', output);
                    break;
                case 1:
                    output.Append(text);
                    t(S(field, value), ' ', output);
                    break;
                case 4:
                    // A leading '-' is written first and the zeros follow it. The zero count is
                    // S() + 1 because S counted the sign. With O() 5, "42" gives "00042", and
                    // "-12" gives '-' and three zeros before the text that XII.VH returns.
                    if (text.StartsWith("-", StringComparison.Ordinal))
                    {
                        output.Append('-');
                        text = XII.VH(text, 1);
                        t(S(field, value) + 1, '0', output);
                        output.Append(text);
                    }
                    else
                    {
                        t(S(field, value), '0', output);
                        output.Append(text);
                    }
                    break;
                default:
                    output.Append(text);
                    break;
            }
        }

        /// <summary>
        /// Appends padChar count times; a count of zero or less appends nothing.
        /// </summary>
        public static void t(int count, char padChar, System.Text.StringBuilder output)
        {
            while (count-- > 0)
            {
                output.Append(padChar);
            }
        }
    }

    /// <summary>
    /// Syntax whose tag slots are DXS, "", ST, SE, "", DXE. It owns one segment reader and two
    /// schemas that are built once at construction.
    /// </summary>
    sealed class XAq : XAO
    {
        public XAq()
        {
            InitTags();
            InitSchemas();
        }

        /// <summary>
        /// Reused for every header read; kX resets it with J() before each use.
        /// </summary>
        private XAU segmentReader = new XAU();

        private XSX headerSchema = new XSX();

        private XSX trailerSchema = new XSX();

        public override int VVg()
        {
            int result = 7;
            return result;
        }

        /// <summary>
        /// Defaults are '*' for elements, '~' for segments, '&gt;' for components and '^' for
        /// repetitions, with no release character. With these defaults XAD.x throws on any
        /// delimiter found inside a value.
        /// </summary>
        public override void VVo(XAD delimiters)
        {
            delimiters.R('*');
            delimiters.d('~');
            delimiters.e('>');
            delimiters.J('^');
            delimiters.x('\0');
        }

        /// <summary>
        /// Also calls e() on the reader, on top of the base reset.
        /// </summary>
        public override void VVo()
        {
            base.VVo();
            segmentReader.e();
        }

        /// <summary>
        /// The control number sits at position 3 of the header; VVW requires that position on DXS.
        /// </summary>
        public override String VVk(XOI segment)
        {
            String result = segment.M(3);
            return result;
        }

        /// <summary>
        /// There is no group level, so Ec receives an empty control number.
        /// </summary>
        public override String VVX(XOI segment)
        {
            String result = "";
            return result;
        }

        public override String VVI(XOI segment)
        {
            String result = segment.M(1);
            return result;
        }

        public override String VVh(XOI segment)
        {
            String result = segment.M(0);
            return result;
        }

        /// <summary>
        /// Validates a DXS segment; other tags pass untouched. It needs at least six elements, each
        /// defined value no longer than VTX(), DXS02 equal to "DX", and DXS06 equal to "P" or "T".
        /// </summary>
        public override void VVs(XOI segment)
        {
            XOV element;
            XYU field;
            String value, message, code;
            bool skip = !"DXS".Equals(segment.t());
            if (!skip)
            {
                skip = segment.S() >= 6;
                if (!skip)
                {
                    throw new AnX(1102, "Invalid segment: Missing elements in DXS or DXS too short.");
                }
                for (int index = 0; index < segment.S(); index++)
                {
                    element = segment.L(index);
                    field = (XYU)element.b();
                    skip = field == null;
                    if (!skip)
                    {
                        value = element.v();
                        // Only lengths above VTX() throw; the message reports the O() to VTX()
                        // range.
                        skip = value.Length <= field.VTX();
                        if (!skip)
                        {
                            Object[] parts = new Object[9];
                            parts[0] = "Value for field ";
                            parts[1] = ((XDt)field).Y();
                            parts[2] = " has length (";
                            parts[3] = value.Length;
                            parts[4] = ") outside of range [";
                            parts[5] = field.O();
                            parts[6] = ",";
                            parts[7] = field.VTX();
                            parts[8] = "].";
                            message = String.Concat(parts);
                            throw new AnX(1099, message);
                        }
                    }
                }

                // Indexes 1 and 5 are DXS02 and DXS06, because positions count from zero.
                code = segment.L(1).v();
                skip = code.Equals("DX");
                if (!skip)
                {
                    throw new AnX(1106, "DXS02 should be 'DX'.");
                }
                code = segment.L(5).v();
                skip = code.Equals("P") || code.Equals("T");
                if (!skip)
                {
                    throw new AnX(1107, "DXS06 should be 'P' or 'T'.");
                }
            }
        }

        public override bool VVh()
        {
            String version = this.VVA();
            int number;
            bool result;
            bool isEmpty = !XAH.x(version);
            if (!isEmpty)
            {
                result = false;
            }
            else
            {
                number = XAH.e(version);
                result = number >= 402;
            }
            return result;
        }

        /// <summary>
        /// Reads the DXS header line. The character after the tag becomes the element separator and
        /// the last character the segment terminator. For example, "DXS*...~" gives '*' and '~'. A
        /// text of exactly three characters makes text[3] throw IndexOutOfRangeException.
        /// </summary>
        public override XOI kX(XAS reader, String text)
        {
            char elementSeparator;
            XAD delimiters;
            char terminator;
            XSX schema;
            XOI segment;
            String version;
            XOI result;
            bool check = text.StartsWith("DXS", StringComparison.Ordinal);
            if (!check)
            {
                throw new AnX(1003, "Did not find DXS segment");
            }
            elementSeparator = text[3];
            delimiters = new XAD();
            terminator = text[text.Length - 1];
            // Works on a copy with component and repetition cleared. The instance's delimiters
            // change only through VVg after the read succeeds.
            delimiters.yX(e());
            delimiters.R(elementSeparator);
            delimiters.d(terminator);
            delimiters.e('\0');
            delimiters.J('\0');
            schema = VVp("DXS");
            // The calls run in this order: reset the reader, give it the delimiters and schema,
            // then the input, then VVW, and only then take the segment from x().
            segmentReader.J();
            segmentReader.J(delimiters);
            segmentReader.VVU(schema);
            segmentReader.O(reader, text);
            segmentReader.VVW();
            segment = segmentReader.x();
            // Element 2 sets the version only when it ends in "UCS". That suffix is cut through
            // XII.dE, then one trailing "0" is cut as well, and the rest is stored by VVA. Other
            // values leave the stored version unchanged.
            check = segment.S() < 2;
            if (!check)
            {
                version = segment.L(2).v();
                check = !version.EndsWith("UCS", StringComparison.Ordinal);
                if (!check)
                {
                    version = XII.dE(version, 0, version.Length - 3);
                    check = !version.EndsWith("0", StringComparison.Ordinal);
                    if (!check)
                    {
                        version = XII.dE(version, 0, version.Length - 1);
                    }
                    this.VVA(version);
                }
            }
            VVg(delimiters);
            result = segment;
            return result;
        }

        /// <summary>
        /// Only DXS and DXE have schemas. Any other tag, including the empty tag slots, gets null.
        /// </summary>
        public override XSX VVp(String tag)
        {
            XSX schema;
            bool other = !"DXS".Equals(tag);
            if (!other)
            {
                schema = headerSchema;
            }
            else
            {
                other = !"DXE".Equals(tag);
                if (!other)
                {
                    schema = trailerSchema;
                }
                else
                {
                    schema = null;
                }
            }
            return schema;
        }

        public override String VVN()
        {
            String result = "";
            return result;
        }

        public override void VVl(XOI segment)
        {
            segment.J(VVp("DXS"));
        }

        /// <summary>
        /// There is no group header in this syntax, so there is nothing to set.
        /// </summary>
        public override void VVy(XOI segment)
        {
        }

        /// <summary>
        /// Swaps fields 0 and 1 after the base fill. Field 0 then holds the control number and
        /// field 1 the count, matching DXE01 and DXE02 as DefineSegment defines them.
        /// </summary>
        public override void EW(XOI source, XOI trailer, int count)
        {
            base.EW(source, trailer, count);
            String first = trailer.M(0);
            trailer.t(0, trailer.M(1));
            trailer.t(1, first);
        }

        /// <summary>
        /// Uses the first schema of the set, or only the tag "ST" when there is no set, then puts
        /// the code in field 0.
        /// </summary>
        public override void Ey(XSS schemaSet, String code, XOI segment)
        {
            bool noSchema = schemaSet == null;
            if (!noSchema)
            {
                segment.J(schemaSet.w(0));
            }
            else
            {
                segment.a("ST");
            }
            segment.t(0, code);
        }

        /// <summary>
        /// Requires Q(3) on the X[0] tag and Q(1) on the X[2] tag; a failure throws the exception
        /// XAH.qA builds from segment.H(). Other tags pass.
        /// </summary>
        public override void VVW(XOI segment)
        {
            bool valid = !d(segment.t());
            if (!valid)
            {
                valid = segment.Q(3);
                if (!valid)
                {
                    throw XAH.qA(segment.H(), "Control Number");
                }
            }
            else
            {
                valid = !f(segment.t());
                if (!valid)
                {
                    valid = segment.Q(1);
                    if (!valid)
                    {
                        throw XAH.qA(segment.H(), "Control Number");
                    }
                }
            }
        }

        /// <summary>
        /// The AddElement arguments are name, type code, minimum length, maximum length, optional
        /// flag and description. A tag other than DXS or DXE gets only the K and G calls.
        /// </summary>
        private void DefineSegment(String tag, XSX schema)
        {
            schema.K(tag);
            schema.G(tag);
            bool other = !XAH.x(tag, "DXS");
            if (!other)
            {
                this.AddElement(schema, "DXS01", 3, 1, 10, false, "Communications ID");
                this.AddElement(schema, "DXS02", 1, 2, 2, false, "Functional Identifier Code");
                this.AddElement(schema, "DXS03", 3, 1, 12, false, "Version/Release/Industry Identifier Code");
                this.AddElement(schema, "DXS04", 0, 1, 5, false, "Transmission Control Number");
                this.AddElement(schema, "DXS05", 3, 1, 10, true, "Communications ID");
                this.AddElement(schema, "DXS06", 1, 1, 1, true, "Test Indicator");
            }
            else
            {
                other = !XAH.x(tag, "DXE");
                if (!other)
                {
                    this.AddElement(schema, "DXE01", 4, 1, 5, false, "Transmission Control Number");
                    this.AddElement(schema, "DXE02", 4, 1, 6, false, "Number of Transaction Sets Included");
                }
            }
        }

        private void AddElement(XSX schema, String name, int type, int minLength, int maxLength, bool optional, String description)
        {
            schema.O(name, type, minLength, maxLength, optional, description);
        }

        /// <summary>
        /// Slots 1 and 4 are empty, so no group header or trailer tag is defined.
        /// </summary>
        private void InitTags()
        {
            XAq target = this;
            String[] tags = new String[6];
            tags[0] = "DXS";
            tags[1] = "";
            tags[2] = "ST";
            tags[3] = "SE";
            tags[4] = "";
            tags[5] = "DXE";
            target.X = tags;
        }

        /// <summary>
        /// Each schema gets O() before its definitions. Nothing in this class rebuilds them later.
        /// </summary>
        private void InitSchemas()
        {
            headerSchema.O();
            trailerSchema.O();
            DefineSegment("DXS", headerSchema);
            DefineSegment("DXE", trailerSchema);
        }
    }

    /// <summary>
    /// Syntax with an optional UNA line and the UNB/UNZ, UNG/UNE and UNH/UNT tag pairs. It keeps
    /// one schema set for syntax versions below 4 and another for 4 and up, and rebuilds both when
    /// the extended mode flips.
    /// </summary>
    sealed class XAV : XAO
    {
        public XAV()
        {
            f("1");
            controllingAgency = "UN";
            // Clears the reader's XOA, as VVE does again later.
            segmentReader.x((XOA)null);
            InitTags();
            InitSchemas();
        }

        /// <summary>
        /// Numeric syntax version from f; a value below 4 makes VVp pick the V3 schemas.
        /// </summary>
        private int versionNumber;

        private String syntaxVersion;

        private String controllingAgency;

        private XAU segmentReader = new XAU();

        private XSX headerV3 = new XSX();

        private XSX groupHeaderV3 = new XSX();

        private XSX groupTrailerV3 = new XSX();

        private XSX trailerV3 = new XSX();

        private XSX headerV4 = new XSX();

        private XSX groupHeaderV4 = new XSX();

        private XSX groupTrailerV4 = new XSX();

        private XSX trailerV4 = new XSX();

        /// <summary>
        /// Resets the syntax version, then the base state, then clears the reader's XOA. Unlike
        /// VVo(), it leaves the controlling agency unchanged.
        /// </summary>
        public override void VVE()
        {
            f("1");
            base.VVE();
            segmentReader.x((XOA)null);
        }

        public override int VVg()
        {
            int result = 1;
            return result;
        }

        public String x()
        {
            String result = syntaxVersion;
            return result;
        }

        /// <summary>
        /// "X" maps to 4; any other text goes through XAH.e. This is the value VVp checks against
        /// 4.
        /// </summary>
        public void f(String version)
        {
            syntaxVersion = version;
            bool notX = !version.Equals("X");
            if (!notX)
            {
                versionNumber = 4;
            }
            else
            {
                versionNumber = XAH.e(version);
            }
        }

        public String J()
        {
            String result = controllingAgency;
            return result;
        }

        public void d(String agency)
        {
            controllingAgency = agency;
        }

        /// <summary>
        /// A space repetition character is changed to '\0' on the passed object itself before the
        /// copy. This undoes the space that RepetitionOrSpace writes into UNA.
        /// </summary>
        protected internal override void VVg(XAD delimiters)
        {
            SetRepetition(delimiters, delimiters.J());
            base.VVg(delimiters);
        }

        /// <summary>
        /// Schemas are rebuilt only on a real change. AddElement and AddComponent read w() to
        /// decide whether to attach extra data through XAY.v.
        /// </summary>
        public override void VVN(bool value)
        {
            bool unchanged = value == this.w();
            if (!unchanged)
            {
                base.VVN(value);
                InitSchemas();
            }
        }

        /// <summary>
        /// Defaults are '+' for elements, '\'' for segments, ':' for components, '*' for
        /// repetitions and '?' as release.
        /// </summary>
        public override void VVo(XAD delimiters)
        {
            delimiters.R('+');
            delimiters.d('\'');
            delimiters.e(':');
            delimiters.J('*');
            delimiters.x('?');
        }

        /// <summary>
        /// The interchange and group control numbers both sit at position 4, matching the Q(4)
        /// checks in VVW.
        /// </summary>
        public override String VVk(XOI segment)
        {
            String result = segment.M(4);
            return result;
        }

        public override String VVX(XOI segment)
        {
            String result = segment.M(4);
            return result;
        }

        /// <summary>
        /// The message control number is at position 0 of UNH.
        /// </summary>
        public override String VVI(XOI segment)
        {
            String result = segment.M(0);
            return result;
        }

        /// <summary>
        /// Reads element 1: its first component when it has components, otherwise its whole value
        /// through t().
        /// </summary>
        public override String VVh(XOI segment)
        {
            XOV element = segment.L(1);
            String result;
            bool noComponents = element.Ax() <= 0;
            if (!noComponents)
            {
                result = element.C(0).e();
            }
            else
            {
                result = element.t();
            }
            return result;
        }

        /// <summary>
        /// Unlike VVE, this also restores the agency "UN".
        /// </summary>
        public override void VVo()
        {
            f("1");
            controllingAgency = "UN";
            base.VVo();
            segmentReader.e();
        }

        /// <summary>
        /// Joins components 1 and 2 of UNH element 1 into the version; for example, components "M",
        /// "D" and "96A" give "D96A". With fewer than two components the version is left unchanged.
        /// </summary>
        public override void VVs(XOI segment)
        {
            XOV element;
            int count;
            XOD component;
            String version;
            bool skip = !"UNH".Equals(segment.t());
            if (!skip)
            {
                element = segment.L(1);
                count = element.Ax();
                skip = count < 2;
                if (!skip)
                {
                    component = element.C(1);
                    version = component.e();
                    skip = count < 3;
                    if (!skip)
                    {
                        component = element.C(2);
                        version += component.e();
                    }
                    this.VVA(version);
                }
            }
        }

        /// <summary>
        /// Each of the four tags chooses between two schemas by versionNumber. UNH, UNT and any
        /// other tag get null.
        /// </summary>
        public override XSX VVp(String tag)
        {
            XSX schema;
            bool other = !"UNB".Equals(tag);
            if (!other)
            {
                schema = versionNumber < 4 ? headerV3 : headerV4;
            }
            else
            {
                other = !"UNG".Equals(tag);
                if (!other)
                {
                    schema = versionNumber < 4 ? groupHeaderV3 : groupHeaderV4;
                }
                else
                {
                    other = !"UNE".Equals(tag);
                    if (!other)
                    {
                        schema = versionNumber < 4 ? groupTrailerV3 : groupTrailerV4;
                    }
                    else
                    {
                        other = !"UNZ".Equals(tag);
                        if (!other)
                        {
                            schema = versionNumber < 4 ? trailerV3 : trailerV4;
                        }
                        else
                        {
                            schema = null;
                        }
                    }
                }
            }
            return schema;
        }

        /// <summary>
        /// A UNA line only updates the delimiters, and callers get null for it. A segment comes
        /// back only from a UNB line.
        /// </summary>
        public override XOI kX(XAS reader, String text)
        {
            XOI result;
            bool noAdvice = !text.StartsWith("UNA", StringComparison.Ordinal);
            if (!noAdvice)
            {
                result = ReadServiceAdvice(reader, text);
            }
            else
            {
                result = this.ReadHeader(reader, text);
            }
            return result;
        }

        /// <summary>
        /// Builds the UNA line from the current delimiters in the order that i reads it back:
        /// component, element, '.', release, repetition (a space if unset), then the terminator
        /// when one is set. With the default delimiters the result is "UNA:+.?*'".
        /// </summary>
        public override String VVN()
        {
            XAD delimiters = base.e();
            String header;
            char terminator;
            String result;
            Object[] parts = new Object[6];
            parts[0] = "UNA";
            parts[1] = delimiters.e();
            parts[2] = delimiters.R();
            parts[3] = '.';
            parts[4] = delimiters.x();
            parts[5] = RepetitionOrSpace(delimiters);
            header = String.Concat(parts);
            terminator = delimiters.d();
            bool noTerminator = terminator == '\0';
            if (!noTerminator)
            {
                header = String.Concat(header, terminator);
            }
            result = header;
            return result;
        }

        public override void VVl(XOI segment)
        {
            segment.J(VVp("UNB"));
        }

        public override void VVy(XOI segment)
        {
            segment.J(VVp("UNG"));
        }

        public override void Ey(XSS schemaSet, String code, XOI segment)
        {
            String version;
            bool skip = schemaSet == null;
            if (!skip)
            {
                segment.J(schemaSet.w(0));
            }
            else
            {
                segment.a("UNH");
            }
            // Composite 1 takes the code, then two parts of the version cut through XII.dE at
            // characters 0 to 1 and 1 to 4, then the agency. A version shorter than 1 or 4
            // characters skips the matching part.
            segment.t(1, 0, code);
            version = this.VVA();
            skip = version == null || version.Length < 1;
            if (!skip)
            {
                segment.t(1, 1, XII.dE(version, 0, 1));
            }
            skip = version == null || version.Length < 4;
            if (!skip)
            {
                segment.t(1, 2, XII.dE(version, 1, 4));
            }
            segment.t(1, 3, J());
        }

        /// <summary>
        /// UNB and UNG need Q(4) and UNH needs Q(0); any other tag passes.
        /// </summary>
        public override void VVW(XOI segment)
        {
            bool valid = !base.d(segment.t());
            if (!valid)
            {
                valid = segment.Q(4);
                if (!valid)
                {
                    throw XAH.qA(segment.H(), "Control Number");
                }
            }
            else
            {
                valid = !x(segment.t());
                if (!valid)
                {
                    valid = segment.Q(4);
                    if (!valid)
                    {
                        throw XAH.qA(segment.H(), "Control Number");
                    }
                }
                else
                {
                    valid = !base.f(segment.t());
                    if (!valid)
                    {
                        valid = segment.Q(0);
                        if (!valid)
                        {
                            throw XAH.qA(segment.H(), "Control Number");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses directly into the instance's own XAD from base.e(). VVg then copies that object
        /// onto itself after the space check, and reader is not used.
        /// </summary>
        private XOI ReadServiceAdvice(XAS reader, String text)
        {
            XAD delimiters = base.e();
            i(text, delimiters);
            VVg(delimiters);
            XOI result = null;
            return result;
        }

        /// <summary>
        /// The character after the first component separator is applied as the syntax version by f
        /// before the UNB schema is fetched, so VVp already returns the matching V3 or V4 schema.
        /// For example, with ':' as component separator, "UNB+ABCD:3+..." sets version "3".
        /// </summary>
        private XOI ReadHeader(XAS reader, String text)
        {
            char separator;
            int position;
            XOI result;
            bool found = text.StartsWith("UNB", StringComparison.Ordinal);
            if (!found)
            {
                throw new AnX(1099, "Could not locate UNB segment. Make sure the Encoding set matches the document encoding.");
            }
            separator = base.e().e();
            position = text.IndexOf(separator);
            f(XII.dE(text, position + 1, position + 2));
            segmentReader.J();
            segmentReader.J(base.e());
            segmentReader.VVU(VVp("UNB"));
            segmentReader.O(reader, text);
            segmentReader.VVW();
            result = segmentReader.x();
            return result;
        }

        /// <summary>
        /// Runs the common definitions first and then appends version-4 components to UNB
        /// composites 0 to 2, so these follow the common ones. It also adjusts field 0 of composite
        /// 3 in both UNB and UNG with Q(8) and x(8).
        /// </summary>
        private void DefineVersion4Segment(String tag, XSX schema)
        {
            DefineCommonSegment(tag, schema);
            XDK composite;
            XYU field;
            bool other = !"UNB".Equals(tag);
            if (!other)
            {
                composite = schema.Q(0);
                this.AddComponent(composite, 1, 1, 6, true, "Service code list directory version number");
                this.AddComponent(composite, 3, 1, 3, true, "Character encoding, coded");
                composite = schema.Q(1);
                this.AddComponent(composite, 3, 1, 35, true, "Interchange sender internal identification");
                this.AddComponent(composite, 3, 1, 35, true, "Interchange sender internal sub-identification");
                composite = schema.Q(2);
                this.AddComponent(composite, 3, 1, 35, true, "Interchange recipient internal identification");
                this.AddComponent(composite, 3, 1, 35, true, "Interchange recipient internal sub-identification");
                composite = schema.Q(3);
                field = (XYU)composite.f(0);
                field.Q(8);
                field.x(8);
            }
            else
            {
                other = !"UNG".Equals(tag);
                if (!other)
                {
                    composite = schema.Q(3);
                    field = (XYU)composite.f(0);
                    field.Q(8);
                    field.x(8);
                }
            }
        }

        /// <summary>
        /// Adds one routing component each to the sender and recipient composites of UNB, and to no
        /// other tag.
        /// </summary>
        private void DefineVersion3Segment(String tag, XSX schema)
        {
            DefineCommonSegment(tag, schema);
            XDK composite;
            bool other = !"UNB".Equals(tag);
            if (!other)
            {
                composite = schema.Q(1);
                this.AddComponent(composite, 3, 1, 14, true, "Address for reverse routing");
                composite = schema.Q(2);
                this.AddComponent(composite, 3, 1, 14, true, "Routing address");
            }
        }

        /// <summary>
        /// schema.G(name, optional, description) opens a composite and schema.Q(index) fetches it.
        /// The indexes count every entry added, simple elements included: UNB6 is Q(5) because UNB5
        /// sits at index 4, so reordering entries shifts every later index.
        /// </summary>
        private void DefineCommonSegment(String tag, XSX schema)
        {
            schema.K(tag);
            schema.G(tag);
            XDK composite;
            bool other = !"UNB".Equals(tag);
            if (!other)
            {
                schema.G("UNB1", false, "SYNTAX IDENTIFIER");
                composite = schema.Q(0);
                this.AddComponent(composite, 1, 4, 4, false, "Syntax identifier");
                this.AddComponent(composite, 3, 1, 1, false, "Syntax version number");
                schema.G("UNB2", false, "INTERCHANGE SENDER");
                composite = schema.Q(1);
                this.AddComponent(composite, 3, 1, 35, false, "Interchange sender identification");
                this.AddComponent(composite, 3, 1, 4, true, "Identification code qualifier");
                schema.G("UNB3", false, "INTERCHANGE RECIPIENT");
                composite = schema.Q(2);
                this.AddComponent(composite, 3, 1, 35, false, "Interchange recipient identification");
                this.AddComponent(composite, 3, 1, 4, true, "Identification code qualifier");
                schema.G("UNB4", false, "DATE AND TIME OF PREPARATION");
                composite = schema.Q(3);
                this.AddComponent(composite, 5, 6, 6, false, "Date");
                this.AddComponent(composite, 6, 4, 4, false, "Time");
                AddElement(schema, "UNB5", 3, 1, 35, false, "Interchange control reference");
                schema.G("UNB6", true, "RECIPIENT'S REFERENCE/PASSWORD DETAILS");
                composite = schema.Q(5);
                this.AddComponent(composite, 3, 1, 14, true, "Recipient reference/password");
                this.AddComponent(composite, 3, 2, 2, true, "Recipient reference/password qualifier");
                AddElement(schema, "UNB7", 3, 1, 14, true, "Application reference");
                AddElement(schema, "UNB8", 3, 0, 1, true, "Processing priority code");
                AddElement(schema, "UNB9", 4, 0, 1, true, "Acknowledgement request");
                AddElement(schema, "UNB10", 3, 0, 35, true, "Interchange agreement identifier");
                AddElement(schema, "UNB11", 4, 0, 1, true, "Test indicator");
            }
            else
            {
                other = !"UNG".Equals(tag);
                if (!other)
                {
                    AddElement(schema, "UNG1", 3, 1, 6, false, "Message group identification");
                    schema.G("UNG2", false, "APPLICATION SENDER IDENTIFICATION");
                    composite = schema.Q(1);
                    this.AddComponent(composite, 3, 1, 35, false, "Application sender identification");
                    this.AddComponent(composite, 3, 1, 4, true, "Identification code qualifier");
                    schema.G("UNG3", false, "APPLICATION RECIPIENT IDENTIFICATION");
                    composite = schema.Q(2);
                    this.AddComponent(composite, 3, 1, 35, false, "Application recipient identification");
                    this.AddComponent(composite, 3, 1, 4, true, "Identification code qualifier");
                    schema.G("UNG4", false, "DATE AND TIME OF PREPARATION");
                    composite = schema.Q(3);
                    this.AddComponent(composite, 5, 6, 6, false, "Date");
                    this.AddComponent(composite, 6, 4, 4, false, "Time");
                    AddElement(schema, "UNG5", 3, 1, 14, false, "Group reference number");
                    AddElement(schema, "UNG6", 3, 1, 3, true, "Controlling agency, coded");
                    schema.G("UNG7", true, "MESSAGE VERSION");
                    composite = schema.Q(6);
                    this.AddComponent(composite, 3, 1, 3, false, "Message version number");
                    this.AddComponent(composite, 3, 1, 3, false, "Message release number");
                    this.AddComponent(composite, 3, 1, 6, true, "Association assigned code");
                    AddElement(schema, "UNG8", 3, 1, 14, true, "Application password");
                }
                else
                {
                    other = !"UNE".Equals(tag);
                    if (!other)
                    {
                        AddElement(schema, "UNE1", 4, 1, 6, false, "Group control count");
                        AddElement(schema, "UNE2", 3, 1, 14, false, "Group reference number");
                    }
                    else
                    {
                        other = !"UNZ".Equals(tag);
                        if (!other)
                        {
                            AddElement(schema, "UNZ1", 4, 1, 6, false, "Interchange control count");
                            AddElement(schema, "UNZ2", 3, 1, 14, false, "Interchange control reference");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In extended mode the element just added, fetched as entry K() - 1, also gets its
        /// description through XAY.v.
        /// </summary>
        private void AddElement(XSX schema, String name, int type, int minLength, int maxLength, bool optional, String description)
        {
            schema.O(name, type, minLength, maxLength, optional, description);
            bool skip = !this.w();
            if (!skip)
            {
                XAY.v(1, (XYU)schema.d(schema.K() - 1), description);
            }
        }

        /// <summary>
        /// Same as AddElement, but the last component is fetched as index w() - 1 of the composite.
        /// </summary>
        private void AddComponent(XDK composite, int type, int minLength, int maxLength, bool optional, String description)
        {
            composite.u(type, minLength, maxLength, optional, description);
            bool skip = !this.w();
            if (!skip)
            {
                XAY.v(1, (XYU)composite.f(composite.w() - 1), description);
            }
        }

        /// <summary>
        /// Slot X[3] (UNT) is used by jW, X[4] (UNE) by Ec and X[5] (UNZ) by EW.
        /// </summary>
        private void InitTags()
        {
            XAV target = this;
            String[] tags = new String[6];
            tags[0] = "UNB";
            tags[1] = "UNG";
            tags[2] = "UNH";
            tags[3] = "UNT";
            tags[4] = "UNE";
            tags[5] = "UNZ";
            target.X = tags;
        }

        /// <summary>
        /// All eight schemas get O() before being defined again; VVN calls this method again
        /// whenever the mode changes.
        /// </summary>
        private void InitSchemas()
        {
            headerV3.O();
            groupHeaderV3.O();
            groupTrailerV3.O();
            trailerV3.O();
            headerV4.O();
            groupHeaderV4.O();
            groupTrailerV4.O();
            trailerV4.O();
            this.DefineVersion3Segment("UNB", headerV3);
            this.DefineVersion3Segment("UNG", groupHeaderV3);
            this.DefineVersion3Segment("UNE", groupTrailerV3);
            this.DefineVersion3Segment("UNZ", trailerV3);
            DefineVersion4Segment("UNB", headerV4);
            DefineVersion4Segment("UNG", groupHeaderV4);
            DefineVersion4Segment("UNE", groupTrailerV4);
            DefineVersion4Segment("UNZ", trailerV4);
        }

        /// <summary>
        /// UNA needs a character in that position, so an unset repetition separator is written as a
        /// space.
        /// </summary>
        private static char RepetitionOrSpace(XAD delimiters)
        {
            char result = delimiters.J() == 0 ? ' ' : delimiters.J();
            return result;
        }

        /// <summary>
        /// A space is read as "no repetition separator" and stored as '\0'.
        /// </summary>
        private static void SetRepetition(XAD delimiters, char value)
        {
            bool isSpace = value == ' ';
            if (!isSpace)
            {
                delimiters.J(value);
            }
            else
            {
                delimiters.J('\0');
            }
        }

        /// <summary>
        /// Reads a UNA line by position: 3 is the component separator, 4 the element separator, 5
        /// is skipped, 6 the release, 7 the repetition and 8 the terminator. A missing position 8,
        /// or a CR or LF there, leaves the terminator at '\0', so XAD.qx then treats line ends as
        /// segment ends. For example, "UNA:+.? '" gives ':', '+', '?', no repetition and '\''. Text
        /// shorter than eight characters throws IndexOutOfRangeException.
        /// </summary>
        public static void i(String text, XAD delimiters)
        {
            int position = 3;
            delimiters.e(text[position++]);
            delimiters.R(text[position++]);
            position++;
            delimiters.x(text[position++]);
            SetRepetition(delimiters, text[position++]);
            char terminator = '\0';
            bool atEnd = text.Length <= position;
            if (!atEnd)
            {
                terminator = text[position];
                atEnd = terminator != '\r' && !(terminator == '\n');
                if (!atEnd)
                {
                    terminator = '\0';
                }
            }
            delimiters.d(terminator);
        }
    }
}
