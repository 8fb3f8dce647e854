/*
 * Part of nie, with one static vzS field shared by every instance.
 */
namespace rqo220f {
    internal partial class nie {
        private static vzS<string, vzS<string, string>> sharedCache;
        private vzS<string, string> values = new vzS<string, string>();
        /// <summary>
        /// Private, so only code inside nie can create instances.
        /// </summary>
        private nie() {
        }
    }
}
