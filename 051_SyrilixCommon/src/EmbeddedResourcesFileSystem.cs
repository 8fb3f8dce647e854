/*
 * Exposes the manifest resources of one assembly as a read-only file system under a root
 * namespace. File paths are split into segments and joined with dots after the root namespace to
 * form resource names, and file contents are read once through a cache and then served from
 * memory. Creating and deleting files throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Syrilix.Common
{
    public class EmbeddedResourcesFileSystem : IFileSystem
    {
        private readonly PathUtility _pathUtility = PathUtility.FilePath;
        private readonly Assembly _assembly;
        private readonly string _rootNamespace;
        private readonly Cache<string, byte[]> _filesCache;

        public EmbeddedResourcesFileSystem(Assembly assembly, string rootNamespace)
        {
            _assembly = assembly;
            // Normalizes the root so both 'App.Res' and 'App.Res.' become 'App.Res.'.
            _rootNamespace = rootNamespace.TrimEnd('.') + ".";
            _filesCache = new Cache<string, byte[]>(Retrieval);
        }

        public Stream Create(string filePath)
        {
            throw new NotSupportedException("Files cannot be created as embedded resources!");
        }

        public Stream Read(string path)
        {
            return new MemoryStream(_filesCache.Get(path));
        }

        public void Delete(string path)
        {
            throw new NotSupportedException("Files cannot be deleted from embedded resources!");
        }
        
        public bool Exists(string path)
        {
            var fullPath = GetNamespaceFromPath(path);
            // Matches by case-insensitive prefix, so a folder path, or any path whose resource
            // name merely begins the same way, counts as existing.
            return _assembly.GetManifestResourceNames().Any(x => x.StartsWith(fullPath, StringComparison.CurrentCultureIgnoreCase));
        }

        public IEnumerable<string> GetFilenames(string folderPath)
        {
            var fullPath = GetNamespaceFromPath(folderPath);
            if (!Exists(folderPath))
            {
                throw ErrorHandling.CreateException<FileNotFoundException>("No embedded resources found under '{0}'!", fullPath);
            }
            return _assembly.GetEmbeddedResourceNames(fullPath).Select(GetGenericFilename);
        }

        private string GetGenericFilename(string filename)
        {
            // Turns a resource name back into a path: with root 'App.Res.', 'App.Res.Docs.a.txt'
            // becomes 'Docs\a\txt' and then 'Docs\a.txt', since only the last backslash is turned
            // back into a dot.
            filename = filename.Substring(_rootNamespace.Length);
            filename = filename.Replace(".", @"\");
            var index = filename.LastIndexOf(@"\", StringComparison.CurrentCultureIgnoreCase);
            if (index == -1)
            {
                return filename;
            }
            return filename.Remove(index, 1).Insert(index, ".");
        }

        private byte[] Retrieval(string filePath)
        {
            try
            {
                var fullPath = GetNamespaceFromPath(filePath);
                using (var stream = _assembly.ReadEmbeddedResource(fullPath))
                {
                    return stream.ReadToEnd();
                }
            }
            catch (InvalidResourceNameException ex)
            {
                // A missing resource surfaces as FileNotFoundException, keeping the original as
                // inner exception.
                throw ErrorHandling.CreateException<FileNotFoundException>(ex, ex.Message);
            }
        }

        private string GetNamespaceFromPath(string filePath)
        {
            var segments = _pathUtility.GetPathSegments(filePath);
            return _rootNamespace + segments.ConcatToString(".");
        }
    }
}
