namespace bs220P
{
    internal class KKt : eD
    {

        /// <summary>
        /// Always null.
        /// </summary>
        public string GQ() { return null; }

    }
}
