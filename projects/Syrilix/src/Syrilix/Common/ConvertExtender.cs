/*
 * Forwards both conversion forms to ExtendedConvert so any object can use extension syntax;
 * results and exceptions are ExtendedConvert's own.
 */
using System;

namespace Syrilix.Common
{
    /// <summary>
    /// ExtendedConvert in extension form.
    /// </summary>
    public static class ConvertExtender
    {
        public static T Convert<T>(this object input)
        {
            return ExtendedConvert.Convert<T>(input);
        }

        public static object Convert(this object input, Type type)
        {
            return ExtendedConvert.Convert(input, type);
        }
    }
}
