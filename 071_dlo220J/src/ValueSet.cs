/*
 * Keeps a sorted, duplicate-free set of evaluator values ordered by ValueComparer, and can itself
 * stand in as an evaluator value. For kind 16, values whose UW() is false are converted through
 * the context and rewrapped as PlainValue both when V adds them and when tc probes them, so stored
 * and probed values share one form.
 */
using System.Collections.Generic;

namespace dlo220J
{
    internal class ValueSet : PJf<IEvaluatorValue, object>, IEvaluatorValue
    {
        private static object Marker = new object();
        private int kind;
        private EvaluationContext context;

        public ValueSet(int a, EvaluationContext b) : base(new ValueComparer(b))
        {
            this.kind = a;
            this.context = b;
        }

        public virtual bool tc(IEvaluatorValue a)
        {
            if( kind == 16 && a.UW() == false ){
                a = new PlainValue(context.Lp(false).aY(a.Uc()));
            }

            return ContainsKey( a );
        }

        public void V(IEvaluatorValue a)
        {
            if( kind == 16 && a.UW() == false ){
                a = new PlainValue(context.Lp(false).aY(a.Uc()));
            }
            if( !ContainsKey( a ) )
            {
                // Every key maps to the one shared Marker; only the keys matter.
                vg( a, Marker );
            }
        }

        public object Uc()
        {
            return null;
        }

        public void FQ(object a)
        {
            
        }

        public void FX(object a)
        {
            
        }

        public bool UW()
        {
            return (this.f() == 0);
        }

        public int SK(IEvaluatorValue a, EvaluationContext b)
        {
            return 0;
        }

        public int UO()
        {
            return TypedValue.ValueKind.P.k();
        }

        public int US()
        {
            return -99;
        }

        public sealed class ValueComparer : IComparer<IEvaluatorValue>
        {
            private EvaluationContext context;

            public ValueComparer(EvaluationContext a)
            {
                context = a;
            }

            public int Compare(IEvaluatorValue a, IEvaluatorValue b)
            {
                // Values whose UW() is true compare equal to each other and below all others, e.g.
                // a UW value against a non-UW one gives -int.MaxValue; only two non-UW values
                // reach SK.
                return a.UW() ? b.UW() ? 0 : -int.MaxValue
            					  : b.UW() ? int.MaxValue : a.SK(b, context);
            }
        }
    }

    internal sealed class ExactValueSet : ValueSet
    {
        public ExactValueSet(EvaluationContext a) : base(-99, a)
        {

        }

        public override bool tc(IEvaluatorValue a)
        {
            // With kind -99, V never converts either, so inserts and lookups use values as given.
            return ContainsKey( a );
        }
    }
}
