/*
 * Runs the client-credentials token request in Imb with this call's input.
 */
namespace bp220M
{


    internal class Imc : Ts
    {
        public void qT(mxI context)
        {
            context.sr(new Imb(), context.HD());
        }

        public string qX()
        {
            string result = null;
            return result;
        }
    }
}
