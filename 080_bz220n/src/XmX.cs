/*
 * Sorted map from aWr keys to one shared marker object, used as a set that is itself an aWr. B
 * adds a value only when bN does not find it, and keys are ordered by Jl.
 */
using System.Collections;
using System.Collections.Generic;
namespace bz220n
{
internal class XmX : aZd<aWr, object>, aWr {
    private int kind;
    private XaU context;
    public XmX(int kind, XaU context) : base (new XmX.Jl(context)) {
        this.kind = kind;
        this.context = context;
    }
    public virtual bool bN(aWr value) {
        // For kind 16, a value whose Aw is false is turned into a new aWV through the context
        // before the lookup.
        if (kind == 16 && !value.Aw()) {
            value = new aWV(context.bs(false).vG(value.Ao()));
        }
        return ContainsKey(value);
    }
    public void B(aWr value) {
        if (!bN(value)) {
            sv ( value, marker);
        }
    }
    public object Ao() {
        return null;
    }
    public void AD(object value) {
    }
    public void AQ(object value) {
    }
    public bool Aw() {
        return x() == 0;
    }
    public int tC(aWr other, XaU comparisonContext) {
        return 0;
    }
    public int Az () {
        return aWU.BH.P.G ();
    }
    public int Dv () {
        return -99;
    }
    private static object marker = new object();
    public sealed class Jl : IComparer<aWr> {
        private XaU context;
        public Jl(XaU context) {
            this.context = context;
        }
        public int Compare(aWr left, aWr right) {
            // Values whose Aw is true sort before all others and compare equal to each other; two
            // other values are ordered by left.tC. For example, left Aw true and right false gives
            // -2147483647.
            return left.Aw() ? right.Aw()? 0: -2147483647: right.Aw() ? int.MaxValue : left.tC( right, context);
        }
    }
}
internal sealed class XmC : XmX {
    public XmC(XaU context) : base (-99, context) {
    }
    /// <summary>
    /// Built with kind -99, and looks values up unchanged.
    /// </summary>
    public override bool bN(aWr value) {
        return ContainsKey(value);
    }
}
}
