/*
 * Recursive helpers for directory trees: one gathers every file and subdirectory below a directory
 * into a flat array, the other copies a directory's files and then its subdirectories into another
 * directory, one level at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Syrilix.Common;

namespace Syrilix.CloudConnector.Common
{
    public static class DirectoryInfoExtender
    {
        /// <summary>
        /// The directory itself is not included, and each subdirectory is listed before its own
        /// contents, so for a root holding sub\a.txt the result is sub, then sub\a.txt.
        /// </summary>
        public static FileSystemInfo[] GetDescendants(this DirectoryInfo directoryInfo)
        {
            var descendants = new List<FileSystemInfo>();

            directoryInfo.CollectDescendants(descendants);

            return descendants.ToArray();
        }

        public static void DeepCopyTo(this DirectoryInfo sourceDirectory, string destinationDirectoryPath, bool overwrite = true)
        {
            sourceDirectory.DeepCopyTo(new DirectoryInfo(destinationDirectoryPath), overwrite);
        }

        /// <summary>
        /// The destination directory must already exist, since files are copied straight into it;
        /// missing subdirectories are created before recursing.
        /// </summary>
        public static void DeepCopyTo(this DirectoryInfo sourceDirectory, DirectoryInfo destinationDirectory, bool overwrite = true)
        {
            var files = sourceDirectory.GetFiles();

            foreach (var file in files)
            {
                var target = Path.Combine(destinationDirectory.FullName, file.Name);

                // With overwrite off, the first existing target throws, and files copied before it
                // stay copied.
                if (!overwrite && File.Exists(target))
                {
                    throw ErrorHandling.CreateException($"Cannot copy file '{file.FullName}' to '{target}' because the file already exists!");
                }

                // The existence check has already been made above, so CopyTo may overwrite here.
                file.CopyTo(target, true);
            }

            var childDirectories = sourceDirectory.GetDirectories();
            foreach (var childDirectory in childDirectories)
            {
                var target = Path.Combine(destinationDirectory.FullName, childDirectory.Name);

                if (!Directory.Exists(target))
                {
                    Directory.CreateDirectory(target);
                }

                // Recurses through the string overload, which wraps the new path in a
                // DirectoryInfo.
                childDirectory.DeepCopyTo(target, overwrite);
            }
        }

        private static void CollectDescendants(this DirectoryInfo directoryInfo, ICollection<FileSystemInfo> descendants)
        {
            ErrorHandling.CheckForNull(nameof(directoryInfo), directoryInfo);

            foreach (var fileSystemInfo in directoryInfo.GetFileSystemInfos())
            {
                descendants.Add(fileSystemInfo);

                if (fileSystemInfo is DirectoryInfo childDirectory)
                {
                    childDirectory.CollectDescendants(descendants);
                }
            }
        }
    }
}
