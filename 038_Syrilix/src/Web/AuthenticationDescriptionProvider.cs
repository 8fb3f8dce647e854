/*
 * Finds authentication XML by name and builds an AuthenticationDescription from it. The file
 * system is chosen once, at construction. When the given folder is missing it uses embedded
 * resources only. Otherwise it merges that folder with the embedded resources. Get reads every
 * file in the RegularExpressions folder as global expressions, loads "<name>.xml" and expands its
 * includes, then passes both to the description's constructor.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Xml;

namespace Syrilix.Web
{
    internal class AuthenticationDescriptionProvider
    {
        private const string GLOBAL_REGEX_FOLDER = "RegularExpressions";
        private readonly IFileSystem _fileSystem;

        public AuthenticationDescriptionProvider(string path)
        {
            // A missing folder is logged at Info level and is not treated as an error.
            if (!Directory.Exists(path))
            {
                Logger.Write(LoggingLevel.Info, "The path for dynamic authentications '{0}' does not exist!", path);
                _fileSystem = new EmbeddedResourcesFileSystem(Assembly.GetExecutingAssembly(),
                    "Syrilix.Web.Embedded.Authentication");
            }
            else
            {
                _fileSystem = new MergedFileSystem
                (
                    new SubPathFileSystem(new CloudConnector.Common.FileSystem(), path),
                    new EmbeddedResourcesFileSystem(Assembly.GetExecutingAssembly(),
                        "Syrilix.Web.Embedded.Authentication")
                );
            }
        }

        public AuthenticationDescriptionProvider(IFileSystem fileSystem)
        {
            ErrorHandling.CheckForNull(nameof(fileSystem), fileSystem);

            _fileSystem = fileSystem;
        }

        public AuthenticationDescription Get(string authenticationName)
        {
            Logger.Write(LoggingLevel.Debug, "Retrieving dynamic authentication '{0}'.", authenticationName);

            var globalRegularExpressions = ReadGlobalRegexDocuments();
            var authenticationDocument = ReadAuthenticationDocument(authenticationName);
            return new AuthenticationDescription(authenticationName, authenticationDocument,
                globalRegularExpressions);
        }

        private IEnumerable<XmlNode> ReadGlobalRegexDocuments()
        {
            // Deferred: files are opened only when the sequence is enumerated inside the
            // AuthenticationDescription constructor, and again on every later enumeration.
            return _fileSystem.GetFilenames(GLOBAL_REGEX_FOLDER)
                .Select(x => _fileSystem.Read(x))
                .Select(CreateXml);
        }

        private static XmlNode CreateXml(Stream stream)
        {
            // Disposing the reader also disposes the stream returned by Read.
            using (var reader = new StreamReader(stream))
            {
                var xml = new XmlDocument();
                xml.LoadXml(reader.ReadToEnd());
                return xml;
            }
        }

        private XmlDocument ReadAuthenticationDocument(string authenticationName)
        {
            var authenticationDocument = LoadAuthentication(authenticationName);
            authenticationDocument = HandleIncludes(authenticationDocument);

            Logger.Write(LoggingLevel.Debug, "Dynamic authentication '{0}' successfully read.", authenticationName);
            return authenticationDocument;
        }

        private XmlDocument HandleIncludes(XmlDocument authenticationDocument)
        {
            // The document is serialized and reparsed as an XElement so that ReplaceXIncludes can
            // run against the same file system. It is then loaded back into an XmlDocument for
            // XPath queries.
            var xml = XElement.Parse(authenticationDocument.OuterXml);
            xml.ReplaceXIncludes(_fileSystem);
            authenticationDocument = new XmlDocument();
            authenticationDocument.LoadXml(xml.ToString());
            return authenticationDocument;
        }

        private XmlDocument LoadAuthentication(string authenticationName)
        {
            var document = new XmlDocument();
            var filename = GetFilename(authenticationName);
            var value = _fileSystem.ReadAsString(filename);
            document.LoadXml(value);

            return document;
        }

        /// <summary>
        /// Names map straight to files, e.g. "Basic" becomes "Basic.xml" at the file system's root.
        /// </summary>
        private string GetFilename(string authenticationName) => authenticationName + ".xml";

        public bool Contains(string authenticationName)
        {
            string filename = GetFilename(authenticationName);
            // Any exception from the existence check is reported as not contained.
            try
            {
                return _fileSystem.Exists(filename);
            }
            catch
            {
                return false;
            }
        }
    }
}
