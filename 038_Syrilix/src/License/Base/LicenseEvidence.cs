using System;
using System.Security;
using Syrilix.License.Base.Exceptions;

namespace Syrilix.License.Base
{
    [Serializable]
    public class LicenseEvidence : ILicenseEvidence
    {
        /// <summary>
        /// Gibt an, ob dieser Nachweis von Bedeutung ist. Er wird dann mitgeprüft
        /// und kann auch Fehler erzeugen. Wenn nicht, wird er zwar noch immer
        /// mitsigniert sein, die Logik aber kümmert sich nicht darum.
        /// </summary>
        public bool Enabled { get; set; }

        public bool IncludeInSignature { get; set; }

        public string Name { get; set; }

        private string? _value;

        /// <summary>
        /// Inhalt des Nachweises. Die Instanz versucht von selbst den Inhalt zu deserialisieren.
        /// Ist das Format nicht bekannt, bleibt der Inhalt ein String.
        /// </summary>
        public virtual object Value
        {
            get { return _value!; }
            set
            {
                _value = (value == null) ? string.Empty : value.ToString();
                _value = XmlUtility.Decode(_value!);
            }
        }

        public LicenseEvidence()
        {
            Enabled = true;
            IncludeInSignature = true;
        }

        public LicenseEvidence(string name, string value)
            : this()
        {
            Name = name;
            _value = value;
        }

        protected virtual byte[] GetChecksumInternal()
        {
            return HashGenerator.CalculateHashCode(Name, Value);
        }

        /// <summary>
        /// Liefert den Hashwert dieses Nachweises.
        /// WICHTIG: Der Wert muss geliefert werden, selbst wenn der Nachweis
        /// nicht aktiv ist!
        /// </summary>
        /// <returns>Hashsumme des Nachweises.</returns>
        public byte[] GetChecksum()
        {
            return GetChecksumInternal();
        }

        /// <summary>
        /// Prüft, ob alles in Ordnung ist. Fehler werden implizit geworfen (wenn nötig).
        /// </summary>
        /// <param name="identity">Identität, die sollte für Nachweis zutreffen.</param>
        public void Validate(ProductIdentity identity)
        {
            if (Enabled)
            {
                ValidateInternal(identity);
            }
        }

        /// <summary>
        /// Prüft, ob alles in Ordnung ist. Fehler werden implizit geworfen (wenn nötig).
        /// </summary>
        /// <param name="identity">Identität, die sollte für Nachweis zutreffen.</param>
        protected virtual void ValidateInternal(ProductIdentity identity)
        {
        }
    }
}
