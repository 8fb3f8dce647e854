/*
 * Holds a license's named evidence items and signs or checks them. GenerateLicenseKey and
 * CheckLicense both combine the included items' checksums into one hash, take its SHA-1, and sign
 * or verify that digest with DSA, with the base64 signature kept in LicenseKey. CheckLicense first
 * runs each item's own validation, then checks the signature, then the embedded blacklist.
 * ToBinary and FromBinary carry only names and value texts, as ASCII base64 of a binary-serialized
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using Syrilix.License.Base.Exceptions;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    public class LicenseEvidenceSet : IEnumerable<ILicenseEvidence>
    {
        private const int DSA_SERVICE_PROVIDER_ID = 3;
        private const int TEMP_PROFILE_ERROR_CODE = -2146893788;

        /// <summary>
        /// Keyed by evidence name, so a name occurs at most once per set.
        /// </summary>
        private readonly IDictionary<string, ILicenseEvidence> _evidence = new Dictionary<string, ILicenseEvidence>();

        public string LicenseKey { get; set; }

        public static LicenseEvidenceSet FromBinary(byte[] binaryEvidenceSet)
        {
            // Reverses ToBinary: ASCII bytes to base64 text to the serialized dictionary.
            var base64EncodedString = Convert.FromBase64String(Encoding.ASCII.GetString(binaryEvidenceSet));

            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream memoryStream = new MemoryStream(base64EncodedString))
            {
                Dictionary<string, string> evidenceList = (Dictionary<string, string>) formatter.Deserialize(memoryStream);

                LicenseEvidenceSet evidenceSet = new LicenseEvidenceSet();

                foreach (string name in evidenceList.Keys)
                {
                    string value = evidenceList[name];
                    // Rebuilt items are plain LicenseEvidence holding strings, so subclass
                    // validation and checksum rules do not apply to them.
                    LicenseEvidence evidence = new LicenseEvidence(name, value);
                    evidenceSet.AddEvidence(evidence);
                }

                return evidenceSet;
            }
        }

        public ILicenseEvidence this[string name]
        {
            // An unknown name throws KeyNotFoundException here, whereas the Enum indexer throws
            // MissingEvidenceException.
            get { return _evidence[name]; }
        }

        public ILicenseEvidence this[Enum name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                // The enum member's name serves as the evidence name.
                string nameText = name.ToString();
                if (!_evidence.ContainsKey(nameText))
                {
                    throw new MissingEvidenceException(string.Format(Messages.LicenseEvidenceMissing, nameText));
                }

                return _evidence[nameText];
            }
        }

        public void AddEvidence(ILicenseEvidence evidence)
        {
            if (evidence == null)
            {
                throw new ArgumentNullException("evidence");
            }

            // A duplicate name makes Dictionary.Add throw ArgumentException.
            _evidence.Add(evidence.Name, evidence);
        }

        public bool Contains(Enum name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            return _evidence.ContainsKey(name.ToString());
        }

        public bool Contains(string name)
        {
            return _evidence.ContainsKey(name);
        }

        public IEnumerator<ILicenseEvidence> GetEnumerator()
        {
            return _evidence.Values.GetEnumerator();
        }

        public byte[] ToBinary()
        {
            Dictionary<string, string> evidenceList = new Dictionary<string, string>();

            foreach (ILicenseEvidence licenseEvidence in _evidence.Values)
            {
                // Values are kept as ToString text, so MachineNames and ProductIdentity are stored
                // in their default element form, which their Parse methods read back.
                object value = licenseEvidence.Value ?? string.Empty;
                evidenceList.Add(licenseEvidence.Name, value.ToString());
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(memoryStream, evidenceList);

                string base64EncodedString = Convert.ToBase64String(memoryStream.ToArray());
                return Encoding.ASCII.GetBytes(base64EncodedString);
            }
        }

        #region Implementation of IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _evidence.Values.GetEnumerator();
        }

        #endregion

        public void CheckLicense(string publicKey, ProductIdentity identity)
        {
            // Evidence checks such as expiry or machine name run first and throw their own
            // exceptions before the signature and blacklist are considered.
            ValidateEvidence(identity);
            CheckLicenseKey(publicKey);

            // Reached only after the signature has been verified.
            if (BlackList.Contains(this))
            {
                throw new DeactivatedLicenseException(Messages.BlacklistedLicense);
            }
        }


        public bool Intersects(LicenseEvidenceSet otherEvidenceSet)
        {
            if (otherEvidenceSet == null)
            {
                return false;
            }

            // Only names present in both sets are compared; names found in just one set are
            // ignored, so two sets with no shared names count as intersecting.
            foreach (string key in _evidence.Keys)
            {
                if (!otherEvidenceSet.Contains(key))
                {
                    continue;
                }

                object thisValue = otherEvidenceSet[key].Value;
                object thatValue = _evidence[key].Value;

                if (thatValue == null)
                {
                    if (thisValue == null)
                    {
                        continue;
                    }
                    return false;
                }

                // Values are compared by their ToString text using ordinal, case-sensitive
                // equality.
                if (!thatValue.ToString().Equals(thisValue.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        public byte[] GetEvidenceHashCode()
        {
            // Only items with IncludeInSignature are combined; at least one must be included, and
            // all their checksums must have the same length.
            return HashGenerator.CombineHashes(_evidence.Values.Where(currentEvidence => currentEvidence.IncludeInSignature).Select(currentEvidence => currentEvidence.GetChecksum()).ToArray());
        }

        public void GenerateLicenseKey(string privateKey)
        {
            if (_evidence.Count == 0)
            {
                throw new InvalidOperationException("The license contains no evidence, therefore it is not possible to create a license-key!");
            }

            byte[] evidenceHash = GetEvidenceHashCode();
            using (SHA1 sha = SHA1.Create())
            {
                using (DSACryptoServiceProvider dsa = GetDsa(privateKey))
                {
                    // The signature covers the SHA-1 of the combined evidence hash;
                    // CheckLicenseKeySafe repeats both steps before verifying.
                    byte[] sha1Hash = sha.ComputeHash(evidenceHash);
                    byte[] evidenceHashCodeSignature = dsa.CreateSignature(sha1Hash);
                    LicenseKey = Convert.ToBase64String(evidenceHashCodeSignature);
                }
            }
        }

        private static DSACryptoServiceProvider GetDsa(string key)
        {
            // Serves both signing with a private key and verifying with a public key; the caller
            // disposes the returned provider.
            var cspParameters = new CspParameters {ProviderType = DSA_SERVICE_PROVIDER_ID, Flags = CspProviderFlags.UseExistingKey};
            var dsa = new DSACryptoServiceProvider(cspParameters);

            try
            {
                dsa.FromXmlString(key);
            }
            catch (CryptographicException ex)
            {
                int hresult = GetHResult(ex);
                if (hresult != TEMP_PROFILE_ERROR_CODE)
                {
                    throw;
                }

                // Only the code named for a temporary user profile is turned into an
                // InvalidOperationException that names the current user; every other cryptographic
                // error is rethrown.
                throw new InvalidOperationException(string.Format(Messages.TemporaryUserProfileErrorMessage, Environment.UserName), ex);
            }

            return dsa;
        }

        private static int GetHResult(CryptographicException ex)
        {
            // Reads Exception.HResult by reflection, including non-public accessors; if the
            // property is not found it returns 0, which never equals the temporary-profile code.
            BindingFlags nonpublicInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            PropertyInfo property = typeof (Exception).GetProperty("HResult", nonpublicInstance);
            if (property == null)
            {
                return 0;
            }

            return (int) property.GetValue(ex, new object[0]);
        }

        private void ValidateEvidence(ProductIdentity identity)
        {
            foreach (ILicenseEvidence evidence in _evidence.Values)
            {
                // Items that are disabled return at once inside LicenseEvidence.Validate.
                evidence.Validate(identity);
            }
        }


        private void CheckLicenseKey(string publicKey)
        {
            // Every failure, including a null or malformed base64 LicenseKey, surfaces as
            // InvalidSignatureException.
            try
            {
                CheckLicenseKeySafe(publicKey);
            }
            catch (InvalidSignatureException)
            {
                // This handler comes before the general one, so a plain mismatch gets the
                // invalid-key message instead of being wrapped.
                throw new InvalidSignatureException(Messages.InvalidLicenseKey);
            }
            catch (Exception ex)
            {
                throw new InvalidSignatureException(string.Format(Messages.LicenseKeyValidationErrorMessage, ex.Message), ex);
            }
        }

        private void CheckLicenseKeySafe(string publicKey)
        {
            // Must yield the same bytes as at signing, so changing any included name, value or
            // IncludeInSignature flag, or UseFixedHashCalculation, makes verification fail.
            byte[] evidenceHashCode = GetEvidenceHashCode();

            byte[] sha1Hash = ComputeSha1(evidenceHashCode);
            byte[] licenseKeyArray = Convert.FromBase64String(LicenseKey);

            if (!IsValidLicense(publicKey, sha1Hash, licenseKeyArray))
            {
                throw new InvalidSignatureException();
            }
        }

        private static byte[] ComputeSha1(byte[] currentEvidenceHash)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(currentEvidenceHash);
            }
        }

        private static bool IsValidLicense(string publicKey, byte[] sha1Hash, byte[] licenseKeyArray)
        {
            using (DSACryptoServiceProvider dsa = GetDsa(publicKey))
            {
                // A mismatched signature gives false, which the caller turns into an exception.
                return dsa.VerifySignature(sha1Hash, licenseKeyArray);
            }
        }
    }
}
