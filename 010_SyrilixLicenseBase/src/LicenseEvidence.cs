/*
 * Base name/value evidence item. It supplies a checksum for license signing and a validation hook
 * that subclasses override, and Validate skips items that are disabled.
 */
using System;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    [Serializable]
    public class LicenseEvidence : ILicenseEvidence
    {
        private string _value;

        /// <summary>
        /// New evidence is enabled and counted in the signature by default.
        /// </summary>
        public LicenseEvidence()
        {
            Enabled = true;
            IncludeInSignature = true;
        }

        public LicenseEvidence(string name, string value) : this()
        {
            Name = name;
            // Unlike the Value setter, the constructor stores the text as given, without XML
            // decoding.
            _value = value;
        }

        public bool Enabled { get; set; }

        public bool IncludeInSignature { get; set; }

        public string Name { get; set; }

        public virtual object Value 
        {
            get { return _value; }
            set
            {
                // Null becomes the empty string, and the text is XML-decoded, so encoded input is
                // stored in its plain form.
                _value = (value == null) ? string.Empty : value.ToString();
                _value = XmlUtility.Decode(_value);
            }
        }

        protected virtual byte[] GetChecksumInternal()
        {
            // Hashes the name together with the Value text; subclasses that override Value change
            // what is hashed here.
            return HashGenerator.CalculateHashCode(Name, Value);
        }

        #region ILicenseEvidence Members

        public byte[] GetChecksum()
        {
            return GetChecksumInternal();
        }

        public void Validate(ProductIdentity identity)
        {
            if (!Enabled)
            {
                return;
            }

            ValidateInternal(identity);
        }

        #endregion

        protected virtual void ValidateInternal(ProductIdentity identity)
        {
         
        }
    }
}
