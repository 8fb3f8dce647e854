namespace Syrilix.License.Xml
{
    using System.Xml.XPath;

    using Syrilix.License.Base;

    /// <summary>
    /// Describes one license file format version: its namespace, root element, key attribute,
    /// hashing flags, and which evidences go into the supplemental comment.
    /// </summary>
    public interface IXmlLicenseFileDefinition
    {
        #region Public Properties

        string XmlNamespace { get; }

        /// <summary>
        /// This property marks a license file definition as obsolete or not. Obsolete license definitions will throw
        /// exceptions if used, choose a different file definition in those cases.
        /// </summary>
        bool IsObsolete { get; }

        string Version { get; }

        string RootNodeName { get; }

        /// <summary>
        /// This property returns the license key attribute name of the license file definition.
        /// </summary>
        string LicenseKeyAttributeName { get; }

        /// <summary>
        /// Copied into LicenseContext whenever a file of this format is read or written.
        /// </summary>
        bool UseFixedHashCalculation { get; }

        /// <summary>
        /// Copied into LicenseContext whenever a file of this format is read or written.
        /// </summary>
        int WildcardRepresentation { get; }

        /// <summary>
        /// This property returns true if the current file definition represents a variant version of the license file.
        /// These license file versions won't be read while during auto-detection, because they would match standard
        /// attribute bindings.
        /// </summary>
        bool IsVariantVersion { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// This method tries to get a license evidence class representation based on an evidence name
        /// and its value (as string).
        /// </summary>
        /// <param name="evidenceNode">The xml document node which contains license evidence informations.</param>
        /// <returns>A license evidence class for the given xml node.</returns>
        ILicenseEvidence GetLicenseEvidence(IXPathNavigable evidenceNode);

        /// <summary>
        /// This method tries to get a license evidence class representation based on an evidence name
        /// and its value (as string).
        /// </summary>
        /// <param name="name">The license evidence name</param>
        /// <param name="value">The license evidence value</param>
        /// <returns></returns>
        ILicenseEvidence GetLicenseEvidence(string name, object value);

        /// <summary>
        /// This method checks if the given evidence name belong to a special license file part defined
        /// by a license file definition.
        /// 
        /// As an example: evidence name "Comment" will return true, and every license evidence node with node name
        /// "Comment" will be written into a special comment section of the license file rather than the normal
        /// listed section.
        /// </summary>
        /// <param name="evidenceName">The license evidence name to check.</param>
        /// <returns>True if the evidence name represents a commented evidence, otherwise false.</returns>
        bool IsCommentedEvidence(string evidenceName);

        #endregion
    }
}
