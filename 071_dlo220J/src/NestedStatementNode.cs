using System;

namespace dlo220J
{
    internal abstract class NestedStatementNode<PSD> : StatementTreeNodeBase<PSD>
    {
        private QDH<IStatementTreeNode<PSD>> children;
        private EvdeFen.Sql.SqlStatement statement;
        private PSD owner;

        protected NestedStatementNode(PSD a, EvdeFen.Sql.SqlStatement b, IStatementTreeNode<PSD> c) : base(c)
        {
            children = new QDH<IStatementTreeNode<PSD>>();
            statement = b;
            owner = a;
        }

        private EvdeFen.Sql.SqlTable GetStatementTable()
        {
            return tO(H());
        }

        protected PSD A()
        {
            return owner;
        }

        public QDH<IStatementTreeNode<PSD>> l()
        {
            return children;
        }

        public EvdeFen.Sql.SqlStatement H()
        {
            return statement;
        }

        protected int f()
        {
            // Counts ancestors through Lp(): a root returns 0, a child of the root returns 1.
            var depth = 0;
            var parent = this.Lp();

            while( parent != null ){
                parent = parent.Lp();
                depth++;
            }

            return depth;
        }

        protected void m()
        {
            try{
                tW(children);
            }catch( System.Exception ){}
        }

        protected virtual void tW(QDH<IStatementTreeNode<PSD>> a)
        {
            a.Clear();
        }

        protected override void Lv<o>(IStatementTreeVisitor<o, PSD> a)
        {
            // Children are visited before vy is called for this node, so a visitor sees the
            // innermost statements first.
            foreach( IStatementTreeNode<PSD> r in l() )
            {
                r.LS<o>(a);
            }

            a.vy(this, this.A());
        }

        public void I(EvaluationState a)
        {
            V(a);
            // The depth passed here starts at 0, not at f(), so jR levels are relative to this
            // node.
            VisitChildren(0, a);
            a.UX( true );
        }

        public void V(EvaluationState a)
        {
            QDH<EvdeFen.Sql.SqlTable> c = vz(a, H());
            a.vU(this.f(), c);
        }

        /// <summary>
        /// Depth-first post-order: nested NestedStatementNode children run jR at a + 1 before this request runs jR
        /// at a; other child types are skipped.
        /// </summary>
        private void VisitChildren(int a, EvaluationState b)
        {
            using( var items = l().C() ){
                while(items.MoveNext()){
                    var child = items.Current;

                    if( child is NestedStatementNode<PSD> ){
                        ((NestedStatementNode<PSD>)child).VisitChildren( a + 1, b );
                    }
                }
            }

            jR(a, b);
        }

        protected virtual QDH<EvdeFen.Sql.SqlTable> vz(EvaluationState a, EvdeFen.Sql.SqlStatement b)
        {
            // Holds at most one table: the one tO finds on the statement, or none when tO returns
            // null.
            var c = new QDH<EvdeFen.Sql.SqlTable>();
            var d = GetStatementTable();

            if( d != null ){
                c.Add( d );
            }

            return c;
        }

        protected virtual EvdeFen.Sql.SqlTable tO(EvdeFen.Sql.SqlStatement a)
        {
            EvdeFen.Sql.SqlTable b = a.GetTable();
            return b;
        }

        protected abstract void jR(int p0, EvaluationState p1);
    }
}
