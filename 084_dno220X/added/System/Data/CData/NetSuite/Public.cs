using System.ComponentModel;
using System.Data.Common;

namespace System.Data.CData.NetSuite
{
    /// <summary>Receives the provider's log messages.</summary>
    public delegate void LogHandler(object sender, string message);

    /// <summary>Receives the schema and row transform events of a sync.</summary>
    public delegate void SyncTransformEventHandler(object sender, EvdeFen.Sql.TransformEventArgs e);

    /// <summary>A schema definition the caller gives in place of the service's schema.</summary>
    public interface ISchemaDefinition
    {
    }

    /// <summary>The design-time license provider of the connection: it grants no license.</summary>
    public sealed class NetSuiteConnectionExtraValues : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }
    }

    /// <summary>The About editor of the property grid.</summary>
    public sealed class AboutNetSuiteConnectionTypeEditor : System.Drawing.Design.UITypeEditor
    {
    }

    /// <summary>A transaction of a NetSuite connection.</summary>
    public sealed class NetSuiteTransaction : DbTransaction
    {
        private readonly NetSuiteConnection connection;
        private readonly IsolationLevel isolationLevel;

        internal NetSuiteTransaction(NetSuiteConnection connection) : this(connection, IsolationLevel.Unspecified) { }

        internal NetSuiteTransaction(NetSuiteConnection connection, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            this.isolationLevel = isolationLevel;
        }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return isolationLevel; } }
        public override void Commit() { }
        public override void Rollback() { }
    }
}
