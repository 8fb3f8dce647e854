using EvdeFen.Sql;

namespace djo250e
{
    internal class GGy : Vx
    {
        public string Ir()
        {
            return "";
        }

        public void sC(QOP input)
        {
            string handle = input.bj("handle");
            bool flag = wI.jY(handle);
            if (flag)
            {
                throw yw.N(new ErrorRecord(ErrorSource.DATA_SOURCE, "Handle required by Close operation"));
            }

            GGP.c(handle);
        }
    }
}
