/*
 * A value-store action that throws an exception with Message unless
 * ValueStoreActionHelper.ConditionIsTrue accepts its Condition.
 */
using System;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class ThrowAction : IValueStoreAction
    {
        public string Condition { get; set; }
        public string Message { get; set; }

        public void Execute(IValueStore valueStore)
        {
            ErrorHandling.CheckForNull("valueStore", valueStore);

            if (ValueStoreActionHelper.ConditionIsTrue(Condition))
            {
                return;
            }

            throw ErrorHandling.CreateException(Message);
        }
    }

    internal static class ValueStoreActionHelper
    {
        /// <summary>
        /// An empty string means true and null means false. Any other string counts as true only if
        /// it starts with "!" and has more text after it, so "!x" is true while "!" and "x" are
        /// false.
        /// </summary>
        public static bool ConditionIsTrue(string condition)
        {
            if (condition == null)
            {
                return false;
            }
            if (condition == string.Empty)
            {
                return true;
            }
            if (condition.StartsWith("!") && condition.Length > 1)
            {
                return true;
            }
            return false;
        }
    }
}
