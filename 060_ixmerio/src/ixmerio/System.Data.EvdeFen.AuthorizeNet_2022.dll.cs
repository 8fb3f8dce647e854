/*
 * Supplies runtime license-key lookup plus the design-time and data-access types of a data
 * provider. The LicenseContext subclass fills a table of assembly-qualified type names to keys on
 * its first GetSavedLicenseKey call. The table comes from a serialized ".licenses" manifest
 * resource or from the app domain's configured license file, and later calls only read it. The
 * converter, property sorter, file and folder editors and the two attributes shape how connection
 * properties appear in a property grid. The transaction, adapter and reader mostly forward to
 * their base classes, and the big-decimal wrapper hands out values the reader produces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.IO;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using ixmerio;
namespace ixmerio {
    /// <summary>
    /// A license context whose key table is loaded at most once per instance; after the first
    /// GetSavedLicenseKey call, b is never null again.
    /// </summary>
    internal sealed class wfP : LicenseContext {
        /// <summary>
        /// Key table indexed by a type's AssemblyQualifiedName with string values; set either by G
        /// from deserialized license data or to an empty table when nothing was found.
        /// </summary>
        internal Hashtable b;
        /// <summary>
        /// Tries the license file when no assembly is passed, then manifest resources, then the
        /// resolved file, and finally falls back to an empty table. Each lookup after that is a
        /// plain table read, so a failed load is not retried on later calls.
        /// </summary>
        public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) {
            if (b == null) {
                Uri licenseUri;
                licenseUri = null;
                // The app domain's license file path is consulted only when the caller gave no
                // resource assembly.
                if (resourceAssembly == (Assembly)null) {
                    string licenseFile, applicationBase;
                    licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
                    // ApplicationBase is read under an asserted unrestricted file permission, and
                    // the finally block revokes the assert even if the read throws, so the
                    // elevation covers only this one property access.
                    System.Security.Permissions.FileIOPermission permission = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted);
                    permission.Assert();
                    try {
                        applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                    }
                    finally {
                        System.Security.CodeAccessPermission.RevertAssert();
                    }
                    if (licenseFile != null & applicationBase != null) {
                        licenseUri = new Uri(new Uri(applicationBase), licenseFile);
                    }
                }
                // Entered only when no license file location was resolved and no assembly was
                // passed; the entry assembly is tried first and may be null, as it is when the
                // process has no managed entry point.
                if (licenseUri == (Uri)null & resourceAssembly == (Assembly)null) {
                    Assembly candidate;
                    resourceAssembly = Assembly.GetEntryAssembly();
                    // Without an entry assembly, every loaded assembly is scanned, and the scan
                    // stops at the first one that carries a matching resource.
                    if (resourceAssembly == (Assembly)null) {
                        Assembly[] assemblies;
                        assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        for (int index = 0; index < assemblies.Length; index++) {
                            candidate = assemblies[index];
                            // An AssemblyBuilder is a dynamic assembly with no on-disk code base,
                            // so no file name can be derived from it.
                            if (candidate is System.Reflection.Emit.AssemblyBuilder) {
                                continue;
                            }
                            string fileName;
                            // The resource name is derived from the assembly's file name; for a
                            // code base ending in "/Tools.dll" the resource sought is
                            // "Tools.dll.licenses" and the name expected inside it is "TOOLS.DLL".
                            fileName = new Uri(candidate.EscapedCodeBase, true).LocalPath;
                            fileName = new FileInfo(fileName).Name;
                            Stream stream;
                            // An exact-name lookup comes first; FindManifestResource retries the
                            // lookup ignoring case.
                            stream = candidate.GetManifestResourceStream(fileName + ".licenses");
                            if (stream == null) {
                                stream = FindManifestResource(candidate, fileName + ".licenses");
                            }
                            if (stream != null) {
                                // The loop breaks once a stream is found, even if G rejects its
                                // contents, so later assemblies are not searched.
                                G(stream, fileName.ToUpper(CultureInfo.InvariantCulture), this);
                                break;
                            }
                        }
                    } else {
                        // Same derivation of the resource name as in the scan, applied to the
                        // entry assembly alone.
                        string fileName;
                        fileName = new Uri(resourceAssembly.EscapedCodeBase, true).LocalPath;
                        fileName = new FileInfo(fileName).Name;
                        string resourceName;
                        resourceName = fileName + ".licenses";
                        Stream stream;
                        stream = resourceAssembly.GetManifestResourceStream(resourceName);
                        if (stream == null) {
                            // Inline case-insensitive search over the resource names, using the
                            // invariant culture so results do not depend on the current culture;
                            // the first match wins.
                            string match;
                            match = null;
                            CompareInfo compareInfo;
                            compareInfo = CultureInfo.InvariantCulture.CompareInfo;
                            string name;
                            string[] names;
                            names = resourceAssembly.GetManifestResourceNames();
                            for (int index = 0; index < names.Length; index++) {
                                name = names[index];
                                if (compareInfo.Compare(name, resourceName, CompareOptions.IgnoreCase) == 0) {
                                    match = name;
                                    break;
                                }
                            }
                            if (match != null) {
                                stream = resourceAssembly.GetManifestResourceStream(match);
                            }
                        }
                        if (stream != null) {
                            G(stream, fileName.ToUpper(CultureInfo.InvariantCulture), this);
                        }
                    }
                }
                // Reached with a resolved license file location; the file is opened only if no key
                // table has been loaded yet.
                if (licenseUri != (Uri)null & b == null) {
                    Stream stream;
                    stream = OpenLicenseFile(licenseUri);
                    if (stream != null) {
                        string[] segments;
                        string lastSegment, baseName;
                        segments = licenseUri.Segments;
                        lastSegment = segments[segments.Length - 1];
                        // The expected name is the last URI segment up to its final dot,
                        // upper-cased; "MyApp.licenses" gives "MYAPP".
                        baseName = lastSegment.Substring(0, lastSegment.LastIndexOf("."));
                        G(stream, baseName.ToUpper(CultureInfo.InvariantCulture), this);
                    }
                }
                // An empty table is stored so that later calls skip the whole search and return
                // null for every type.
                if (b == null) {
                    b = new Hashtable();
                }
            }
            string key;
            // A type with no entry yields null, which is what callers of GetSavedLicenseKey
            // receive as "no saved key".
            key = (string)b[type.AssemblyQualifiedName];
            return key;
        }
        /// <summary>
        /// Returns the stream of the first resource whose name equals resourceName ignoring case.
        /// If none matches, the original name is still tried, and GetManifestResourceStream returns
        /// null when that resource is absent.
        /// </summary>
        private Stream FindManifestResource(Assembly assembly, string resourceName) {
            CompareInfo compareInfo;
            compareInfo = CultureInfo.InvariantCulture.CompareInfo;
            string name;
            string[] names = assembly.GetManifestResourceNames();
            for (int index = 0; index < names.Length; index++) {
                name = names[index];
                if (compareInfo.Compare(name, resourceName, CompareOptions.IgnoreCase) == 0) {
                    resourceName = name;
                    break;
                }
            }
            Stream stream;
            stream = assembly.GetManifestResourceStream(resourceName);
            return stream;
        }
        /// <summary>
        /// Deserializes license data and installs its table into context only if the payload is an
        /// object array whose first element is a string equal to expectedName. The second element
        /// is then cast to Hashtable, so a payload of another shape throws at the cast.
        /// </summary>
        internal void G(Stream stream, string expectedName, wfP context) {
            // Types in the stream are resolved through LicenseSerializationBinder, which rejects
            // any type outside its fixed list.
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Binder = new LicenseSerializationBinder();
            // PermitOnly narrows the stack to the serialization permission while Assert grants it
            // for the call. Both are reverted in the finally block, whether Deserialize returns or
            // throws.
            new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter).PermitOnly();
            new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter).Assert();
            object graph;
            try {
                graph = formatter.Deserialize(stream);
            }
            finally {
                System.Security.CodeAccessPermission.RevertAssert();
                System.Security.CodeAccessPermission.RevertPermitOnly();
            }
            // Any graph that is not an object array is ignored and leaves context.b unchanged.
            if (graph is object[]) {
                object[] entries;
                entries = (object[])graph;
                // Comparison is ordinal and case-sensitive, which is why callers upper-case the
                // name they pass.
                if (entries[0] is string & expectedName != null && expectedName.Equals((string)entries[0])) {
                    context.b = (Hashtable)entries[1];
                }
            }
        }
        /// <summary>
        /// Opens the license location through WebClient, so file URIs as well as other schemes
        /// WebClient supports are read. Any exception is swallowed and surfaces as a null stream,
        /// which the caller treats as "no license file".
        /// </summary>
        private static Stream OpenLicenseFile(Uri licenseUri) {
            Stream stream = null;
            System.Security.PermissionSet permissions = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
            permissions.Assert();
            try {
                try {
                    // Runs under an asserted unrestricted permission set that the outer finally
                    // revokes.
                    stream = new System.Net.WebClient().OpenRead(licenseUri.ToString());
                }
                catch (Exception) {
                }
            }
            finally {
                System.Security.CodeAccessPermission.RevertAssert();
            }
            return stream;
        }
        /// <summary>
        /// Limits deserialization to the Hashtable and the comparer and hash-provider types a
        /// Hashtable can carry.
        /// </summary>
        private sealed class LicenseSerializationBinder : SerializationBinder {
            private static readonly string[] AllowedTypes = new string[] {
                "System.Collections.Hashtable",
                "System.OrdinalComparer",
                "System.CultureAwareComparer",
                "System.Collections.CaseInsensitiveComparer",
                "System.Collections.CaseInsensitiveHashCodeProvider"
            };
            public override Type BindToType(string assemblyName, string typeName) {
                // The type must be on the list and come from an assembly whose name starts with
                // "mscorlib"; anything else, including a null name, throws and aborts Deserialize.
                if (assemblyName == null || typeName == null || Array.IndexOf(AllowedTypes, typeName) < 0 || !assemblyName.StartsWith("mscorlib", StringComparison.Ordinal)) {
                    throw new SerializationException("Unexpected type in license data: " + typeName);
                }
                // Rebuilds an assembly-qualified name, such as "System.Collections.Hashtable,
                // mscorlib, ..." for the Hashtable, so the runtime loads that exact type.
                return Type.GetType(typeName + ", " + assemblyName);
            }
        }
    }
}
namespace System.Data.CData.AuthorizeNet {
    /// <summary>
    /// Property converter that offers a drop-down of candidate values taken from a
    /// CandidateValueAttribute on the property being edited.
    /// </summary>
    public class AuthorizeNetConnectionStringBuilderConverter : TypeConverter {
        /// <summary>
        /// Reports conversion as possible for every type, but ConvertTo and ConvertFrom only pass
        /// strings through.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            return true;
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
            bool a;
            a = true;
            return a;
        }
        /// <summary>
        /// A non-string value is not converted; the `as` cast makes it null.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
            object a;
            a = value as string;
            return a;
        }
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
            object a;
            a = value as string;
            return a;
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            bool a;
            a = true;
            return a;
        }
        /// <summary>
        /// Reads the CandidateValueAttribute of the property under edit; context and its
        /// PropertyDescriptor must be non-null here.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            CandidateValueAttribute a = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
            if (a != null) {
                string b = a.Value;
                // Candidates are split on commas with no trimming; "A,B,C" gives three entries,
                // while "A, B" gives "A" and " B".
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(b.Split(','));
            }
            // Without the attribute, the base TypeConverter decides; it supplies no standard
            // values.
            return base.GetStandardValues(context);
        }
    }
    /// <summary>
    /// Orders properties in an expandable grid by a stored name list unless the grid is set to
    /// alphabetical sorting.
    /// </summary>
    public class AuthorizeNetConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
        /// <summary>
        /// Lazily built name order, shared by every instance and kept for the life of the process.
        /// </summary>
        private static string[] PROPERTIES = null;
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return true;
        }
        /// <summary>
        /// The editor service is probed as a Control to find its hosting PropertyGrid; outside such
        /// a grid, the stored order is used.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes) {
            PropertyDescriptorCollection a = TypeDescriptor.GetProperties(value, attributes);
            System.Windows.Forms.Control b = context.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Control;
            // In alphabetical mode the collection is returned unsorted, leaving the ordering to
            // the grid.
            if (b != null && b.Parent is System.Windows.Forms.PropertyGrid) {
                if (((System.Windows.Forms.PropertyGrid)b.Parent).PropertySort == System.Windows.Forms.PropertySort.Alphabetical) {
                    return a;
                }
            }
            // PropertyDescriptorCollection.Sort places the listed names first in list order and
            // sorts the remaining properties alphabetically after them.
            return a.Sort(GetStoredProperties());
        }
        /// <summary>
        /// Builds the name array from the b member of each element of the array returned by
        /// ProviderDataConnection.L(null). The array is built once; later calls reuse the cached
        /// array.
        /// </summary>
        private static string[] GetStoredProperties() {
            if (PROPERTIES == null) {
                global::ixmerio.CatalogProperty[] a = ProviderDataConnection.L(null);
                string[] b = new string[a.Length];
                for (int c = 0; c < b.Length; c++) {
                    b[c] = a[c].b;
                }
                PROPERTIES = b;
            }
            return PROPERTIES;
        }
    }
    /// <summary>
    /// Grid editor that opens a modal file dialog for a path property.
    /// </summary>
    public class FileSelector : UITypeEditor {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
            System.Windows.Forms.OpenFileDialog a = new System.Windows.Forms.OpenFileDialog();
            // CheckFileExists is off so a path to a file that does not exist yet can be entered.
            a.CheckFileExists = false;
            System.Windows.Forms.DialogResult b = a.ShowDialog();
            if (b == System.Windows.Forms.DialogResult.OK) {
                return a.FileName;
            } else {
                // Cancel or close keeps the property's current value.
                return value;
            }
        }
    }
    /// <summary>
    /// Grid editor that opens a modal folder browser and returns the chosen path, or the unchanged
    /// value if the dialog is not confirmed.
    /// </summary>
    public class FolderSelector : UITypeEditor {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
            System.Windows.Forms.FolderBrowserDialog a = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult b = a.ShowDialog();
            if (b == System.Windows.Forms.DialogResult.OK) {
                return a.SelectedPath;
            } else {
                return value;
            }
        }
    }
    /// <summary>
    /// Marks a property with a comma-separated list of allowed values, which the converter's
    /// GetStandardValues splits into the drop-down entries.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class CandidateValueAttribute : Attribute {
        private string _value;
        public string Value {
            get {
                return _value;
            }
        }
        public CandidateValueAttribute(string value) {
            _value = value;
        }
    }
    /// <summary>
    /// Property attribute that carries one integer, NamedInt, set as a named argument; it defaults
    /// to 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class MyBrowsableAttribute : Attribute {
        private int namedInt;
        public MyBrowsableAttribute() {
        }
        public int NamedInt {
            get {
                return namedInt;
            }
            set {
                namedInt = value;
            }
        }
    }
    /// <summary>
    /// Transaction that is pending from construction until the first Commit or Rollback; any later
    /// call to either throws InvalidOperationException.
    /// </summary>
    public class AuthorizeNetTransaction : DbTransaction {
        private AuthorizeNetConnection connection;
        /// <summary>
        /// True from construction until Commit or Rollback completes.
        /// </summary>
        private bool open;
        private IsolationLevel isolationLevel;
        /// <summary>
        /// Without an explicit level, the transaction reports ReadCommitted; the level is only
        /// stored and returned.
        /// </summary>
        public AuthorizeNetTransaction(AuthorizeNetConnection connection) : this(connection, IsolationLevel.ReadCommitted)  {
        }
        public AuthorizeNetTransaction(AuthorizeNetConnection connection, IsolationLevel isolationLevel) {
            this.connection = connection;
            open = true;
            this.isolationLevel = isolationLevel;
        }
        public override IsolationLevel IsolationLevel {
            get {
                return isolationLevel;
            }
        }
        /// <summary>
        /// Throws if the transaction is no longer pending; a null connection skips the connection
        /// call but still ends the transaction.
        /// </summary>
        public override void Commit() {
            if (!open) {
                throw new InvalidOperationException(ixmerio.fD.q("Transaction has already been committed or is not pending", new object[0]));
            }
            if (connection != null) {
                ((ixmerio.ConnectionBase)connection).E();
            }
            // Cleared only after the connection call returns, so if that call throws the
            // transaction stays pending and Dispose will attempt Rollback.
            open = false;
        }
        public override void Rollback() {
            if (!open) {
                throw new InvalidOperationException(ixmerio.fD.q("Transaction has already been committed or is not pending", new object[0]));
            }
            if (connection != null) {
                connection.T();
            }
            open = false;
        }
        protected override DbConnection DbConnection {
            get {
                return connection;
            }
        }
        public AuthorizeNetConnection Connection {
            get {
                return connection;
            }
        }
        /// <summary>
        /// A still-pending transaction with a connection is rolled back on explicit disposal; the
        /// finalizer path (disposing false) does nothing.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (open && null != Connection) {
                    Rollback();
                }
            }
        }
    }
}
namespace System.Data.CData.AuthorizeNet {
    /// <summary>
    /// Adds nothing to the base class; the adapter creates it so its RowUpdating handlers receive a
    /// provider-specific argument type.
    /// </summary>
    internal sealed class TemplateRowUpdatingEventArgs : RowUpdatingEventArgs {
        public TemplateRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : 
                base(row, command, statementType, tableMapping) {
        }
    }
    /// <summary>
    /// Provider-specific counterpart for RowUpdated, likewise adding no members.
    /// </summary>
    internal sealed class TemplateRowUpdatedEventArgs : RowUpdatedEventArgs {
        public TemplateRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : 
                base(row, command, statementType, tableMapping) {
        }
    }
    /// <summary>
    /// Data adapter holding four typed commands and raising row-update events through the
    /// component's handler list.
    /// </summary>
    [ToolboxItem("System.Data.CData.AuthorizeNet.AuthorizeNetDataAdapterToolboxItem, System.Data.CData.AuthorizeNet.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [Designer("System.Data.CData.AuthorizeNet.AuthorizeNetDataAdapterDesigner, System.Data.CData.AuthorizeNet.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    public class AuthorizeNetDataAdapter : ixmerio.DataAdapterBase, IDbDataAdapter, IDataAdapter {
        private AuthorizeNetCommand selectCommand;
        private AuthorizeNetCommand insertCommand;
        private AuthorizeNetCommand updateCommand;
        private AuthorizeNetCommand deleteCommand;
        /// <summary>
        /// Private keys into the inherited Events list; distinct object identities keep the two
        /// events' handlers apart.
        /// </summary>
        private static readonly object EventRowUpdated = new object();
        private static readonly object EventRowUpdating = new object();
        /// <summary>
        /// Informational property whose getter returns a fixed string and whose setter ignores any
        /// assigned value.
        /// </summary>
        [Editor(typeof(AboutAuthorizeNetConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ParenthesizePropertyName(true)]
        [DefaultValue("CData ADO.NET Provider for Authorize.Net 2022 - www.provider.example")]
        [Description("Information about the component. Click to visit the product web page.")]
        public string About {
            get {
                return "CData ADO.NET Provider for Authorize.Net 2022 [Build 8257]";
            }
            set {
            }
        }
        public AuthorizeNetDataAdapter() {
        }
        public AuthorizeNetDataAdapter(AuthorizeNetCommand command) {
            selectCommand = command;
        }
        public AuthorizeNetDataAdapter(string commandText, AuthorizeNetConnection connection) {
            selectCommand = new AuthorizeNetCommand(commandText, connection);
        }
        /// <summary>
        /// The new connection belongs to the new select command; the caller has no direct reference
        /// to it.
        /// </summary>
        public AuthorizeNetDataAdapter(string commandText, string connectionString) {
            selectCommand = new AuthorizeNetCommand(commandText, new AuthorizeNetConnection(connectionString));
        }
        public override int UpdateBatchSize {
            get {
                return h();
            }
            set {
                w(value);
            }
        }
        public AuthorizeNetCommand SelectCommand {
            get {
                return selectCommand;
            }
            set {
                selectCommand = value;
            }
        }
        /// <summary>
        /// Explicit interface setters cast to AuthorizeNetCommand, so assigning another IDbCommand
        /// type throws InvalidCastException, while null is accepted.
        /// </summary>
        IDbCommand IDbDataAdapter.SelectCommand {
            get {
                return selectCommand;
            }
            set {
                selectCommand = (AuthorizeNetCommand)value;
            }
        }
        public AuthorizeNetCommand InsertCommand {
            get {
                return insertCommand;
            }
            set {
                insertCommand = value;
            }
        }
        IDbCommand IDbDataAdapter.InsertCommand {
            get {
                return insertCommand;
            }
            set {
                insertCommand = (AuthorizeNetCommand)value;
            }
        }
        public AuthorizeNetCommand UpdateCommand {
            get {
                return updateCommand;
            }
            set {
                updateCommand = value;
            }
        }
        IDbCommand IDbDataAdapter.UpdateCommand {
            get {
                return updateCommand;
            }
            set {
                updateCommand = (AuthorizeNetCommand)value;
            }
        }
        public AuthorizeNetCommand DeleteCommand {
            get {
                return deleteCommand;
            }
            set {
                deleteCommand = value;
            }
        }
        IDbCommand IDbDataAdapter.DeleteCommand {
            get {
                return deleteCommand;
            }
            set {
                deleteCommand = (AuthorizeNetCommand)value;
            }
        }
        public int Update(DataTable dataTable) {
            return base.Update(dataTable);
        }
        /// <summary>
        /// Both factory overrides return the provider-specific argument types that OnRowUpdating
        /// and OnRowUpdated pass to handlers.
        /// </summary>
        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
            return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }
        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
            return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }
        /// <summary>
        /// Handlers are looked up at raise time; with no subscriber or with null arguments nothing
        /// is raised.
        /// </summary>
        protected override void OnRowUpdating(RowUpdatingEventArgs value) {
            RowUpdatingEventHandler handler = (RowUpdatingEventHandler)Events[EventRowUpdating];
            if ((null != handler) && (null != value)) {
                handler(this, value);
            }
        }
        protected override void OnRowUpdated(RowUpdatedEventArgs value) {
            RowUpdatedEventHandler handler = (RowUpdatedEventHandler)Events[EventRowUpdated];
            if ((null != handler) && (null != value)) {
                handler(this, value);
            }
        }
        /// <summary>
        /// Wraps update failures in the exception built by ProviderMessages.q, passing 500 along
        /// with the message and inner exception.
        /// </summary>
        protected override DbException CreateDbException(string message, System.Exception innerException) {
            return ixmerio.ProviderMessages.q(500, message, innerException);
        }
        /// <summary>
        /// Takes the connection from the first command that has one, in the order select, insert,
        /// update, delete; for example, with no select command but an update command bound to a
        /// connection, that connection is returned. Null when none has one.
        /// </summary>
        protected override ixmerio.ConnectionBase GetConnection() {
            if (selectCommand != null && selectCommand.Connection != null) {
                return selectCommand.Connection;
            } else if (insertCommand != null && insertCommand.Connection != null) {
                return insertCommand.Connection;
            } else if (updateCommand != null && updateCommand.Connection != null) {
                return updateCommand.Connection;
            } else if (deleteCommand != null && deleteCommand.Connection != null) {
                return deleteCommand.Connection;
            } else {
                return null;
            }
        }
        /// <summary>
        /// Both events store handlers in the Events list rather than in delegate fields, so an
        /// adapter with no subscribers allocates no delegates.
        /// </summary>
        public event RowUpdatingEventHandler RowUpdating {
            add { Events.AddHandler(EventRowUpdating, value); }
            remove { Events.RemoveHandler(EventRowUpdating, value); }
        }
        public event RowUpdatedEventHandler RowUpdated {
            add { Events.AddHandler(EventRowUpdated, value); }
            remove { Events.RemoveHandler(EventRowUpdated, value); }
        }
    }
    /// <summary>
    /// Data reader over a result set; most members forward to the base class, and each name-based
    /// overload resolves the ordinal with GetOrdinal and then calls the ordinal overload.
    /// </summary>
    public class AuthorizeNetDataReader : ixmerio.DataReaderBase {
        internal AuthorizeNetDataReader(global::EvdeFen.Sql.IResultSet results, string schemaTableName, int behavior) : base(results, schemaTableName, behavior) {
        }
        /// <summary>
        /// The finalizer closes the reader, so a reader that is never closed is still closed when
        /// it is collected.
        /// </summary>
        ~AuthorizeNetDataReader() {
            Close();
        }
        /// <summary>
        /// Subscriptions go to the inherited bbm delegate.
        /// </summary>
        public event EventHandler Closed {
            add {
                bbm += value;
            }
            remove {
                bbm -= value;
            }
        }
        public override object this[int ordinal] {
            get {
                return base.GetValue(ordinal);
            }
        }
        /// <summary>
        /// A name is resolved to its ordinal first, so an unknown name fails in GetOrdinal before
        /// any value is read.
        /// </summary>
        public override object this[string name] {
            get {
                return this[GetOrdinal(name)];
            }
        }
        public override int Depth {
            get {
                return I();
            }
        }
        public override int FieldCount {
            get {
                return G();
            }
        }
        public override bool HasRows {
            get {
                return E();
            }
        }
        public override bool IsClosed {
            get {
                return o();
            }
        }
        public override int RecordsAffected {
            get {
                return K();
            }
        }
        public override int VisibleFieldCount {
            get {
                return base.VisibleFieldCount;
            }
        }
        public override bool Read() {
            return base.Read();
        }
        public override bool NextResult() {
            return base.NextResult();
        }
        public override DataTable GetSchemaTable() {
            return base.GetSchemaTable();
        }
        public override void Close() {
            base.Close();
        }
        public override string GetName(int ordinal) {
            return base.GetName(ordinal);
        }
        public override object GetValue(int ordinal) {
            return base.GetValue(ordinal);
        }
        public object GetValue(string name) {
            return GetValue(GetOrdinal(name));
        }
        public override int GetValues(object[] values) {
            return base.GetValues(values);
        }
        public override bool IsDBNull(int ordinal) {
            return base.IsDBNull(ordinal);
        }
        public bool IsDBNull(string name) {
            return IsDBNull(GetOrdinal(name));
        }
        public override Type GetFieldType(int ordinal) {
            return base.GetFieldType(ordinal);
        }
        public Type GetFieldType(string name) {
            return GetFieldType(GetOrdinal(name));
        }
        public override string GetDataTypeName(int ordinal) {
            return base.GetDataTypeName(ordinal);
        }
        public string GetDataTypeName(string name) {
            return GetDataTypeName(GetOrdinal(name));
        }
        public override bool GetBoolean(int ordinal) {
            return base.GetBoolean(ordinal);
        }
        public bool GetBoolean(string name) {
            return GetBoolean(GetOrdinal(name));
        }
        public override byte GetByte(int ordinal) {
            return base.GetByte(ordinal);
        }
        public byte GetByte(string name) {
            return GetByte(GetOrdinal(name));
        }
        /// <summary>
        /// The byte is cast explicitly; in the default unchecked context 200 becomes -56.
        /// </summary>
        public sbyte GetSByte(int ordinal) {
            return (sbyte)base.GetByte(ordinal);
        }
        public sbyte GetSByte(string name) {
            return (sbyte)GetByte(GetOrdinal(name));
        }
        public override char GetChar(int ordinal) {
            return base.GetChar(ordinal);
        }
        public char GetChar(string name) {
            return GetChar(GetOrdinal(name));
        }
        public override DateTime GetDateTime(int ordinal) {
            return base.GetDateTime(ordinal);
        }
        public DateTime GetDateTime(string name) {
            return GetDateTime(GetOrdinal(name));
        }
        /// <summary>
        /// Unlike the overrides around it, the TimeSpan and unsigned getters call inherited members
        /// directly rather than the same-named base methods.
        /// </summary>
        public TimeSpan GetTimeSpan(int ordinal) {
            return J(ordinal);
        }
        public TimeSpan GetTimeSpan(string name) {
            return J(GetOrdinal(name));
        }
        public override decimal GetDecimal(int ordinal) {
            return base.GetDecimal(ordinal);
        }
        public decimal GetDecimal(string name) {
            return GetDecimal(GetOrdinal(name));
        }
        public override double GetDouble(int ordinal) {
            return base.GetDouble(ordinal);
        }
        public double GetDouble(string name) {
            return GetDouble(GetOrdinal(name));
        }
        public override float GetFloat(int ordinal) {
            return base.GetFloat(ordinal);
        }
        public float GetFloat(string name) {
            return GetFloat(GetOrdinal(name));
        }
        public override Guid GetGuid(int ordinal) {
            return base.GetGuid(ordinal);
        }
        public Guid GetGuid(string name) {
            return GetGuid(GetOrdinal(name));
        }
        public override short GetInt16(int ordinal) {
            return base.GetInt16(ordinal);
        }
        public short GetInt16(string name) {
            return GetInt16(GetOrdinal(name));
        }
        public override int GetInt32(int ordinal) {
            return base.GetInt32(ordinal);
        }
        public int GetInt32(string name) {
            return GetInt32(GetOrdinal(name));
        }
        public override long GetInt64(int ordinal) {
            return base.GetInt64(ordinal);
        }
        public long GetInt64(string name) {
            return GetInt64(GetOrdinal(name));
        }
        public ushort GetUInt16(int ordinal) {
            return I(ordinal);
        }
        public ushort GetUInt16(string name) {
            return GetUInt16(GetOrdinal(name));
        }
        public uint GetUInt32(int ordinal) {
            return L(ordinal);
        }
        public uint GetUInt32(string name) {
            return GetUInt32(GetOrdinal(name));
        }
        public ulong GetUInt64(int ordinal) {
            return h(ordinal);
        }
        public ulong GetUInt64(string name) {
            return GetUInt64(GetOrdinal(name));
        }
        public override string GetString(int ordinal) {
            return base.GetString(ordinal);
        }
        public string GetString(string name) {
            return GetString(GetOrdinal(name));
        }
        public override int GetOrdinal(string name) {
            return base.GetOrdinal(name);
        }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
            return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }
        public long GetBytes(string name, long dataOffset, byte[] buffer, int bufferOffset, int length) {
            return GetBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
        }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
            return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }
        public long GetChars(string name, long dataOffset, char[] buffer, int bufferOffset, int length) {
            return GetChars(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
        }
        /// <summary>
        /// Each call wraps the value from c in a new CDataBigDecimal.
        /// </summary>
        public CDataBigDecimal GetBigDecimal(int ordinal) {
            return new CDataBigDecimal(c(ordinal));
        }
        public CDataBigDecimal GetBigDecimal(string name) {
            return GetBigDecimal(GetOrdinal(name));
        }
        public override List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
            return base.GetWarnings();
        }
        public override void ClearWarnings() {
            base.ClearWarnings();
        }
    }
    /// <summary>
    /// Public wrapper around a BigDecimalParts value; each method forwards to the wrapped value,
    /// and ToString returns the wrapped value's own text.
    /// </summary>
    public class CDataBigDecimal {
        private ixmerio.BigDecimalParts _bigDecimal;
        internal CDataBigDecimal(ixmerio.BigDecimalParts bigDecimal) {
            _bigDecimal = bigDecimal;
        }
        public int GetScale() {
            return _bigDecimal.F();
        }
        public int GetPrecision() {
            return _bigDecimal.I();
        }
        public bool IsPositive() {
            return _bigDecimal.L();
        }
        public override string ToString() {
            return _bigDecimal.ToString();
        }
    }
}
