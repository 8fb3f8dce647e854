/*
 * Routes a query either to the aggregate-file reader or to a named provider operation.
 * FileFormatSettings.F is built from context, cyy and g.rn(). When its r flag is set, any
 * statement other than SELECT throws error "500" and AggregateSelectOperation runs on cyy.
 * Otherwise the call goes to "MELMETRO.CSVPROVIDEROPS." followed by cyy's Operation attribute.
 */
using EvdeFen.Sql;
using MelmeTro;

namespace dwo220E
{
    class OperationRouter : FileOperationBase, MIRORELOperation
    {
        public void Exec(MIRORELContext context)
        {
            a(context);
            FileFormatSettings aggregate = FileFormatSettings.F(context, cyy, g.rn());
            if (aggregate.r)
            {
                if (y.GetStatementType() != StatementType.SELECT)
                {
                    throw OperationErrors.E("500", "Invalid Query type with AggregateFile mode, only SELECT queries are supported.");
                }
                context.Call(new AggregateSelectOperation(), cyy);
            }
            else
            {
                context.Call("MELMETRO.CSVPROVIDEROPS." + cyy.GetAttr("Operation"), cyy);
            }
        }
        public string Info()
        {
            string result = null;
            return result;
        }
    }
}
