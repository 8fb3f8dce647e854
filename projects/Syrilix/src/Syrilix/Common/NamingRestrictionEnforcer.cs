using System.Linq;
using Syrilix.NamingEnforcing;

namespace Syrilix.Common
{
    /// <summary>
    /// Applies the naming rules of a target system to paths: every folder segment goes through the folder
    /// rules, the last segment of a file path through the file rules; unescaping reverses the replacements.
    /// Empty leaves every path as it is.
    /// </summary>
    public class NamingRestrictionEnforcer
    {
        public static readonly NamingRestrictionEnforcer Empty = new NamingRestrictionEnforcer('/', null, null);

        private readonly char _separator;
        private readonly RestrictionEnforcer _folderEnforcer;
        private readonly RestrictionEnforcer _fileEnforcer;

        protected NamingRestrictionEnforcer(char separator, RestrictionEnforcer folderEnforcer, RestrictionEnforcer fileEnforcer)
        {
            _separator = separator;
            _folderEnforcer = folderEnforcer;
            _fileEnforcer = fileEnforcer;
        }

        public string EnforceFolder(string path) => Apply(path, _folderEnforcer, _folderEnforcer, false);

        public string EnforceFile(string path) => Apply(path, _folderEnforcer, _fileEnforcer, false);

        public string UnescapeFolder(string path) => Apply(path, _folderEnforcer, _folderEnforcer, true);

        public string UnescapeFile(string path) => Apply(path, _folderEnforcer, _fileEnforcer, true);

        private string Apply(string path, RestrictionEnforcer folderEnforcer, RestrictionEnforcer lastEnforcer, bool unescape)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            var segments = path.Split(_separator);
            var last = segments.Length - 1;
            return string.Join(_separator.ToString(), segments.Select((segment, index) =>
            {
                var enforcer = index == last ? lastEnforcer : folderEnforcer;
                if (enforcer == null || segment.Length == 0)
                    return segment;
                return unescape ? enforcer.Unescape(segment) : enforcer.Enforce(segment);
            }));
        }
    }
}
