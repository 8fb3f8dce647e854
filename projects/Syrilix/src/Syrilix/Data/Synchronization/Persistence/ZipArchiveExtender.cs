using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Syrilix.Data.Synchronization.Persistence
{
    /// <summary>
    /// Adds streams and files of a folder to the support package; sanitized files have every sensitive value masked.
    /// </summary>
    internal static class ZipArchiveExtender
    {
        private const string MASK = "********";

        /// <summary>The log files are written in Windows-1252, so reading and writing them in it keeps every other byte as it is.</summary>
        private static readonly Encoding FileEncoding = Encoding.GetEncoding(1252);

        public static void AddFile(this ZipArchive zip, string entryName, Stream content)
        {
            using (content)
            using (var entryStream = zip.CreateEntry(entryName).Open())
            {
                if (content.CanSeek)
                {
                    content.Position = 0;
                }

                content.CopyTo(entryStream);
            }
        }

        public static void AddFiles(this ZipArchive zip, string directory, params string[] fileNamePatterns)
        {
            foreach (var file in FindFiles(directory, fileNamePatterns))
            {
                zip.AddFile(Path.GetFileName(file), OpenShared(file));
            }
        }

        public static void AddSanitizedFiles(this ZipArchive zip, string directory, IEnumerable<string> sensitiveValues, params string[] fileNamePatterns)
        {
            // Longer values first, so a value that contains a shorter one is masked as a whole.
            var values = sensitiveValues.Where(x => !string.IsNullOrEmpty(x)).Distinct().OrderByDescending(x => x.Length).ToList();

            foreach (var file in FindFiles(directory, fileNamePatterns))
            {
                string text;
                using (var reader = new StreamReader(OpenShared(file), FileEncoding))
                {
                    text = reader.ReadToEnd();
                }

                text = values.Aggregate(text, (current, value) => current.Replace(value, MASK));
                zip.AddFile(Path.GetFileName(file), new MemoryStream(FileEncoding.GetBytes(text)));
            }
        }

        private static IEnumerable<string> FindFiles(string directory, IEnumerable<string> fileNamePatterns)
        {
            if (!Directory.Exists(directory))
            {
                return new string[0];
            }

            return fileNamePatterns.SelectMany(pattern => Directory.GetFiles(directory, pattern)).Distinct().ToList();
        }

        /// <summary>Log files may still be open for writing.</summary>
        private static Stream OpenShared(string file)
        {
            return new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }
    }
}
