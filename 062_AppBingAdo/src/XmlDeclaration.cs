/*
 * Holds version, encoding and standalone values. Reset restores the same defaults as the field
 * initializers ("1.0", "utf-8", true), and Clone returns a memberwise copy.
 */
namespace App.BingAdo {
    using System;
    /// <remarks> XML version descriptor.</remarks>

    internal sealed class XmlDeclaration : XmlNodeBase {
        private String version = "1.0";
        private String encoding = "utf-8";
        private bool standalone = true;
        public XmlDeclaration() {}

        /// <summary> Sets the default values</summary>
        public void Reset() {
            this.version = "1.0";
            this.encoding = "utf-8";
            this.standalone = true;
        }

        public override Object Clone() {
            Object ret = MemberwiseClone();
            return (ret);
        }
    }

}
