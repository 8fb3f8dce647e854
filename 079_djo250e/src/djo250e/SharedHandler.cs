namespace djo250e
{
    internal sealed partial class SharedHandler : jhV
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SharedHandler()
        {
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static SharedHandler Instance = new SharedHandler();
    }
}
