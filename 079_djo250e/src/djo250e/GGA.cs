namespace djo250e
{
    internal sealed class GGA : jjA
    {
        public void oW(QnF a)
        {
        }
    }
}
