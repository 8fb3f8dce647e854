namespace djo250e
{
    internal sealed class DiscardRowHandler : IRowHandler
    {
        public void oW(NamedValues a)
        {
        }
    }
}
