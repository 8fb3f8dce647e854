// Stand-in for the Secure Store service (Microsoft.BusinessData.Infrastructure.SecureStore and Microsoft.Office.SecureStoreService.Server): target applications and their credentials held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Microsoft.SharePoint;

namespace Microsoft.BusinessData.Infrastructure.SecureStore
{
    public enum SecureStoreCredentialType { UserName = 0, Password = 1, Pin = 2, Key = 3, Generic = 4, WindowsUserName = 5, WindowsPassword = 6, Certificate = 7, CertificatePassword = 8 }

    public interface ITargetApplicationField
    {
        string Name { get; }
        SecureStoreCredentialType CredentialType { get; }
    }

    public interface ISecureStoreCredential : IDisposable
    {
        SecureString Credential { get; }
        SecureStoreCredentialType CredentialType { get; }
    }
}

namespace Microsoft.Office.SecureStoreService.Server
{
    using Microsoft.BusinessData.Infrastructure.SecureStore;

    public class TargetApplication
    {
        public TargetApplication(string name) { Name = name; }
        public string Name { get; }
    }

    public class TargetApplicationField : ITargetApplicationField
    {
        public TargetApplicationField(string name, SecureStoreCredentialType credentialType) { Name = name; CredentialType = credentialType; }
        public string Name { get; }
        public SecureStoreCredentialType CredentialType { get; }
    }

    public class SecureStoreCredential : ISecureStoreCredential
    {
        public SecureStoreCredential(SecureString credential, SecureStoreCredentialType credentialType) { Credential = credential; CredentialType = credentialType; }
        public SecureString Credential { get; }
        public SecureStoreCredentialType CredentialType { get; }
        public void Dispose() { }
    }

    public class SecureStoreCredentialCollection : List<ISecureStoreCredential>, IDisposable
    {
        public SecureStoreCredentialCollection(IEnumerable<ISecureStoreCredential> credentials) : base(credentials) { }
        public void Dispose() { foreach (var credential in this) credential.Dispose(); }
    }

    /// <summary>Reads the target applications of the farm's secure store (filled by the host with Store).</summary>
    public class SecureStoreProvider
    {
        private static readonly Dictionary<string, List<KeyValuePair<TargetApplicationField, string>>> Applications =
            new Dictionary<string, List<KeyValuePair<TargetApplicationField, string>>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Context is never read here: one static store serves every caller, whereas the real
        /// provider reads the credentials of the Secure Store service application that its Context
        /// points to.
        /// </summary>
        public SPServiceContext Context { get; set; }

        /// <summary>Creates or replaces a target application with its fields and values (what the store's administration does).</summary>
        public static void Store(string applicationId, params KeyValuePair<TargetApplicationField, string>[] fields)
        {
            // A second Store under the same id replaces the earlier fields. Ids match
            // case-insensitively.
            Applications[applicationId] = fields.ToList();
        }

        public IList<TargetApplication> GetTargetApplications() => Applications.Keys.Select(k => new TargetApplication(k)).ToList();

        public IList<ITargetApplicationField> GetTargetApplicationFields(string applicationId) => Get(applicationId).Select(f => (ITargetApplicationField)f.Key).ToList();

        public SecureStoreCredentialCollection GetCredentials(string applicationId) =>
            new SecureStoreCredentialCollection(Get(applicationId).Select(f => (ISecureStoreCredential)new SecureStoreCredential(ToSecure(f.Value), f.Key.CredentialType)));

        private static List<KeyValuePair<TargetApplicationField, string>> Get(string applicationId) =>
            Applications.TryGetValue(applicationId, out var fields) ? fields : throw new SecureStoreServiceTargetApplicationNotFoundException("Target application '" + applicationId + "' not found.");

        private static SecureString ToSecure(string value)
        {
            var secure = new SecureString();
            foreach (char c in value ?? string.Empty) secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }

    public class SecureStoreServiceTargetApplicationNotFoundException : Exception
    {
        public SecureStoreServiceTargetApplicationNotFoundException(string message) : base(message) { }
    }
}
