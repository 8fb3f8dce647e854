/*
 * Holds a named string setting with a flag and can parse its value as a boolean.
 */
namespace ft220W
{
    using System;

    internal sealed class ConnectionProperty
    {
        private string name;
        private string value;
        private bool flag;

        public bool GetFlag()
        {
            return this.flag;
        }

        /// <summary>
        /// The name comparison is delegated to Tso.H.
        /// </summary>
        public bool NameEquals(string other)
        {
            return Tso.H(this.name, other);
        }

        public string GetName()
        {
            return this.name;
        }

        public string GetValue()
        {
            return this.value;
        }

        /// <summary>
        /// Case and surrounding spaces are ignored, so " Yes " gives true. Only 1/yes/true and
        /// 0/no/false are accepted; anything else throws CodedException with code 202.
        /// </summary>
        public bool GetBoolean()
        {
            string text = this.value.ToLower().Trim();
            if (text.Equals("1") || text.Equals("yes") || text.Equals("true"))
            {
                return true;
            }

            if (text.Equals("0") || text.Equals("no") || text.Equals("false"))
            {
                return false;
            }

            throw new CodedException(202, "Error parsing boolean value \"" + this.name + "\": [" + this.value + "]");
        }
    }
}
