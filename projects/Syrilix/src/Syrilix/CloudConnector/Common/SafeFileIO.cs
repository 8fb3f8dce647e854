using System.IO;

namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// File access that never leaves a half-written file: Create writes into "&lt;path&gt;.tmp" and
    /// only when the stream is closed replaces the file, keeping the previous content as
    /// "&lt;path&gt;.bak". Read falls back to that backup when the file itself is missing, e.g. after
    /// an interrupted replace.
    /// </summary>
    public static class SafeFileIO
    {
        private const string TEMPORARY_SUFFIX = ".tmp";
        private const string BACKUP_SUFFIX = ".bak";

        public static bool Exists(string path)
        {
            return File.Exists(path) || File.Exists(path + BACKUP_SUFFIX);
        }

        /// <summary>
        /// Reads the whole file into memory, so the file is not held open by the caller.
        /// </summary>
        public static Stream Read(string path)
        {
            string source = !File.Exists(path) && File.Exists(path + BACKUP_SUFFIX) ? path + BACKUP_SUFFIX : path;
            return new MemoryStream(File.ReadAllBytes(source));
        }

        public static Stream Create(string path)
        {
            return new ReplacingFileStream(path);
        }

        private class ReplacingFileStream : FileStream
        {
            private readonly string _path;
            private bool _replaced;

            public ReplacingFileStream(string path) : base(path + TEMPORARY_SUFFIX, FileMode.Create, FileAccess.Write, FileShare.None)
            {
                _path = path;
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (_replaced)
                {
                    return;
                }

                _replaced = true;
                if (File.Exists(_path))
                {
                    File.Copy(_path, _path + BACKUP_SUFFIX, true);
                    File.Delete(_path);
                }
                File.Move(_path + TEMPORARY_SUFFIX, _path);
            }
        }
    }
}
