/*
 * Turns license XML nodes into evidence objects for one license file format version. Subclasses
 * supply the version and a table from element names to evidence types, and the virtual properties
 * give the standard root node, key attribute and namespace, which a variant format can override.
 * GetLicenseEvidence with a node reads the element name and inner XML, builds the evidence through
 * the name-based overload, then copies matching attributes onto the result's public properties.
 * The binding table is created and checked on the first lookup and kept afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Syrilix.License.Base;
using Syrilix.License.Xml.Resources;

namespace Syrilix.License.Xml
{
	/// <remarks>
	/// Instances of this class are thread safe.
	/// </remarks>
	internal abstract class XmlLicenseFileDefinition : IXmlLicenseFileDefinition
	{
		#region private constants

		private const string STANDARD_LICENSE_KEY_ATTRIBUTE_NAME = "licenseKey";
		private const string STANDARD_ROOT_NODE_NAME = "license";
		protected const string BASE_XML_NAMESPACE = "http://www.licensing.example/schemas/license";

		#endregion private constants

		#region private fields

		/// <summary>
		/// Null until the first lookup; it then holds the subclass table from evidence element
		/// names to the concrete types built for them.
		/// </summary>
		private IDictionary<string, Type> _evidenceBindings;

		#endregion private fields

		#region protected methods

		/// <summary>
		/// Called from ReadEvidenceBindings on the first lookup. Each value must implement
		/// ILicenseEvidence and have a public parameterless constructor, since GetLicenseEvidence
		/// invokes that constructor.
		/// </summary>
		protected abstract IDictionary<string, Type> CreateEvidenceBindings();

		#endregion protected methods

		#region IXmlLicenseFileDefinition Members

		public abstract string Version
		{
			get;
		}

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
				// The version is appended with no separator, so a version "2" yields the base
				// namespace followed directly by "2".
				return BASE_XML_NAMESPACE + Version;
			}
		}

		public ILicenseEvidence GetLicenseEvidence(IXPathNavigable evidenceNode)
		{
			if (evidenceNode == null)
				throw new ArgumentNullException("evidenceNode");

			XPathNavigator node = evidenceNode.CreateNavigator();
			string name = node.Name;
			string value = node.InnerXml;

			ILicenseEvidence evidence = GetLicenseEvidence(name, value);

			// Each attribute is matched case-insensitively to a public instance property of the
			// concrete evidence type, so an attribute expires binds to a property Expires.
			// Attributes with no such property are ignored.
			foreach (XPathNavigator attribute in node.Select("@*"))
			{
				Type evidenceType = evidence.GetType();
				const System.Reflection.BindingFlags bindingFlags = System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.GetProperty;
				System.Reflection.PropertyInfo propertyInfo = evidenceType.GetProperty(attribute.Name, bindingFlags);

				//nur bekannte Properties verarbeiten!!
				if (propertyInfo != null)
				{
					object convertedValue = null;
					// Byte-sequence properties take Base64 text, and every other property type
					// goes through Convert.ChangeType. A FormatException from either conversion is
					// not caught here and leaves this method.
					if (typeof(IEnumerable<byte>).IsAssignableFrom(propertyInfo.PropertyType))
					{
						convertedValue = Convert.FromBase64String(attribute.Value);
					}
					else
					{
						try
						{
							convertedValue = Convert.ChangeType(attribute.Value, propertyInfo.PropertyType);
						}
						catch (InvalidCastException)
						{
							//wenn der Typ nicht konvertiert werden kann skippen wir die Bindung! 
							//✮ Evidenz kann nich gesetzt werden!
							continue;
						}
					}
					propertyInfo.SetValue(evidence, convertedValue, null);
				}
			}

			return evidence;
		}

		public ILicenseEvidence GetLicenseEvidence(string name, object value)
		{
			ReadEvidenceBindings();

			ILicenseEvidence evidence;
			// Names missing from the table fall back to a plain LicenseEvidence, so unknown
			// elements still become evidence.
			if (_evidenceBindings.ContainsKey(name))
			{
				evidence = (ILicenseEvidence)_evidenceBindings[name].GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
			}
			else
			{
				evidence = new LicenseEvidence();
			}
			// Commented evidence is still created and named, but it is left out of the signature.
			if (IsCommentedEvidence(name)) evidence.IncludeInSignature = false;
			evidence.Name = name;
			evidence.Value = value;
			return evidence;
		}

		public virtual bool IsCommentedEvidence(string evidenceName)
		{
			return false;
		}

		#endregion IXmlLicenseFileDefinition Members

		#region public methods

		public override string ToString()
		{
			return Version;
		}

		#endregion public methods

		#region private methods

		private void ReadEvidenceBindings()
		{
			if (_evidenceBindings != null)
				return;

			_evidenceBindings = CreateEvidenceBindings();

			foreach (Type currentType in _evidenceBindings.Values)
			{
				if (!typeof(ILicenseEvidence).IsAssignableFrom(currentType))
					throw new ArgumentException(String.Format(Messages.InvalidEvidenceType, currentType));
			}
		}

		#endregion private methods
	}
}
