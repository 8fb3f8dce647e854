/*
 * Describes everything needed to wrap a script body as compilable code: its assembly references,
 * imported namespaces, typed named arguments, output names and position offsets. Callers fill it
 * through the Add methods, and other code reads it through the enumerable properties. Clone makes
 * an independent copy of its collections.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class Script
    {
        /// <summary>
        /// References and namespaces are plain lists, so adding the same assembly or namespace
        /// twice keeps both entries.
        /// </summary>
        private IList<Assembly> _references = new List<Assembly>();

        private IList<string> _namespaces = new List<string>();

        private IDictionary<string, Type> _arguments = new Dictionary<string, Type>();

        public string Body { get; set; }

        public bool IsVoid { get; set; }

        public int LineOffset { get; set; }

        public int CharacterOffset { get; set; }
        
        public string ArgumentsDictionaryName { get; set; }

        public string Namespace { get; set; }

        public string AssemblyName { get; set; }

        public IEnumerable<Assembly> References => _references;

        public IEnumerable<string> Namespaces => _namespaces;

        public IEnumerable<KeyValuePair<string, Type>> Arguments => _arguments;

        public void AddReference(string assemblyName)
        {
            // The name is resolved against assemblies already loaded into the current domain.
            var assembly = AppDomain.CurrentDomain.FindAssembly(assemblyName);
            AddReference(assembly);
        }

        public void AddType<T>()
        {
            AddType(typeof(T));
        }

        /// <summary>
        /// The type's assembly is referenced and its namespace is imported, so the script can use
        /// the type by its short name.
        /// </summary>
        public void AddType(Type type)
        {
            var assembly = type.Assembly;
            AddReference(assembly);
            AddNamespace(type.Namespace);
        }

        public void AddNamespace(string name)
        {
            _namespaces.Add(name);
        }

        public void AddArgument(string name, Type dataType)
        {
            // A second argument with the same name throws, because the dictionary uses Add.
            _arguments.Add(name, dataType);
        }

        public void AddReference(Assembly assembly)
        {
            _references.Add(assembly);
        }

        public Script Clone()
        {
            // The new dictionaries and lists let the clone be changed without affecting this
            // script; the Assembly and Type objects themselves are shared.
            return new Script
            {
                Body = Body, Namespace = Namespace, AssemblyName = AssemblyName,
                ArgumentsDictionaryName = ArgumentsDictionaryName, LineOffset = LineOffset, CharacterOffset = CharacterOffset,
                _arguments = new Dictionary<string, Type>(_arguments),
                _references = new List<Assembly>(_references),
                _namespaces = new List<string>(_namespaces)
            };
        }
    }
}
