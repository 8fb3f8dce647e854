/*
 * Holds a named assembly with minimum, maximum and replacement versions, each parsed from a string
 * when the object is built.
 */
using System;

namespace Syrilix.Common
{
    internal class AssemblyBinding
    {
        public AssemblyBinding(string name, string minVersion, string maxVersion, string newVersion)
        {
            Name = name;
            // Version parsing throws on null or malformed text, so bad input fails here.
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
