/*
 * Adds a private string array field to partial class xyA, derived from jhV.
 */
namespace djo250e
{
    internal sealed partial class xyA : jhV
    {
        /// <summary>
        /// No initializer, so this stays null until assigned.
        /// </summary>
        private string[] J;
    }
}
