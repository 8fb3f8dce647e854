using System.Threading.Tasks;

namespace Syrilix.Common
{
    /// <summary>
    /// Task helpers.
    /// </summary>
    public static class TaskExtender
    {
        /// <summary>
        /// A task that has already completed, for methods that return a Task but have nothing to wait for.
        /// </summary>
        public static Task Void => Task.FromResult(true);
    }
}
