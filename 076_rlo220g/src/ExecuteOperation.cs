/*
 * Overrides the two row hooks, passing each row to jZT.W from cq and to jZT.k from cn.
 */
namespace rlo220g {
    internal class ExecuteOperation : ExecuteOperationBase {
        protected internal override void cq(jcx row) {
            jZT.W(row);
        }
        protected internal override void cn(jcx row) {
            jZT.k(row);
        }
    }
}
