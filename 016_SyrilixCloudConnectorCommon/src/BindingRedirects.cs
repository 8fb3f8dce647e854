/*
 * Keeps a list of assembly version redirects and maps a requested assembly to the version it
 * should load. Redirects come from Add and from LoadFromConfiguration, which reads bindingRedirect
 * entries from the executable's configuration file. GetActualVersion returns the new version of
 * the first matching redirect, so earlier entries win.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Syrilix.Common;

namespace Syrilix.CloudConnector.Common
{
    public class BindingRedirects
    {
        private readonly List<AssemblyBinding> _bindings = new List<AssemblyBinding>();
        private static readonly XNamespace ASSEMBLY_BINDING_NAMESPACE = "urn:schemas-microsoft-com:asm.v1";

        public void Add(string assemblyName, string version) => _bindings.Add(new AssemblyBinding(assemblyName, "0.0.0.0", version, version));

        internal Version GetActualVersion(AssemblyName assemblyName)
        {
            // A match needs an equal name and a version inside the inclusive range; with no match
            // the requested version is returned.
            var tmp = (from x in _bindings
                       where assemblyName.Name == x.Name
                       where assemblyName.Version >= x.MinVersion
                       where assemblyName.Version <= x.MaxVersion
                       select x.NewVersion).ToArray();
            return tmp.Any() ? tmp.First() : assemblyName.Version;
        }

        internal void LoadFromConfiguration()
        {
            // With no configuration or runtime element the chain yields null and nothing is added;
            // entries lacking bindingRedirect are skipped.
            _bindings.AddRange(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None)
                                                   .FilePath
                                                   .Then(XDocument.Load)
                                                   .Element("configuration")
                                                   ?.Element("runtime")
                                                   ?.Descendants(ASSEMBLY_BINDING_NAMESPACE + "dependentAssembly")
                                                   .Where(x => x.Element(ASSEMBLY_BINDING_NAMESPACE + "bindingRedirect") != null)
                                                   .Select(CreateBinding) ?? Array.Empty<AssemblyBinding>());
        }

        private static AssemblyBinding CreateBinding(XElement element)
        {
            var name = element.Element(ASSEMBLY_BINDING_NAMESPACE + "assemblyIdentity")
                              ?.Attribute("name")
                              ?.Value;

            var oldVersion = element.Element(ASSEMBLY_BINDING_NAMESPACE + "bindingRedirect")
                                    ?.Attribute("oldVersion")
                                    ?.Value;

            var newVersion = element.Element(ASSEMBLY_BINDING_NAMESPACE + "bindingRedirect")
                                    ?.Attribute("newVersion")
                                    ?.Value;

            var lowerVersion = oldVersion?.Split('-').First();
            var upperVersion = oldVersion?.Split('-').Last();

            return new AssemblyBinding(name, lowerVersion, upperVersion, newVersion);
        }
    }

    internal class AssemblyBinding
    {
        public AssemblyBinding(string name, string minVersion, string maxVersion, string newVersion)
        {
            Name = name;
            // A missing attribute leaves a string null, and the Version constructor throws on it.
            MinVersion = new Version(minVersion);
            MaxVersion = new Version(maxVersion);
            NewVersion = new Version(newVersion);
        }

        public string Name { get; }
        public Version MinVersion { get; }
        public Version MaxVersion { get; }
        public Version NewVersion { get; }
    }
}
