/*
 * Static helpers that create, replace and delete files and folders on disk and return them as
 * provider elements. Paths first pass through FileSystemNamingRestrictionEnforcer, which may
 * return a changed path, and that returned path is used for every step that follows. UpdateFile is
 * a delete followed by CreateFile, so the written content fully replaces the old file.
 */
namespace Syrilix.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Syrilix.Common;

    internal static class FileSystemElement
    {
        public static IFileSystemElement CreateFile(string path, Stream fileContent)
        {
            ErrorHandling.CheckForNull("fileContent", fileContent);
            // File.Exists is handed to the enforcer as a callback, alongside the original path.
            FileSystemNamingRestrictionEnforcer enforcer = new FileSystemNamingRestrictionEnforcer(FileExists,path);
            path = enforcer.EnforceFile(path);
            EnsureFolderStructure(path);


            var fileInfo = new FileInfo(path);

            var directory = fileInfo.Directory;
            if (directory != null)
            {
                // A plain file sitting where the target folder should be is deleted so that the
                // folder can be created there.
                if (System.IO.File.Exists(directory.FullName))
                {
                    System.IO.File.Delete(directory.FullName);
                }

                directory.Create();
            }

            // FileInfo.Create overwrites an existing file at that path, and the using block closes
            // it before the element is returned.
            using (var createStream = fileInfo.Create())
            {
                var buffer = new byte[Constants.BufferSize];

                int read;

                do
                {
                    // Copies in 1024-byte chunks until Read returns 0, and the final Write of 0
                    // bytes changes nothing. Example: 2500 bytes take reads of 1024, 1024, 452 and
                    // then 0.
                    read = fileContent.Read(buffer, 0, buffer.Length);
                    createStream.Write(buffer, 0, read);
                }
                while (read != 0);
            }

            // The returned File has no parent element.
            return new File(fileInfo);
        }

        private static bool FileExists(string path)
        {
            return System.IO.File.Exists(path);
        }

        private static IEnumerable<string> GetElementsInFileDirectory(FileInfo fileInfo)
        {
            return GetElementsInDirectory(fileInfo.Directory);
        }

        private static IEnumerable<string> GetElementsInDirectory(DirectoryInfo directoryInfo)
        {
            var result = new List<string>();

            if (directoryInfo == null)
            {
                return result;
            }

            if (!System.IO.Directory.Exists(directoryInfo.FullName))
            {
                return result;
            }

            FileInfo[] filesInDirectory = directoryInfo.GetFiles();
            DirectoryInfo[] subdirectories = directoryInfo.GetDirectories();


            result.AddRange(filesInDirectory.Select(file => file.Name));
            result.AddRange(subdirectories.Select(directory => directory.Name));

            return result;
        }

        public static IFileSystemElement UpdateFile(string path, Stream stream)
        {
            // File.Delete does not throw for a missing file, so an absent file at path still leads
            // to a fresh create.
            System.IO.File.Delete(path);
            return CreateFile(path, stream);
        }

        private static void EnsureFolderStructure(string path)
        {
            if (path.StartsWith(path))
            {
                path = path.Substring(path.Length);
            }

            var directories = GetDirectoriesNames(path);

            foreach (var directory in directories)
            {
                System.IO.Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Example: a\b\c.txt gives [a, b]; a bare name such as c.txt gives an empty array.
        /// </summary>
        private static IEnumerable<string> GetDirectoriesNames(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return new string[0];
            }

            var dir = Path.GetDirectoryName(relativePath);
            if (!string.IsNullOrEmpty(dir))
            {
                return dir.Split(new [] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            } 
            
            return new string[0];
        }

        public static IFileSystemElement CreateFolder(string path)
        {
            FileSystemNamingRestrictionEnforcer enforcer = new FileSystemNamingRestrictionEnforcer();
            path = enforcer.EnforceFolder(path);
            EnsureFolderStructure(path);

            System.IO.Directory.CreateDirectory(path);
            return new Directory(path, false);
        }

        public static void DeleteFolder(string path)
        {
            // The Directory element deletes through DirectoryInfo.Delete(true), which removes the
            // folder's contents too.
            var directory = new Directory(path, false);
            directory.Delete();
        }

        public static void DeleteFile(string path)
        {
            var file = new File(path);
            file.Delete();
        }
    }
}
