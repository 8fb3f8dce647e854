namespace dlo220J
{
    internal sealed class InTargetList : ListNode
    {
        private int[] groupSizes;

        public InTargetList(ExpressionNode c) : base("IN(targets)", c, true)
        {

        }

        /// <summary>
        /// Returns one expression per target only when every target is a ColumnValue whose table alias
        /// matches c's alias; the first mismatch makes the whole result null, never a partial
        /// array.
        /// </summary>
        public EvdeFen.Sql.SqlExpression[] V(EvdeFen.Sql.SqlTable c)
        {
            var expressions = new EvdeFen.Sql.SqlExpression[FQ()];
            var index = 0;

            using( var items = C() ){
                while( items.MoveNext() ){
                    var item = items.Current;

                    if( (item is ColumnValue) == false || EvaluatorStringComparer.C(((ColumnValue)item).dK().GetAlias(), c.GetAlias()) == false ){
                        return null;
                    }

                    expressions[index++] = ((ColumnValue)item).dz();
                }
            }

            return expressions;
        }

        public override bool Ud()
        {
            var result = true;

            return result;
        }

        /// <summary>
        /// True only when this node has a parent chain and its outermost ancestor reports true; a
        /// node with no parent returns false.
        /// </summary>
        public override bool UL()
        {
            ExpressionNode root = this;

            while( root.Uj() != null ){
                root = root.Uj();
            }

            if( !ReferenceEquals(root, this) && root.UL() == true ){
                return true;
            }

            return false;
        }

        public override bool Uy()
        {
            using( var children = UF().C() ){
                while( children.MoveNext() ){
                    var child = children.Current;

                    if( child.Uy() == true ){
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// With more than one target, grouping uses groupSizes, so Y must have run first or FixedValueGrouping
        /// receives null.
        /// </summary>
        public override ValueGrouping Un(bool c)
        {
            return FQ() > 1 ? new FixedValueGrouping(groupSizes) : base.Un(c);
        }

        /// <summary>
        /// Puts every target in its own group: three targets give sizes {1, 1, 1}.
        /// </summary>
        public void Y()
        {
            this.groupSizes = new int[FQ()];

            var index = 0;

            while( index < FQ() ){
                this.groupSizes[index] = 1;
                index++;
            }
        }
    }
}
