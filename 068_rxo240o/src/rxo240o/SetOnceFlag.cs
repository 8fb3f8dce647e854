namespace rxo240o
{
    /// <summary>
    /// A flag that can be set once and then read, for example from another thread.
    /// </summary>
    internal class SetOnceFlag
    {
        /// <summary>
        /// Marked volatile so that a flag set on one thread is seen by reads on other threads.
        /// </summary>
        volatile bool flag = false;
        public SetOnceFlag() { }

        public bool k()
        {
            return flag;
        }

        public void t()
        {
            flag = true;
        } 
    }
}
