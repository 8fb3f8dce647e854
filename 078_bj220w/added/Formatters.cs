using System;

namespace bj220w {
    /// <summary>
    /// A SQL function the part formats itself: ck describes it (the function's info document).
    /// </summary>
    internal interface IFunctionInfo {
        string ck();
    }

    /// <summary>
    /// The base of the part's SQL functions: cM gives the function's value for its arguments (as text).
    /// </summary>
    internal abstract class FunctionBase {
        public abstract string cM(string[] args);
    }

    /// <summary>
    /// The base of the functions that give the current time stamp (GETDATE, SYSDATETIME): their value is the
    /// local date and time now.
    /// </summary>
    internal abstract class CurrentTimestampFunctionBase : FunctionBase {
        public abstract string ck();

        public override string cM(string[] args) {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
    }
}
