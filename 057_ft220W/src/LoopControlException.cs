/*
 * A ScriptException with the fixed code "mirorel:break", thrown by ContinueKeyword.oY.
 */
namespace ft220W
{
    internal sealed class LoopControlException : ScriptException
    {
        public LoopControlException(TXs element) : base("mirorel:break", "mirorel:break can only be used within a loop or call.", element)
        {
        }
    }
}
