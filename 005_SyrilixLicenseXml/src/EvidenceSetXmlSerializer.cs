namespace Syrilix.License.Xml
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.XPath;

    using Syrilix.License.Base;

    /// <summary>
    /// Reads license XML into evidence sets and writes them back; the format is picked by matching
    /// the declared default namespace against the known file definitions.
    /// </summary>
    public class EvidenceSetXmlSerializer
    {
        private const string ENABLED_PROPERTY = "Enabled";
        private const string FRAMEWORK_VERSION_ATTRIBUTE = "FrameworkVersion";
        private const string HASH_PROPERTY = "hash";
        private const string INCLUDE_IN_SIGNATURE_PROPERTY = "IncludeInSignature";
        private const string NAME_PROPERTY = "Name";
        private const string SELECT_EVIDENCE_XPATH = "/license:{0}/*";
        private const string VALUE_PROPERTY = "Value";
        private const string XML_INDENT = "  ";
        private const string XML_NAMESPACE_DECLARATION_REGEX = "xmlns\\s*=\\s*('|\")\\s*{0}('|\")";
        private const string XML_NAMESPACE_PREFIX = "license";

        /// <summary>
        /// Maps assembly names to the short labels used in the framework version attribute;
        /// assemblies not listed here are left out of that attribute.
        /// </summary>
        private readonly IDictionary<string, string> _assemblyShortNames = new Dictionary<string, string>()
            {
                {"Syrilix.License.Base", "Base"},
                {"Syrilix.License.Gui", "Gui"},
                {"Syrilix.License.LicenseFileDefinitions", "FileDefinitions"},
                {"Syrilix.License.Private", "Private"},
                {"Syrilix.License.Xml", "Xml"},
                {"Syrilix.License.Public", "Public"},
            };

        /// <summary>
        /// Order matters: format detection returns the first matching definition, and writing
        /// always uses the first entry.
        /// </summary>
        private readonly List<IXmlLicenseFileDefinition> _licenseFileDefinitions = new List<IXmlLicenseFileDefinition>();

        public EvidenceSetXmlSerializer(IXmlLicenseFileDefinition licenseFileDefinition)
        {
            _licenseFileDefinitions.Add(licenseFileDefinition);
        }

        public EvidenceSetXmlSerializer(IEnumerable<IXmlLicenseFileDefinition> licenseFileDefinitions)
        {
            _licenseFileDefinitions = new List<IXmlLicenseFileDefinition>(licenseFileDefinitions);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the serializer should include the framework versions of all loaded
        /// Syrilix.License assemblies.
        /// </summary>
        public bool IncludeFrameworkVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the serializer should include the hash for every field in the license
        /// file, so that altering values gets possible for all fields.
        /// </summary>
        public bool IncludeHashes { get; set; }

        /// <summary>
        /// This method reads a license xml stream and converts every element inside into an evidence, saved in a
        /// new license evidence set.
        /// </summary>
        /// <param name="evidenceXml">The xml node containing the xml file</param>
        /// <returns>A new license evidence set</returns>
        public LicenseEvidenceSet CreateEvidenceSet(IXPathNavigable evidenceXml)
        {
            return CreateEvidenceSet(evidenceXml, new Type[0]);
        }

        /// <summary>
        /// This method reads a license xml stream and converts every element inside into an evidence, saved in a
        /// new license evidence set.
        /// </summary>
        /// <param name="filePath">The path to the file containing the xml file</param>
        /// <returns>A new license evidence set</returns>
        public LicenseEvidenceSet CreateEvidenceSet(string filePath)
        {
            return CreateEvidenceSet(filePath, new Type[0]);
        }

        /// <summary>
        /// This method reads a license xml stream and converts every element inside into an evidence, saved in a
        /// new license evidence set.
        /// </summary>
        /// <param name="filePath">The path to the file containing the xml file</param>
        /// <param name="disabledEvidences">A list of evidence types that must be disabled.</param>
        /// <returns>A new license evidence set</returns>
        public LicenseEvidenceSet CreateEvidenceSet(string filePath, Type[] disabledEvidences)
        {
            // Clearing the resolver keeps the loader from fetching external DTDs or entities the
            // file references.
            var xml = new XmlDocument { XmlResolver = null };
            xml.Load(filePath);
            return CreateEvidenceSet(xml, disabledEvidences);
        }

        /// <summary>
        /// This method reads a license xml stream and converts every element inside into an evidence, saved in a
        /// new license evidence set.
        /// </summary>
        /// <param name="evidenceXml">The xml node containing the xml file</param>
        /// <param name="disabledEvidences">A list of evidence types that must be disabled.</param>
        /// <returns>A new license evidence set</returns>
        public LicenseEvidenceSet CreateEvidenceSet(IXPathNavigable evidenceXml, Type[] disabledEvidences)
        {
            if (evidenceXml == null)
            {
                throw new ArgumentNullException("evidenceXml");
            }

            // Variant versions are allowed here, so reading accepts any registered format whose
            // namespace is declared, in list order.
            IXmlLicenseFileDefinition licenseFileFormat = GetLicenseFileFormat(evidenceXml, true);
            // These are shared settings in LicenseContext, so each read or write overwrites what
            // the previous one set for the chosen format.
            LicenseContext.WildcardRepresentation = licenseFileFormat.WildcardRepresentation;
            LicenseContext.UseFixedHashCalculation = licenseFileFormat.UseFixedHashCalculation;

            XPathNavigator navigator = evidenceXml.CreateNavigator();
            // Copied into a list so that Contains can be used; a null array throws here.
            var disabled = new List<Type>(disabledEvidences);

            var evidence = new LicenseEvidenceSet();

            foreach (IXPathNavigable node in ReadNormalNodes(navigator, licenseFileFormat))
            {
                ILicenseEvidence currentLicenseEvidence = licenseFileFormat.GetLicenseEvidence(node);

                if (disabled.Contains(currentLicenseEvidence.GetType()))
                {
                    currentLicenseEvidence.Enabled = false;
                }

                evidence.AddEvidence(currentLicenseEvidence);
            }

            foreach (IXPathNavigable node in ReadCommentedNodes(navigator))
            {
                ILicenseEvidence currentLicenseEvidence = licenseFileFormat.GetLicenseEvidence(node);
                // Entries from the supplemental comment are always kept out of the signature,
                // whatever their type or name.
                currentLicenseEvidence.IncludeInSignature = false;

                if (disabled.Contains(currentLicenseEvidence.GetType()))
                {
                    currentLicenseEvidence.Enabled = false;
                }

                evidence.AddEvidence(currentLicenseEvidence);
            }

            // navigate to root node and then first child to get license root node.
            navigator.MoveToRoot();
            // The commented-node read moves the shared navigator, so it is reset here to the root
            // element before reading the key.
            navigator.MoveToFirstChild();

            string licenseKey = navigator.GetAttribute(licenseFileFormat.LicenseKeyAttributeName, string.Empty);

            // A missing or empty key attribute is treated as a wrong attribute name in the format
            // definition rather than as an empty key.
            if (string.IsNullOrEmpty(licenseKey))
            {
                throw new InvalidLicenseFileDefinitionException(
                    string.Format(Resources.Messages.InvalidLicenseKeyAttributeName, licenseFileFormat.XmlNamespace));
            }

            evidence.LicenseKey = licenseKey;

            return evidence;
        }

        /// <summary>
        /// This method creates an xml file containing all license evidence data.
        /// </summary>
        /// <param name="evidence">The set of license evidences which have to be converted to an xml file.</param>
        /// <returns>A new xml document containing all license evidence data</returns>
        public IXPathNavigable CreateEvidenceXml(LicenseEvidenceSet evidence)
        {
            // Writing always uses the first definition passed to the constructor; an empty list
            // throws here.
            return CreateEvidenceXml(evidence, _licenseFileDefinitions[0]);
        }

        /// <summary>
        /// This method creates an xml file containing all leicense evidence data.
        /// </summary>
        /// <param name="evidence">The set of license evidences which have to be converted to an xml file.</param>
        /// <param name="fileDefinition">The file definition of the license file which should be created.</param>
        /// <returns>A new xml document containing all license evidence data</returns>
        private IXPathNavigable CreateEvidenceXml(LicenseEvidenceSet evidence, IXmlLicenseFileDefinition fileDefinition)
        {
            LicenseContext.WildcardRepresentation = fileDefinition.WildcardRepresentation;
            LicenseContext.UseFixedHashCalculation = fileDefinition.UseFixedHashCalculation;
            // The stream is kept open after the writer finishes so it can be rewound and loaded
            // again as a document.
            var licenseFileStream = new MemoryStream();

            // initalize writer
            XmlWriter writer = InitializeWriter(licenseFileStream, fileDefinition, evidence.LicenseKey);

            // write framework version hashes if activated.
            if (IncludeFrameworkVersion)
            {
                // Attributes must be written before any child node, so this and the hash attribute
                // have to stay directly after the root element is opened.
                writer.WriteAttributeString(FRAMEWORK_VERSION_ATTRIBUTE, GetFrameworkVersionString());
            }

            if (IncludeHashes)
            {
                // The whole set's hash is stored as Base64 in the hash attribute on the root
                // element.
                string hashedEvidenceName = Convert.ToBase64String(evidence.GetEvidenceHashCode());
                writer.WriteAttributeString(HASH_PROPERTY, hashedEvidenceName);
            }

            // write all "normal" nodes.
            WriteNormalNodes(writer, fileDefinition, evidence, IncludeHashes);

            // write all special nodes.
            WriteCommentedNodes(writer, fileDefinition, evidence, IncludeHashes);

            // finish writer.
            return FinishWriter(licenseFileStream, writer);
        }

        /// <summary>
        /// This method detects the license file definition whose xml namespace is declared inside the given license file.
        /// </summary>
        /// <param name="licenceFile">The license xml file to examine.</param>
        /// <param name="includeVariantVersions">True if variant versions of the license file may be returned.</param>
        /// <returns>The matching license file definition.</returns>
        public IXmlLicenseFileDefinition GetLicenseFileFormat(IXPathNavigable licenceFile, bool includeVariantVersions)
        {
            // Matching runs against the raw text of the document, so only a default namespace
            // declaration (xmlns="...") matches, never a prefixed one.
            string licenseXml = licenceFile.CreateNavigator().OuterXml;

            foreach (IXmlLicenseFileDefinition fileDefinition in _licenseFileDefinitions)
            {
                // The namespace is put into the pattern without escaping, so its dots match any
                // character, and case is ignored.
                var namespaceRegex = new Regex(
                    string.Format(XML_NAMESPACE_DECLARATION_REGEX, fileDefinition.XmlNamespace), RegexOptions.IgnoreCase);

                if (!namespaceRegex.IsMatch(licenseXml))
                {
                    continue;
                }

                // variant versions are only returned if explicitly requested.
                if (!includeVariantVersions && fileDefinition.IsVariantVersion)
                {
                    continue;
                }

                // An obsolete format is not skipped: a match on it stops the search with an
                // exception, even if a later definition would also match.
                if (fileDefinition.IsObsolete)
                {
                    throw new ObsoleteLicenseFileFormatException(fileDefinition);
                }

                return fileDefinition;
            }

            throw new UnknownLicenseFileFormatException(string.Format(Resources.Messages.UnknownLicenseFileFormat));
        }

        /// <summary>
        /// This method converts an xpath iterator into a list of xml documents.
        /// </summary>
        /// <param name="iterator">The iterator which should be converted to an list of xpath navigators.</param>
        /// <returns>A list of xpath navigators, one for each element inside the given iterator.</returns>
        private static IEnumerable<IXPathNavigable> ConvertIterator(XPathNodeIterator iterator)
        {
            // Copies the nodes into a list right away, because the iterator can only be enumerated
            // once.
            return iterator.Cast<IXPathNavigable>().ToList();
        }

        /// <summary>
        /// Writes one evidence as an element: public properties become attributes, apart from Name,
        /// Value, Enabled, hash and IncludeInSignature, and the value becomes the element text.
        /// </summary>
        private static void CreateEvidenceNode(
            XmlWriter writer, IXmlLicenseFileDefinition fileDefinition, ILicenseEvidence currentLicenseEvidence, bool includeHashes, bool includeNamespace)
        {
            string evidenceName = currentLicenseEvidence.Name;
            object evidenceValue = currentLicenseEvidence.Value;

            if (evidenceValue is string)
            {
                // Only string values are encoded; other values are written through ToString
                // unchanged.
                evidenceValue = ((string)evidenceValue).Encode();
            }

            if (includeNamespace)
            {
                writer.WriteStartElement(evidenceName, fileDefinition.XmlNamespace);
            }
            else
            {
                writer.WriteStartElement(evidenceName);
            }

            foreach (PropertyInfo property in currentLicenseEvidence.GetType().GetProperties())
            {
                if (property.Name.Equals(NAME_PROPERTY, StringComparison.InvariantCultureIgnoreCase)
                    || property.Name.Equals(VALUE_PROPERTY, StringComparison.InvariantCultureIgnoreCase)
                    || property.Name.Equals(ENABLED_PROPERTY, StringComparison.InvariantCultureIgnoreCase)
                    || property.Name.Equals(HASH_PROPERTY, StringComparison.InvariantCultureIgnoreCase)
                    || property.Name.Equals(INCLUDE_IN_SIGNATURE_PROPERTY, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                // Null property values are written as empty attributes rather than being left out.
                var attributeValue = (property.GetValue(currentLicenseEvidence, new object[] { }) ?? string.Empty).ToString();
                attributeValue = attributeValue.Encode();
                writer.WriteAttributeString(property.Name, attributeValue);
            }

            // write evidence value (node contents)
            if (includeHashes)
            {
                string hashedEvidenceName = Convert.ToBase64String(currentLicenseEvidence.GetChecksum());
                writer.WriteAttributeString(HASH_PROPERTY, hashedEvidenceName);
            }

            // Written raw, so the value is not escaped by the writer; any escaping comes only from
            // Encode for string values.
            char[] contents = evidenceValue.ToString().ToCharArray();

            // An empty value produces an empty element with no content.
            if (contents.Length > 0)
            {
                writer.WriteRaw(contents, 0, contents.Length);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// This method finishes a xml writer, by writing the closing root node, adding an end document statement,
        /// flushing all buffers and disposing the writer afterwards.
        /// </summary>
        /// <param name="xmlStream">All generated xml data.</param>
        /// <param name="writer">The writer which created all the data up to this point</param>
        private static XmlDocument FinishWriter(Stream xmlStream, XmlWriter writer)
        {
            // add closing element.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();

            // Rewinds before loading, otherwise the load would start at the end of the stream.
            xmlStream.Position = 0;
            var document = new XmlDocument();
            document.Load(xmlStream);
            return document;
        }

        /// <summary>
        /// This method initiializes the xml writer used to create the license xml file.
        /// </summary>
        /// <param name="xmlStream">The stream in which all generated data should be written to.</param>
        /// <param name="licenseFileDefinition">The license file definition used to define some basic values</param>
        /// <param name="licenseKey">The license key value which should be added as attribute of the license node.</param>
        /// <returns>The initialized xml writer which can be used to start creating the license xml file.</returns>
        private static XmlWriter InitializeWriter(Stream xmlStream, IXmlLicenseFileDefinition licenseFileDefinition, string licenseKey)
        {
            var settings = new XmlWriterSettings
                {
                    CloseOutput = false,
                    CheckCharacters = true,
                    Encoding = Encoding.UTF8,
                    Indent = true,
                    IndentChars = XML_INDENT,
                    NewLineChars = Environment.NewLine,
                    NewLineHandling = NewLineHandling.Replace,
                    NewLineOnAttributes = false,
                    OmitXmlDeclaration = false,
                };

            XmlWriter writer = XmlWriter.Create(xmlStream, settings);

            writer.WriteStartDocument();

            // write opening root tag
            writer.WriteStartElement(licenseFileDefinition.RootNodeName, licenseFileDefinition.XmlNamespace);
            writer.WriteAttributeString(licenseFileDefinition.LicenseKeyAttributeName, licenseKey);

            return writer;
        }

        /// <summary>
        /// This method reads in all normal nodes (all nodes except special nodes like the wildcard document specification
        /// nodes added in version 2.0) of a license xml file.
        /// </summary>
        /// <param name="navigator">The navigator used to parse the xml file</param>
        /// <param name="licenseFileDefinition">The license file definition used to read in all normal nodes.</param>
        /// <returns>A list of all nodes belonging to normal evidences</returns>
        private static IEnumerable<IXPathNavigable> ReadNormalNodes(XPathNavigator navigator, IXmlLicenseFileDefinition licenseFileDefinition)
        {
            // Reuses the navigator's name table when there is one, so the namespace manager and
            // the document share atomized names.
            XmlNameTable nameTable = new NameTable();

            if (navigator.NameTable != null)
            {
                nameTable = navigator.NameTable;
            }

            var namespaceManager = new XmlNamespaceManager(nameTable);
            // XPath needs a prefix for a default namespace, so the file's namespace is bound to
            // "license" only for this query.
            namespaceManager.AddNamespace(XML_NAMESPACE_PREFIX, licenseFileDefinition.XmlNamespace);

            // find all license evidences inside file
            return ConvertIterator(
                navigator.Select(string.Format(SELECT_EVIDENCE_XPATH, licenseFileDefinition.RootNodeName), namespaceManager));
        }

        /// <summary>
        /// This method reads in the commented nodes of a license xml file, section which was introduced in version 2.0.
        /// The commented nodes section contains wildcard specifications for sections which are returned by the method
        /// IXmlLicenseFileDefinition.IsCommentedEvidence(string evidenceName).
        /// </summary>
        /// <param name="navigator">The navigator used to parse the xml file</param>
        /// <returns>A list of all nodes belonging to special sections defined by the license file specifications.</returns>
        private static IEnumerable<IXPathNavigable> ReadCommentedNodes(XPathNavigator navigator)
        {
            // navigate to root node and then first child to get license root node.
            navigator.MoveToRoot();
            // Leaves the navigator on the root element; the caller depends on where it ends up.
            navigator.MoveToFirstChild();

            // find all comments inside root node
            // there should be just one which is needed
            foreach (var node in navigator.Select("comment()"))
            {
                string commentValue = ((XPathNavigator)node).Value;

                var commentedDocument = new XmlDocument { XmlResolver = null };

                try
                {
                    // Comments that are not well-formed XML are ignored rather than failing the
                    // read.
                    commentedDocument.LoadXml(commentValue);
                }
                catch (XmlException)
                {
                    continue;
                }

                // Only a comment whose root element is "supplemental" counts; the first such
                // comment wins and any later ones are ignored.
                if (commentedDocument.DocumentElement == null || commentedDocument.DocumentElement.Name != "supplemental")
                {
                    continue;
                }

                // ChildNodes also returns whitespace and text nodes, and each one is passed on as
                // an evidence node.
                return commentedDocument.DocumentElement.ChildNodes.Cast<IXPathNavigable>().ToList();
            }

            return new List<IXPathNavigable>();
        }

        /// <summary>
        /// This method writes the special nodes of the license xml file format, section which was introduced in version 2.0.
        /// A special node section contains all evidences which represent wildcards for elements inside the license file.
        /// </summary>
        /// <param name="writer">The writer used to write the license xml file.</param>
        /// <param name="fileDefinition">The file definition of the license file which should be created.</param>
        /// <param name="evidence">All license evidences containing values.</param>
        /// <param name="includeHashes">Include a hash for every field or not.</param>
        private static void WriteCommentedNodes(
            XmlWriter writer, IXmlLicenseFileDefinition fileDefinition, IEnumerable<ILicenseEvidence> evidence, bool includeHashes)
        {
            // The filter is lazy, so Any and the later loop each run IsCommentedEvidence over the
            // set again.
            IEnumerable<ILicenseEvidence> commentedNodes = evidence.Where(x => fileDefinition.IsCommentedEvidence(x.Name));

            // no commented nodes to write.
            if (!commentedNodes.Any())
            {
                // No comment is written at all when nothing matches.
                return;
            }

            var commentBuilder = new StringBuilder();

            // Fragment output with no declaration, so the text can sit inside an XML comment.
            var writerSettings = new XmlWriterSettings
                {
                    CheckCharacters = true,
                    Encoding = Encoding.UTF8,
                    Indent = true,
                    IndentChars = XML_INDENT,
                    NewLineChars = Environment.NewLine,
                    NewLineHandling = NewLineHandling.Replace,
                    NewLineOnAttributes = false,
                    OmitXmlDeclaration = true,
                    ConformanceLevel = ConformanceLevel.Fragment,
                };

            // write document root node start.
            XmlWriter commentWriter = XmlWriter.Create(commentBuilder, writerSettings);
            commentWriter.WriteStartElement("supplemental");

            foreach (ILicenseEvidence currentLicenseEvidence in commentedNodes)
            {
                // Written without a namespace, because the comment content is parsed on its own
                // when it is read back.
                CreateEvidenceNode(commentWriter, fileDefinition, currentLicenseEvidence, includeHashes, false);
            }

            // write write root closing tag
            commentWriter.WriteEndElement();
            commentWriter.Flush();

            string comment = commentBuilder.ToString();

            // create a comment.
            writer.WriteComment(comment);
        }

        /// <summary>
        /// This method writes all "normal" nodes of a license xml file, all non-special nodes, to the given license file.
        /// Normal nodes are every node which will not be evaluated with the wildcard-functionality of license file
        /// format 2.0.
        /// </summary>
        /// <param name="writer">The writer used to write the license xml file.</param>
        /// <param name="fileDefinition">The file definition of the license file which should be created.</param>
        /// <param name="evidence">All license evidences containing values.</param>
        /// <param name="includeHashes">Include a hash for every field or not.</param>
        private static void WriteNormalNodes(XmlWriter writer, IXmlLicenseFileDefinition fileDefinition, IEnumerable<ILicenseEvidence> evidence, bool includeHashes)
        {
            // write "normal" elements.
            foreach (ILicenseEvidence currentLicenseEvidence in evidence)
            {
                // if the evidence is a special node, skip it.
                if (fileDefinition.IsCommentedEvidence(currentLicenseEvidence.Name))
                {
                    continue;
                }

                CreateEvidenceNode(writer, fileDefinition, currentLicenseEvidence, includeHashes, true);
            }
        }

        private string GetFrameworkVersionString()
        {
            string versions = string.Empty;

            foreach (Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string assemblyName = currentAssembly.GetName().Name;

                if (!_assemblyShortNames.ContainsKey(assemblyName))
                {
                    continue;
                }

                string shortenedName = _assemblyShortNames[assemblyName];
                versions += string.Format("{0}:{1},", shortenedName, currentAssembly.GetName().Version);
            }

            return versions.TrimEnd(',');
        }
    }
}
