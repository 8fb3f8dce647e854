namespace Syrilix.License.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml.XPath;

    using Syrilix.License.Base;
    using Syrilix.License.Xml.Resources;

    /// <summary>
    /// Base for format definitions: the namespace is the base URI with the version appended, and
    /// unknown evidence names fall back to LicenseEvidence.
    /// </summary>
    public abstract class XmlLicenseFileDefinition : IXmlLicenseFileDefinition
    {
        protected const string BASE_XML_NAMESPACE = "http://www.syrilix.example/schemas/license";

        private const string STANDARD_LICENSE_KEY_ATTRIBUTE_NAME = "licenseKey";
        private const string STANDARD_ROOT_NODE_NAME = "license";

        /// <summary>
        /// Filled on first use by ReadEvidenceBindings and kept for the lifetime of the instance.
        /// </summary>
        private IDictionary<string, Type> _evidenceBindings;

        #region IXmlLicenseFileDefinition Members

        public abstract string Version { get; }

        /// <summary>
        /// This method will be called by the serializer after it has read the current version for the first 
        /// time to gather all known evidence bindings.
        /// </summary>
        /// <returns>A list with evidence bindings in which the string parameter represents a valid evidence name
        /// inside a license file and the type represents a class which will be used to store data read by this
        /// evidence name.</returns>
        protected abstract IDictionary<string, Type> CreateEvidenceBindings();

        public virtual bool IsObsolete
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsVariantVersion
        {
            get
            {
                return false;
            }
        }

        public virtual string LicenseKeyAttributeName
        {
            get
            {
                return STANDARD_LICENSE_KEY_ATTRIBUTE_NAME;
            }
        }

        public virtual int WildcardRepresentation
        {
            get
            {
                return 4000;
            }
        }

        public virtual bool UseFixedHashCalculation
        {
            get
            {
                return false;
            }
        }

        public virtual string RootNodeName
        {
            get
            {
                return STANDARD_ROOT_NODE_NAME;
            }
        }

        public virtual string XmlNamespace
        {
            get
            {
                // For example, a version of "2.0" gives the namespace base URI followed directly
                // by "2.0", with no separator.
                return BASE_XML_NAMESPACE + Version;
            }
        }

        /// <summary>
        /// This method tries to get a license evidence class representation for a given xml document node.
        /// </summary>
        /// <param name="evidenceNode">The xml document node which contains license evidence informations.</param>
        /// <returns>A license evidence class for the given xml node.</returns>
        public ILicenseEvidence GetLicenseEvidence(IXPathNavigable evidenceNode)
        {
            if (evidenceNode == null)
            {
                throw new ArgumentNullException("evidenceNode");
            }

            XPathNavigator node = evidenceNode.CreateNavigator();
            string nodeName = node.Name;
            // InnerXml is kept as the raw value, so markup inside the element stays unescaped
            // text.
            string nodeContent = node.InnerXml;

            ILicenseEvidence evidence = GetLicenseEvidence(nodeName, nodeContent);

            // get all attributes of this license evidence node.
            foreach (XPathNavigator attribute in node.Select("@*"))
            {
                // Attributes are matched to evidence properties by name, ignoring case; attributes
                // with no matching property are dropped.
                Type evidenceType = evidence.GetType();

                const BindingFlags BINDING_FLAGS = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public
                                                   | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty;

                // if there is a property with the same name, set it.
                PropertyInfo property = evidenceType.GetProperty(attribute.Name, BINDING_FLAGS);

                if (property == null)
                {
                    continue;
                }

                object value = null;

                if (typeof(IEnumerable<byte>).IsAssignableFrom(property.PropertyType))
                {
                    // Byte properties such as the hash are read from Base64; bad Base64 throws a
                    // FormatException, which is not caught.
                    value = Convert.FromBase64String(attribute.Value);
                }
                else
                {
                    try
                    {
                        value = Convert.ChangeType(attribute.Value, property.PropertyType);
                    }
                    catch (InvalidCastException)
                    {
                        // Only InvalidCastException is skipped; a FormatException or
                        // OverflowException from the conversion still reaches the caller.
                        continue;
                    }
                }

                property.SetValue(evidence, value, new object[] { });
            }

            return evidence;
        }

        /// <summary>
        /// This method tries to get a license evidence class representation based on an evidence name
        /// and its value (as string).
        /// </summary>
        /// <param name="name">The license evidence name</param>
        /// <param name="value">The license evidence value</param>
        /// <returns></returns>
        public ILicenseEvidence GetLicenseEvidence(string name, object value)
        {
            ReadEvidenceBindings();

            ILicenseEvidence evidence;

            // let the object be created specified by the evidence bindings.
            if (_evidenceBindings.ContainsKey(name))
            {
                // Bound types need a public parameterless constructor, otherwise GetConstructor
                // returns null and this call throws.
                evidence = (ILicenseEvidence)_evidenceBindings[name].GetConstructor(new Type[] { }).Invoke(new object[] { });
            }
            else
            {
                // use default interpretation..
                evidence = new LicenseEvidence();
            }

            if (IsCommentedEvidence(name))
            {
                // don't include commented evidences in signature, because early versions sucked as getting to the
                // root of the license file.
                evidence.IncludeInSignature = false;
            }

            evidence.Name = name;
            evidence.Value = value;

            return evidence;
        }

        public virtual bool IsCommentedEvidence(string evidenceName)
        {
            return false;
        }

        #endregion

        public override string ToString()
        {
            return Version;
        }

        /// <summary>
        /// This method will load all evidence bindings at the initial method call or do nothing in all following
        /// call. The evidence bidnings are loaded by calling CreateEvidenceBindings().
        /// </summary>
        /// <returns></returns>
        private void ReadEvidenceBindings()
        {
            if (_evidenceBindings != null)
            {
                return;
            }

            // Checked only once; if a bound type fails the check, the bindings stay set anyway and
            // it is not checked again.
            _evidenceBindings = this.CreateEvidenceBindings();

            foreach (Type evidenceType in _evidenceBindings.Values)
            {
                if (!typeof(ILicenseEvidence).IsAssignableFrom(evidenceType))
                {
                    throw new ArgumentException(string.Format(Messages.InvalidEvidenceType, evidenceType));
                }
            }
        }
    }
}
