using EvdeFen.Sql;

namespace djo250e
{
    internal class DomCloseOperation : IOperation
    {
        public string Ir()
        {
            return "";
        }

        public void sC(OperationContext input)
        {
            string handle = input.bj("handle");
            bool flag = TextUtil.jY(handle);
            if (flag)
            {
                throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "Handle required by Close operation"));
            }

            DomHandleStore.c(handle);
        }
    }
}
