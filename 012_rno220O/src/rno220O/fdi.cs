/*
 * Declares fdi's shared static XZt and per-instance XZt fields.
 */
namespace rno220O
{
    internal partial class fdi
    {
        private static XZt<string, XZt<string, string>> A;

        private XZt<string, string> ezj = new XZt<string, string>();

        /// <summary>
        /// Private, so only code inside fdi can create instances.
        /// </summary>
        private fdi()
        {
        }
    }
}
