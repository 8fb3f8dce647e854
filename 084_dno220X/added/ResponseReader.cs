using System;
using System.Collections.Generic;
using System.Xml;

namespace dno220X
{
    /// <summary>
    /// Reads a SOAP response into rows: each element at a result path becomes a row whose names are the paths of its
    /// values below it (lower case, joined by "_"; an attribute adds its name). Status details become errorcode and
    /// errormessage values; a failed status or a fault is raised unless errors are pushed with the rows.
    /// </summary>
    internal class SoapResponseReader
    {
        private readonly qAx context;
        private bool pushErrors;
        private string statusPath;
        private readonly List<string> recordPaths = new List<string>();
        private readonly List<string> detailPaths = new List<string>();
        private string sharedPath;

        public SoapResponseReader(qAx context) { this.context = context; }

        /// <summary>Whether errors go with the rows instead of being raised.</summary>
        public void Q(bool value) { pushErrors = value; }

        /// <summary>The path of the status element.</summary>
        public void XA(string path) { statusPath = path.ToLowerInvariant(); }

        /// <summary>The paths whose elements are also kept as XML (name "record").</summary>
        public void K(qTd<string> paths) { foreach (string path in paths) recordPaths.Add(path.ToLowerInvariant()); }

        /// <summary>The paths of the status details.</summary>
        public void C(qTd<string> paths) { foreach (string path in paths) detailPaths.Add(path.ToLowerInvariant()); }

        /// <summary>The path of an element whose simple values go into every row (null: none).</summary>
        public void Shared(string path) { sharedPath = path == null ? null : path.ToLowerInvariant(); }

        /// <summary>Reads the response and sends a row for each element at one of the result paths.</summary>
        public void p(string response, qTd<string> resultPaths)
        {
            var document = new XmlDocument();
            try
            {
                document.LoadXml(response);
            }
            catch (XmlException ex)
            {
                throw new Ew("500", "The response is not valid XML: " + ex.Message, ex);
            }
            var fault = Find(document.DocumentElement, "/envelope/body/fault");
            if (fault.Count > 0)
            {
                throw new Ew(Text(fault[0], "faultcode"), Text(fault[0], "faultstring"));
            }
            var shared = new List<XmlElement>();
            if (sharedPath != null)
            {
                foreach (XmlElement element in Find(document.DocumentElement, sharedPath))
                {
                    foreach (XmlNode child in element.ChildNodes)
                    {
                        if (child is XmlElement && !HasElements((XmlElement)child)) shared.Add((XmlElement)child);
                    }
                }
            }
            CheckStatus(document, resultPaths);
            foreach (string path in resultPaths)
            {
                foreach (XmlElement element in Find(document.DocumentElement, path.ToLowerInvariant()))
                {
                    var row = context.Da();
                    Flatten(element, "", row, true);
                    foreach (XmlElement value in shared) row.HD(value.LocalName.ToLowerInvariant(), value.InnerText);
                    string lower = path.ToLowerInvariant();
                    if (recordPaths.Contains(lower)) row.HD("record", element.OuterXml);
                    AddDetails(element, lower, row);
                    context.Push(row);
                }
            }
        }

        /// <summary>Raises a failed status that stands outside the rows (unless errors are pushed with the rows).</summary>
        private void CheckStatus(XmlDocument document, qTd<string> resultPaths)
        {
            if (statusPath == null || pushErrors) return;
            foreach (string path in resultPaths)
            {
                if (statusPath.StartsWith(path.ToLowerInvariant() + "/", StringComparison.Ordinal)) return;
            }
            foreach (XmlElement status in Find(document.DocumentElement, statusPath))
            {
                if (!string.Equals(status.GetAttribute("isSuccess"), "false", StringComparison.OrdinalIgnoreCase)) continue;
                foreach (XmlNode child in status.ChildNodes)
                {
                    if (child is XmlElement && string.Equals(child.LocalName, "statusDetail", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new Ew(Text((XmlElement)child, "code"), Text((XmlElement)child, "message"));
                    }
                }
                throw new Ew("500", "The request failed.");
            }
        }

        private void AddDetails(XmlElement element, string path, qKl row)
        {
            bool failed = false;
            if (statusPath != null && statusPath.StartsWith(path + "/", StringComparison.Ordinal))
            {
                foreach (XmlElement status in Find(element, statusPath.Substring(path.Length)))
                {
                    failed |= string.Equals(status.GetAttribute("isSuccess"), "false", StringComparison.OrdinalIgnoreCase);
                }
            }
            foreach (string detailPath in detailPaths)
            {
                if (!detailPath.StartsWith(path + "/", StringComparison.Ordinal)) continue;
                foreach (XmlElement detail in Find(element, detailPath.Substring(path.Length)))
                {
                    string code = Text(detail, "code");
                    string message = Text(detail, "message");
                    if (failed && !pushErrors) throw new Ew(code, message);
                    row.Hs("errorcode", code);
                    row.Hs("errormessage", message);
                }
            }
        }

        private static void Flatten(XmlElement element, string prefix, qKl row, bool self)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Prefix == "xmlns" || attribute.Name == "xmlns" || attribute.Prefix == "xsi") continue;
                row.Hs(prefix + attribute.LocalName.ToLowerInvariant(), attribute.Value);
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                var childElement = child as XmlElement;
                if (childElement == null) continue;
                string name = prefix + childElement.LocalName.ToLowerInvariant();
                if (!HasElements(childElement)) row.Hs(name, childElement.InnerText);
                Flatten(childElement, name + "_", row, false);
            }
        }

        private static bool HasElements(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes) if (child is XmlElement) return true;
            return false;
        }

        private static string Text(XmlElement element, string name)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement && string.Equals(child.LocalName, name, StringComparison.OrdinalIgnoreCase)) return child.InnerText;
            }
            return "";
        }

        /// <summary>The elements at a path of lower-case local names ("/a/b" from the root, or below an element).</summary>
        private static List<XmlElement> Find(XmlElement start, string path)
        {
            var found = new List<XmlElement>();
            string[] parts = path.Trim('/').Split('/');
            bool fromRoot = start.OwnerDocument.DocumentElement == start && string.Equals(start.LocalName, parts[0], StringComparison.OrdinalIgnoreCase);
            var current = new List<XmlElement>();
            int first = 0;
            if (fromRoot) { current.Add(start); first = 1; }
            else current.Add(start);
            for (int i = first; i < parts.Length; i++)
            {
                var next = new List<XmlElement>();
                foreach (XmlElement element in current)
                {
                    foreach (XmlNode child in element.ChildNodes)
                    {
                        if (child is XmlElement && string.Equals(child.LocalName, parts[i], StringComparison.OrdinalIgnoreCase)) next.Add((XmlElement)child);
                    }
                }
                current = next;
            }
            found.AddRange(current);
            return found;
        }
    }
}
