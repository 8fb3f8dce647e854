using System;
using System.Linq;

namespace Syrilix.Common
{
    /// <summary>
    /// What the uniqueness check of file names needs to know about the transfer in progress.
    /// </summary>
    public partial class ElementStorage
    {
        /// <summary>
        /// The (enforced) path of the file that is transferred right now; it never counts as a
        /// collision with itself.
        /// </summary>
        public string CurrentFileInTransfer { get; set; } = string.Empty;

        /// <summary>
        /// True when another element of this transfer already got the given path, ignoring case.
        /// </summary>
        public bool EnforcedValueAlreadyInTransfer(string path)
        {
            var folderPath = _pathUtility.RemoveLastSegment(path).ToLower();

            return _newElementsInTransferByFolder.ContainsKey(folderPath)
                   && _newElementsInTransferByFolder[folderPath].Any(x => string.Equals(x, path, StringComparison.OrdinalIgnoreCase));
        }
    }
}
