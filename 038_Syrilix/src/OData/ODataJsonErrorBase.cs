/*
 * Base for parsed OData error payloads: subclasses supply the full message, original stack trace
 * and original type, and all share Code.
 */
using Syrilix.Common;

namespace Syrilix.OData
{
    internal abstract class ODataJsonErrorBase
    {
        public abstract string GetFullMessage();

        public abstract string GetOriginalStackTrace();

        public abstract string GetOriginalType();

        public string Code { get; set; }
    }
}
