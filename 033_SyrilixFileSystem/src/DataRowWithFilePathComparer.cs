/*
 * Orders DataRows of a file table so deeper paths come first and, among rows at the same depth,
 * folders precede files. Both rows are read through AccessDeleted, so deleted rows can be compared
 * alongside live ones.
 */
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using Syrilix.Common;
using Syrilix.Data;

namespace Syrilix.FileSystem
{
    internal class DataRowWithFilePathComparer : IComparer<DataRow>
    {
        private static readonly PathUtility PATH_UTILITY = PathUtility.Url;

        private readonly string _filePathColumnName;
        private readonly string _isFolderColumnName;

        public DataRowWithFilePathComparer(string filePathColumnName, string isFolderColumnName)
        {
            _filePathColumnName = filePathColumnName;
            _isFolderColumnName = isFolderColumnName;
        }

        /// <summary>
        /// Null sorts before any row. Depth is compared in reverse: depths 3 and 1 give a negative
        /// result, so the depth-3 row comes first. At equal depth, a folder compared with a file
        /// returns -1, placing the folder first.
        /// </summary>
        public int Compare([CanBeNull] DataRow row1, [CanBeNull] DataRow row2)
        {
            if (row1 == null && row2 == null)
            {
                return 0;
            }
            else if (row1 == null)
            {
                return -1;
            }
            else if (row2 == null)
            {
                return 1;
            }
            else
            {
                using (row1.AccessDeleted())
                using (row2.AccessDeleted())
                {
                    var depth1 = PATH_UTILITY.GetDepth(row1[this._filePathColumnName].ToString());

                    var depth2 = PATH_UTILITY.GetDepth(row2[this._filePathColumnName].ToString());

                    var depthComparision = depth2.CompareTo(depth1);

                    if (depthComparision != 0)
                    {
                        return depthComparision;
                    }

                    var isFolder1 = (bool) row1[_isFolderColumnName];

                    var isFolder2 = (bool) row2[_isFolderColumnName];

                    return isFolder2.CompareTo(isFolder1);
                }
            }
        }
    }
}
