/*
 * Holds a set of evaluator values as keys of the base map, each paired with one shared marker
 * object, and acts as a value itself. Lookups for kind 16 first convert any value that is not Aw
 * through the context into a PlainValue, so different forms of one value match. XmC uses kind -99
 * and looks values up as given.
 */
using System.Collections;
using System.Collections.Generic;
namespace bz220n
{
internal class ValueSet : aZd<IEvaluatorValue, object>, IEvaluatorValue {
    private int kind;
    private EvaluationContext context;
    public ValueSet(int kind, EvaluationContext context) : base (new ValueSet.Jl(context)) {
        this.kind = kind;
        this.context = context;
    }
    public virtual bool bN(IEvaluatorValue value) {
        if (kind == 16 && !value.Aw()) {
            // Only kind 16 converts, so other kinds compare the value as passed.
            value = new PlainValue(context.bs(false).vG(value.Ao()));
        }
        return ContainsKey(value);
    }
    public void B(IEvaluatorValue value) {
        if (!bN(value)) {
            // Adds the value only when bN does not find it, so with kind 16 the stored key is the
            // original value, not the converted one.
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
        // Empty when x() returns 0.
        return x() == 0;
    }
    public int tC(IEvaluatorValue other, EvaluationContext comparisonContext) {
        return 0;
    }
    public int Az () {
        return aWU.BH.P.G ();
    }
    public int Dv () {
        return -99;
    }
    private static object marker = new object();
    public sealed class Jl : IComparer<IEvaluatorValue> {
        private EvaluationContext context;
        public Jl(EvaluationContext context) {
            this.context = context;
        }
        public int Compare(IEvaluatorValue left, IEvaluatorValue right) {
            // Values with Aw true sort before all others. Two such values compare equal, one on
            // the left gives -2147483647, and one on the right gives int.MaxValue. Otherwise the
            // result comes from tC.
            return left.Aw() ? right.Aw()? 0: -2147483647: right.Aw() ? int.MaxValue : left.tC( right, context);
        }
    }
}
internal sealed class XmC : ValueSet {
    public XmC(EvaluationContext context) : base (-99, context) {
    }
    public override bool bN(IEvaluatorValue value) {
        return ContainsKey(value);
    }
}
}
