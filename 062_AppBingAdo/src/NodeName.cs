namespace App.BingAdo {
    using System;
    /// <remarks> Holds the name details for a node.</remarks>


    internal sealed class NodeName {
        public String LocalName;
        public String Prefix;
        public String BasePath;
        public String Name;
        public NodeName() {
            LocalName = "";
            Prefix = "";
            BasePath = "";
            Name = "";
        }
        public NodeName(String name) {
            this.LocalName = name;
            this.Prefix = "";
            this.BasePath = "";
            this.Name = name;
        }
        public NodeName(String prefix, String localName,
                    String basePath, String name) {
            this.LocalName = localName;
            this.Prefix = prefix;
            this.BasePath = basePath;
            this.Name = name;
        }

        /// <summary> Returns the path.</summary>
        /// <returns> the path.</returns>
        public String GetPath() {
            String ret = LocalName;
            if (BasePath.Length > 0 
                            && BasePath.EndsWith("/", System.StringComparison.Ordinal) == false) {
                ret = "/" + ret;
            }
            ret = BasePath + ret;
            return (ret);
        }

        /// <summary> Accepts a name or a path.</summary>
        /// <param name='name'> the name or a path to check.</param>
        /// <returns> true if valid, false if not.</returns>
        public bool Matches(String name) {
            bool accept = XmlStringUtil.Bd(Name, name) || XmlStringUtil.Bd(this.LocalName, name)
                        || XmlStringUtil.Bd(name, GetPath());
            return (accept);
        }
    }

}
