using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Syrilix.Common
{
    internal class BindingRedirects
    {
        private static readonly XNamespace ASSEMBLY_BINDING_NAMESPACE = "urn:schemas-microsoft-com:asm.v1";

        private IEnumerable<AssemblyBinding> _bindings;

        public Version GetActualVersion(AssemblyName assemblyName)
        {
            // Only redirects whose name matches and whose old range holds the requested version
            // qualify; the first match in file order wins and gives its newVersion. Throws if Load
            // has not run, since _bindings is still null.
            var possibleVersions =
                _bindings
                    .Where(x => assemblyName.Name == x.Name)
                    .Where(x => assemblyName.Version >= x.MinVersion)
                    .Where(x => assemblyName.Version <= x.MaxVersion)
                    .Select(x => x.NewVersion)
                    .ToArray();

            if (possibleVersions.Any())
            {
                return possibleVersions.First();
            }

            // With no matching redirect, the requested version is returned unchanged.
            return assemblyName.Version;
        }

        public void Load()
        {
            var exeConfigFilePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            var exeConfiguration = exeConfigFilePath.Then(XDocument.Load);

            // The query is lazy: the XML is walked again on every GetActualVersion call. A
            // dependentAssembly without bindingRedirect is skipped; one without assemblyIdentity
            // throws only at that point, not here.
            this._bindings = exeConfiguration
               .Element("configuration")
               .Elements("runtime")
               .Descendants(ASSEMBLY_BINDING_NAMESPACE + "dependentAssembly")
               .Where(x => x.Element(ASSEMBLY_BINDING_NAMESPACE + "bindingRedirect") != null)
               .Select(CreateBinding);
        }

        private static AssemblyBinding CreateBinding(XElement element)
        {
            string name = element.Element(ASSEMBLY_BINDING_NAMESPACE + "assemblyIdentity").Attribute("name").Value;
            string oldVersion = element.Element(ASSEMBLY_BINDING_NAMESPACE + "bindingRedirect").Attribute("oldVersion").Value;
            string newVersion = element.Element(ASSEMBLY_BINDING_NAMESPACE + "bindingRedirect").Attribute("newVersion").Value;

            string oldMinVersion = oldVersion.Split('-').First();
            string oldMaxVersion = oldVersion.Split('-').Last();

            return new AssemblyBinding(name, oldMinVersion, oldMaxVersion, newVersion);
        }
    }
}
