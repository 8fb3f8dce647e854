using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Syrilix.Common;

namespace Syrilix.Xml
{
    internal static class XIncludeExtender
    {
        private static readonly XNamespace XInclude = "http://www.w3.org/2001/XInclude";

        /// <summary>
        /// Replaces every XInclude element (xi:include href="...") with the content of the file it
        /// names, read from the file system: the file's root element, or its text when
        /// parse="text". Included files may include further files.
        /// </summary>
        public static void ReplaceXIncludes(this XElement element, IFileSystem fileSystem)
        {
            foreach (var include in element.DescendantsAndSelf(XInclude + "include").ToList())
            {
                if (include == element)
                {
                    throw new InvalidOperationException("The root element cannot be an XInclude element.");
                }

                var href = (string)include.Attribute("href");
                if (string.IsNullOrEmpty(href))
                {
                    throw new InvalidOperationException("An XInclude element has no href attribute.");
                }

                string text;
                using (var reader = new StreamReader(fileSystem.Read(href)))
                {
                    text = reader.ReadToEnd();
                }

                if ((string)include.Attribute("parse") == "text")
                {
                    include.ReplaceWith(new XText(text));
                    continue;
                }

                var included = XElement.Parse(text);
                included.ReplaceXIncludes(fileSystem);
                include.ReplaceWith(included);
            }
        }
    }
}
