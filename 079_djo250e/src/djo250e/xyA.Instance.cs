namespace djo250e
{
    internal sealed partial class xyA : jhV
    {
        public xyA()
        {
        }

        /// <summary>
        /// Shared instance built with the empty constructor when the type initializes.
        /// </summary>
        public static xyA K = new xyA();
    }
}
