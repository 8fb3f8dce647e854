/*
 * Defines an abstract tree node that holds a SQL statement, a context value and a list of child
 * nodes, and whose depth is found by walking the lo() parent chain. B drives the setup in a fixed
 * order: M registers this node's tables under its depth, Prepare then recurses through child nodes
 * of the same kind and calls mr children-first, and finally state.uD(true) is set. The visitor
 * pass rF is also children-first: each child is visited before visitor.mw is called for this node.
 */
namespace rro220s {
    using System;
    using EvdeFen.Sql;
    
    internal abstract class Dsc<TContext> : Dhu<TContext> {
        
        /// <summary>
        /// Child nodes, returned by G; cleared through L and lr.
        /// </summary>
        private huY<Dhw<TContext>> children;
        
        private SqlStatement statement;
        
        private TContext context;
        
        protected Dsc(TContext context, SqlStatement statement, Dhw<TContext> parent) : 
                base(parent) {
            this.children = new huY<Dhw<TContext>>();
            this.statement = statement;
            this.context = context;
        }
        
        private SqlTable GetStatementTable() {
            // Asks ll for the table of this node's own statement; subclasses can override ll to
            // pick a different table.
            SqlTable table = this.ll(this.d());
            return table;
        }
        
        protected TContext M() {
            TContext result = this.context;
            return result;
        }
        
        public huY<Dhw<TContext>> G() {
            huY<Dhw<TContext>> result = this.children;
            return result;
        }
        
        public SqlStatement d() {
            SqlStatement result = this.statement;
            return result;
        }
        
        /// <summary>
        /// Counts the ancestors reached through lo(): a node whose lo() is null has depth 0, and
        /// its grandchild has depth 2.
        /// </summary>
        protected int n() {
            int depth = 0;
            Dhw<TContext> ancestor = this.lo();
            while (ancestor != null) {
                ancestor = ancestor.lo();
                depth = (depth + 1);
            }
            return depth;
        }
        
        /// <summary>
        /// Any exception thrown by lr, including one from an override, is caught and discarded
        /// here, so L never throws.
        /// </summary>
        protected void L() {
            try {
                this.lr(this.children);
            }
            catch (System.Exception) {
            }
        }
        
        protected virtual void lr(huY<Dhw<TContext>> nodes) {
            nodes.Clear();
        }
        
        /// <summary>
        /// The enumerator is disposed in the finally block even if a child's rN throws, and
        /// visitor.mw runs only after every child has been visited.
        /// </summary>
        protected override void rF<TItem>(DDF<TItem, TContext> visitor) {
            Doh<Dhw<TContext>> enumerator = this.G().U();
            try {
                while (enumerator.MoveNext()) {
                    Dhw<TContext> child = enumerator.Current;
                    child.rN<TItem>(visitor);
                }
            }
            finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            visitor.mw(this, this.M());
        }
        
        /// <summary>
        /// M must run before Prepare, so that state already holds the tables for this depth when
        /// the mr calls begin.
        /// </summary>
        public void B(hzt state) {
            this.M(state);
            this.Prepare(0, state);
            state.uD(true);
        }
        
        public void M(hzt state) {
            huY<SqlTable> tables = this.mu(state, this.d());
            // The tables are recorded under this node's depth, not under the level number that
            // Prepare passes down.
            state.sx(this.n(), tables);
        }
        
        /// <summary>
        /// The level counts from 0 at the node where B was called, not from the tree root. Children
        /// that are not Dsc nodes are skipped. For a root with one child, mr(1) runs on the child
        /// before mr(0) runs on the root.
        /// </summary>
        private void Prepare(int level, hzt state) {
            Doh<Dhw<TContext>> enumerator = this.G().U();
            try {
                while (enumerator.MoveNext()) {
                    Dhw<TContext> child = enumerator.Current;
                    if (child is Dsc<TContext>) {
                        ((Dsc<TContext>)(child)).Prepare((level + 1), state);
                    }
                }
            }
            finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            this.mr(level, state);
        }
        
        /// <summary>
        /// The default returns a list of zero or one tables; it stays empty when ll gives null.
        /// </summary>
        protected virtual huY<SqlTable> mu(hzt state, SqlStatement sqlStatement) {
            huY<SqlTable> tables = new huY<SqlTable>();
            SqlTable table = this.GetStatementTable();
            if (table != null) {
                tables.Add(table);
            }
            return tables;
        }
        
        protected virtual SqlTable ll(SqlStatement sqlStatement) {
            SqlTable table = sqlStatement.GetTable();
            return table;
        }
        
        protected abstract void mr(int level, hzt state);
    }
}
