/*
 * Exception for a value-store lookup that has no entry and no default; ValueName keeps the missing
 * name alongside the formatted message.
 */
using System;

namespace Syrilix.Web
{
    internal class MissingValueStoreEntryException : Exception
    {
        public string ValueName { get; set; }

        public MissingValueStoreEntryException(string valueName)
            : base(string.Format("A value with name '{0}' does not exist and no default value has been defined!", valueName))
        {
            this.ValueName = valueName;
        }
    }
}
