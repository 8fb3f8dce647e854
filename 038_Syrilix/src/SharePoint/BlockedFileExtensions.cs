/*
 * Decides, per file extension, whether uploads are treated as blocked. The extension "cer" is
 * always blocked, and any other extension becomes blocked after more than four recorded
 * rejections, unless it is in the never-blocked list given at construction. RegisterRejection
 * counts rejections, while Unblock drops the count. Extensions are lower-cased before every
 * lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    internal class BlockedFileExtensions
    {
        private readonly IEnumerable<string> _neverBlockedExtensions;

        #region extension knowledge
        private static readonly List<string> _generallyBlockedExtensions = new List<string>()
        {
            "cer"
        };
        private readonly Dictionary<string, int> _blockedExtensionCandidates = new Dictionary<string, int>();

        #endregion

        public BlockedFileExtensions(IEnumerable<string> neverBlockedExtensions)
        {
            _neverBlockedExtensions = neverBlockedExtensions;
        }

        #region Methods

        public bool IsBlocked(string filePath)
        {
            var extension = GetExtension(filePath);
            // Example: the fifth RegisterRejection for "xyz" raises its count to 5, and from then
            // on IsBlocked returns true for it.
            return IsBlockable(filePath) && (_generallyBlockedExtensions.Contains(extension) || _blockedExtensionCandidates.ContainsKey(extension) && _blockedExtensionCandidates[extension] > 4);
        }

        public bool IsBlockable(string filePath)
        {
            var extension = GetExtension(filePath);
            return
                !_neverBlockedExtensions.Contains(extension);
        }

        public void RegisterRejection(string filePath)
        {
            var extension = GetExtension(filePath);
            // A blocked extension is no longer counted, so for blockable extensions the count
            // stops at 5.
            if (!IsBlocked(filePath))
            {
                if (_blockedExtensionCandidates.ContainsKey(extension))
                {
                    _blockedExtensionCandidates[extension]++;
                }
                else
                {
                    _blockedExtensionCandidates.Add(extension, 1);
                }
            }
        }

        public void Unblock(string filePath)
        {
            var extension = GetExtension(filePath);
            if (_blockedExtensionCandidates.ContainsKey(extension))
            {
                _blockedExtensionCandidates.Remove(extension);
            }
        }

        #endregion

        #region private

        private static string GetExtension(string filePath)
        {
            // Paths are split on '/', and the extension is lower-cased, so "A.CER" and "a.cer" are
            // the same.
            return CloudConnector.Common.FilePath.Create(filePath, '/').Extension.ToLower();
        }

        #endregion
    }
}
