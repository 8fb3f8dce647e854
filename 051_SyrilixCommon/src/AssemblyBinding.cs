/*
 * Holds an assembly name with a minimum and maximum version; the Version constructor parses both
 * bounds, so a malformed version string throws during construction.
 */
using System;

namespace Syrilix.Common
{
    internal class AssemblyBinding
    {
        public AssemblyBinding(string name, string minVersion, string maxVersion)
        {
            Name = name;
            MinVersion = new Version(minVersion);
            MaxVersion = new Version(maxVersion);
        }

        public string Name { get; }

        public Version MinVersion { get; }

        public Version MaxVersion { get; }
    }
}
