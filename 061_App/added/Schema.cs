using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace App.Cryptography {
	/// <summary>
	/// What a service's $metadata document gives: its OData version (e) and its schemas (cvi), each with the entity
	/// sets and singletons of its container and their navigation properties.
	/// </summary>
	internal class SchemaResponse {
		internal double e;
		internal readonly List<SchemaGroup> cvi = new List<SchemaGroup>();

		internal static SchemaResponse Parse(string xml) {
			SchemaResponse response = new SchemaResponse();
			XDocument document = XDocument.Parse(xml);
			string version = null;
			foreach (XElement element in document.Descendants()) {
				foreach (XAttribute attribute in element.Attributes()) {
					if (attribute.Name.LocalName == "DataServiceVersion" || (element.Name.LocalName == "Edmx" && attribute.Name.LocalName == "Version")) {
						version = version ?? attribute.Value;
					}
				}
			}
			double.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out response.e);
			List<XElement> schemas = document.Descendants().Where(x => x.Name.LocalName == "Schema").ToList();
			foreach (XElement schema in schemas) {
				SchemaGroup group = new SchemaGroup();
				foreach (XElement set in schema.Descendants().Where(x => x.Name.LocalName == "EntitySet" || x.Name.LocalName == "Singleton")) {
					SchemaTable table = new SchemaTable();
					table.D = (string)set.Attribute("Name");
					table.R = set.Name.LocalName == "Singleton";
					string type = LocalName((string)set.Attribute("EntityType") ?? (string)set.Attribute("Type"));
					foreach (XElement entityType in schemas.SelectMany(x => x.Elements()).Where(x => x.Name.LocalName == "EntityType" && (string)x.Attribute("Name") == type)) {
						foreach (XElement navigation in entityType.Elements().Where(x => x.Name.LocalName == "NavigationProperty")) {
							NavigationLink link = new NavigationLink();
							link.T = (string)navigation.Attribute("Name");
							link.i = IsCollection(navigation, schemas);
							table.F.cve.Add(link);
						}
					}
					group.B.Add(table);
				}
				response.cvi.Add(group);
			}
			return response;
		}

		private static string LocalName(string qualified) {
			return qualified == null ? null : qualified.Substring(qualified.LastIndexOf('.') + 1);
		}

		/// <summary>
		/// Whether a navigation property leads to many entities (v4: a Collection type; v3: its association's end
		/// has multiplicity *).
		/// </summary>
		private static bool IsCollection(XElement navigation, List<XElement> schemas) {
			string type = (string)navigation.Attribute("Type");
			if (type != null) {
				return type.StartsWith("Collection(");
			}
			string association = LocalName((string)navigation.Attribute("Relationship"));
			string role = (string)navigation.Attribute("ToRole");
			foreach (XElement end in schemas.SelectMany(x => x.Elements()).Where(x => x.Name.LocalName == "Association" && (string)x.Attribute("Name") == association).SelectMany(x => x.Elements())) {
				if (end.Name.LocalName == "End" && (string)end.Attribute("Role") == role) {
					return (string)end.Attribute("Multiplicity") == "*";
				}
			}
			return false;
		}
	}

	/// <summary>
	/// A schema of the document: its entity sets and singletons (B).
	/// </summary>
	internal class SchemaGroup {
		internal readonly List<SchemaTable> B = new List<SchemaTable>();
	}

	/// <summary>
	/// An entity set or singleton: its name (D), whether it is a singleton (R) and its navigation properties (F).
	/// </summary>
	internal class SchemaTable {
		internal string D;
		internal bool R;
		internal readonly NavigationSet F = new NavigationSet();
	}

	internal class NavigationSet {
		internal readonly List<NavigationLink> cve = new List<NavigationLink>();
	}

	/// <summary>
	/// A navigation property: its name (T) and whether it leads to many entities (i).
	/// </summary>
	internal class NavigationLink {
		internal string T;
		internal bool i;
	}
}
