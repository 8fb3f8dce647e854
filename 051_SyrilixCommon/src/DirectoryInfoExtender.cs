/*
 * Lists every file and subdirectory beneath a directory recursively and depth first. Each
 * subdirectory appears just before its own contents.
 */
using System.Collections.Generic;
using System.IO;

namespace Syrilix.Common
{
    public static class DirectoryInfoExtender
    {
        public static FileSystemInfo[] GetChildren(this DirectoryInfo directoryInfo)
        {
            var childs = new List<FileSystemInfo>();
            CollectChildren(directoryInfo, childs);
            return childs.ToArray();
        }

        /// <summary>
        /// Appends to the caller's collection, so one list is shared through the whole recursion.
        /// The starting directory itself is not added.
        /// </summary>
        public static void CollectChildren(this DirectoryInfo directoryInfo, ICollection<FileSystemInfo> childs)
        {
            ErrorHandling.CheckForNull(nameof(directoryInfo), directoryInfo);

            foreach (FileSystemInfo fileSystemInfo in directoryInfo.GetFileSystemInfos())
            {
                childs.Add(fileSystemInfo);

                if (fileSystemInfo is DirectoryInfo d)
                {
                    CollectChildren(d, childs);
                }
            }
        }
    }
}
