using System.Collections.Generic;
using System.Text;

namespace App.Caching
{
	/// <summary>
	/// An XML element tree built from paths: N("/A/B[1]/C", v) sets the text of C under the second B under A
	/// (indexes count from 0; missing elements are made). ToString() writes the child elements, after the XML
	/// declaration unless N(false) turned it off.
	/// </summary>
	internal class XmlNode
	{
		private readonly string name;
		private readonly List<XmlNode> children = new List<XmlNode>();
		private string text;
		private string inner;
		private bool declaration = true;

		public XmlNode()
		{
		}

		private XmlNode(string name)
		{
			this.name = name;
		}

		/// <summary>Whether ToString() starts with the XML declaration.</summary>
		public void N(bool declaration)
		{
			this.declaration = declaration;
		}

		public void N(string path, string value)
		{
			At(path).text = value;
		}

		/// <summary>Adds XML text as it is inside the element at path.</summary>
		public void Inner(string path, string xml)
		{
			At(path).inner += xml;
		}

		private XmlNode At(string path)
		{
			XmlNode node = this;
			foreach (string segment in path.Trim('/').Split('/'))
			{
				int bracket = segment.IndexOf('[');
				string childName = bracket < 0 ? segment : segment.Substring(0, bracket);
				int index = bracket < 0 ? 0 : StringHelper.hQ(segment.Substring(bracket + 1, segment.Length - bracket - 2), 0);
				List<XmlNode> named = node.children.FindAll(c => c.name == childName);
				while (named.Count <= index)
				{
					XmlNode child = new XmlNode(childName);
					node.children.Add(child);
					named.Add(child);
				}
				node = named[index];
			}
			return node;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(declaration ? "<?xml version=\"1.0\" encoding=\"utf-8\"?>" : "");
			foreach (XmlNode child in children)
			{
				child.Write(sb);
			}
			return sb.ToString();
		}

		private void Write(StringBuilder sb)
		{
			sb.Append('<').Append(name).Append('>').Append(StringHelper.bb(text ?? "")).Append(inner);
			foreach (XmlNode child in children)
			{
				child.Write(sb);
			}
			sb.Append("</").Append(name).Append('>');
		}
	}
}
