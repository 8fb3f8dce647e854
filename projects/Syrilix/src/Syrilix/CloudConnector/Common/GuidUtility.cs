using System;

namespace Syrilix.CloudConnector.Common
{
    /// <summary>Reads GUIDs from text that may or may not be one.</summary>
    public static class GuidUtility
    {
        /// <summary>True when the text is a GUID in any of its usual forms (with or without braces or dashes).</summary>
        public static bool TryParse(string text, out Guid guid)
        {
            return Guid.TryParse(text, out guid);
        }
    }
}
