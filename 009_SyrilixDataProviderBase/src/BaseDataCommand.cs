/*
 * Abstract base command for the provider that only stores its settings and parameters; the Execute
 * methods throw NotSupportedException, so derived commands must override the ones they need.
 * Parameters live in a ParameterCollection that is exposed both to ADO.NET and to subclasses.
 * CreateDbParameter yields DataParameter, the type BaseDataAdapter casts every parameter to.
 * Cancel and Prepare do nothing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Syrilix.Common;

namespace Syrilix.Data.ProviderBase
{
    [DesignerCategory("Code")]
    public abstract class BaseDataCommand : DbCommand
    {
        private readonly ParameterCollection _parameters = new ParameterCollection();

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection { get; set; }

        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameterCollection DbParameterCollection => _parameters;

        protected ParameterCollection ParameterCollection => _parameters;

        /// <summary>
        /// False unless a derived command overrides it.
        /// </summary>
        protected virtual bool SupportsCommandText => false;

        public override void Cancel()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new DataParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The unsupported method's name is passed as the message argument.
            throw ErrorHandling.CreateException<NotSupportedException>(Syrilix_Data_ProviderBase_Texts.MethodNotSupportedErrorMessage, "ExecuteDbDataReader()");
        }

        public override int ExecuteNonQuery()
        {
            throw ErrorHandling.CreateException<NotSupportedException>(Syrilix_Data_ProviderBase_Texts.MethodNotSupportedErrorMessage, "ExecuteNonQuery()");
        }

        public override object ExecuteScalar()
        {
            throw ErrorHandling.CreateException<NotSupportedException>(Syrilix_Data_ProviderBase_Texts.MethodNotSupportedErrorMessage, "ExecuteScalar()");
        }

        public override void Prepare()
        {
        }
    }
}
