using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Text;
using ProviderCore;

namespace System.Data.CData.SendGrid {
  /// <summary>
  /// Represents a set of commands and a database connection that are used to fill a DataSet and update the database.
  /// </summary>
  [
  ToolboxItem("System.Data.CData.SendGrid.SendGridDataAdapterToolboxItem, System.Data.CData.SendGrid.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076"),
  DesignerAttribute("System.Data.CData.SendGrid.SendGridDataAdapterDesigner, System.Data.CData.SendGrid.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")
  ]
  public class SendGridDataAdapter : DataAdapterBase, IDbDataAdapter {
    /// <summary>
    /// These objects are the keys for the handler list in Events. Their identity, not their value,
    /// is what tells the two events apart.
    /// </summary>
    private static readonly object EventRowUpdated = new object();
    private static readonly object EventRowUpdating = new object();

    private SendGridCommand selectCommand;
    private SendGridCommand insertCommand;
    private SendGridCommand updateCommand;
    private SendGridCommand deleteCommand;

    /// <summary>
    /// Creates a new instance of SendGridDataAdapter.
    /// </summary>
    public SendGridDataAdapter () {
    }

    /// <summary>Creates a new instance of SendGridDataAdapter.</summary>
    /// <param name="command">The command that is executed when Fill is called.</param>
    public SendGridDataAdapter(SendGridCommand command) : base() {
      selectCommand = command;
    }

    /// <summary>Creates a new instance of SendGridDataAdapter.</summary>
    /// <param name="commandText">The query that is executed when Fill is called.</param>
    /// <param name="connection">A SendGridConnection that is executed.</param>
    public SendGridDataAdapter(string commandText, SendGridConnection connection) {
      this.selectCommand = new SendGridCommand(commandText, connection);
    }

    /// <summary>Creates a new instance of SendGridDataAdapter.</summary>
    /// <param name="commandText">The query that is executed when Fill is called.</param>
    /// <param name="connectionString">A connection string that is used to create a new SendGridConnection.</param>
    public SendGridDataAdapter(string commandText, string connectionString) {
      this.selectCommand = new SendGridCommand(commandText, new SendGridConnection(connectionString));
    }

    #region Properties

    [ParenthesizePropertyName(true)]
    [Description("Information about the component. Click to visit the product web page.")]
    [DefaultValue("CData ADO.NET Provider for SendGrid 2022 - www.vendor.example")]
    [Editor(typeof(AboutSendGridConnectionTypeEditor), typeof(UITypeEditor))]
    public string About { get { return "CData ADO.NET Provider for SendGrid 2022 [Build 8257]"; } set { } }
    /// <summary>
    /// The maximum size of the batch.
    /// </summary>
    public override int UpdateBatchSize {
      // Reading and writing the batch size are both handed to the base class, which holds the
      // value.
      get {return GetUpdateBatchSize();}
      set {SetUpdateBatchSize(value);}
    }

    /// <summary>
    /// Returns the command for selecting records from the database.
    /// </summary>
    public SendGridCommand SelectCommand {
      get {return this.selectCommand;}
      set {this.selectCommand = value;}
    }

    IDbCommand IDbDataAdapter.SelectCommand {
      get {return this.selectCommand;}
      // A command of any other type makes the cast throw InvalidCastException. Null is accepted.
      set {this.selectCommand = (SendGridCommand)value;}
    }

    /// <summary>
    /// Returns the command for inserting records in the database.
    /// </summary>
    public SendGridCommand InsertCommand {
      get {return this.insertCommand;}
      set {this.insertCommand = value;}
    }

    IDbCommand IDbDataAdapter.InsertCommand {
      get {return this.insertCommand;}
      // As with SelectCommand, only a SendGridCommand or null can be assigned through the
      // interface.
      set {this.insertCommand = (SendGridCommand)value;}
    }

    /// <summary>
    /// Returns the command for updating records in the database.
    /// </summary>
    public SendGridCommand UpdateCommand {
      get {return this.updateCommand;}
      set {this.updateCommand = value;}
    }

    IDbCommand IDbDataAdapter.UpdateCommand {
      get {return this.updateCommand;}
      // Only a SendGridCommand or null can be assigned here. Anything else throws on the cast.
      set {this.updateCommand = (SendGridCommand)value;}
    }

    /// <summary>
    /// Returns the command for deleting records in the database.
    /// </summary>
    public SendGridCommand DeleteCommand {
      get {return this.deleteCommand;}
      set {this.deleteCommand = value;}
    }

    IDbCommand IDbDataAdapter.DeleteCommand {
      get {return this.deleteCommand;}
      // Only a SendGridCommand or null can be assigned here. Anything else throws on the cast.
      set {this.deleteCommand = (SendGridCommand)value;}
    }
    #endregion
    #region miscellaneous
    /// <summary>
    /// Updates all records of the given DataTable in the database.
    /// </summary>
    public int Update(DataTable dataTable) {
      return base.Update(dataTable);
    }

    /// <summary>
    /// Creates a RowUpdatedEventArgs for a specific DataTable.
    /// </summary>
    protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
      // The typed argument classes are created here so that Update raises events through them.
      return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }

    /// <summary>
    /// Creates a RowUpdatingEventArgs for a specific DataTable.
    /// </summary>
    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
      return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    /// <summary>
    /// Throws the RowUpdating event when a row is about to be updated.
    /// </summary>
    protected override void OnRowUpdating(RowUpdatingEventArgs value) {
      RowUpdatingEventHandler handler = (RowUpdatingEventHandler)Events[EventRowUpdating];
      // The event is skipped when nobody has subscribed or no argument was built.
      if(null != handler && null != value) {
        handler(this, value);
      }
    }

    /// <summary>
    /// Throws the RowUpdated event when a row update is complete.
    /// </summary>
    protected override void OnRowUpdated(RowUpdatedEventArgs value) {
      RowUpdatedEventHandler handler = (RowUpdatedEventHandler)Events[EventRowUpdated];
      // Same guard as RowUpdating: no handler, or a null argument, means no call.
      if (null != handler && null != value) {
        handler(this, value);
      }
    }

    /// <summary>
    /// Creates an exception with the given message and innerException.
    /// </summary>
    protected override System.Data.Common.DbException CreateDbException(string message, Exception innerException) {
      // Every adapter failure is wrapped with code 500, whatever its cause.
      return ErrorFactory.CreateException(500, message, innerException);
    }

    /// <summary>
    /// Returns the command connection.
    /// </summary>
    protected override ConnectionBase GetConnection() {
      // Commands are checked in the order select, insert, update, delete. The first command that
      // has a connection wins, and null means none of them has one.
      if(selectCommand != null && selectCommand.Connection != null) {
        return selectCommand.Connection;
      }
      if(insertCommand != null && insertCommand.Connection != null) {
        return insertCommand.Connection;
      }
      if(updateCommand != null && updateCommand.Connection != null) {
        return updateCommand.Connection;
      }
      if(deleteCommand != null && deleteCommand.Connection != null) {
        return deleteCommand.Connection;
      }
      return null;
    }
    #endregion

    /// <summary>
    /// Occurs during Update before a command is executed against the data source.
    /// Attempting to set the Handled property will cause an ArgumentException.
    /// </summary>
    public event RowUpdatingEventHandler RowUpdating {
      add {this.Events.AddHandler(EventRowUpdating, value);}
      remove {this.Events.RemoveHandler(EventRowUpdating, value);}
    }

    /// <summary>
    /// Occurs after Update.
    /// </summary>
    public event RowUpdatedEventHandler RowUpdated {
      add {this.Events.AddHandler(EventRowUpdated, value);}
      remove {this.Events.RemoveHandler(EventRowUpdated, value);}
    }
  }

  /// <summary>
  /// Reads a forward-only stream of rows from a SendGrid result.
  /// </summary>
  public class SendGridDataReader : Consumer {
    internal SendGridDataReader(global::EvdeFen.Sql.IResultSet results, string schemaTableName, int behavior) : base(results, schemaTableName, behavior) {}
    /// <summary>
    /// The finalizer closes a reader that was never closed explicitly, so the connection is
    /// released once the reader is collected.
    /// </summary>
    ~SendGridDataReader() {
      this.Close();
    }

    /// <summary>
    /// Occurs when the SendGridDataReader is closed.
    /// </summary>
    public event EventHandler Closed {
      add {onClose+=value;} 
      remove {onClose-=value;}
    }

    /// <summary>
    /// Returns the value for the field at the specified ordinal position.
    /// </summary>
    public override object this[int ordinal] {
      get { return GetValue(ordinal); }
    }

    /// <summary>
    /// Returns the value for the field with the specified name.
    /// </summary>
    public override object this[string name] {
      // An unknown name fails inside GetOrdinal before any value is read.
      get { return this[GetOrdinal(name)]; }
    }

    /// <summary>
    /// Returns the depth of the SendGridDataReader.
    /// </summary>
    public override int Depth {
      get { return base.GetDepth(); }
    }

    /// <summary>
    /// Returns the number of columns in a row.
    /// </summary>
    public override int FieldCount {
      get { return base.GetFieldCount(); }
    }

    /// <summary>
    /// Returns a boolean value indicating if the SendGridDataReader has rows to be read.
    /// </summary>
    public override bool HasRows {
      get { return base.GetRows(); }
    }

    /// <summary>
    /// Returns a boolean value indicating if the current SendGridDataReader is closed.
    /// </summary>
    public override bool IsClosed {
      get { return base.GetIsClosed(); }
    }

    /// <summary>
    /// Returns the number of rows that were affected in the current SendGridDataReader.
    /// </summary>
    public override int RecordsAffected {
      get { return base.GetRecordsAffected(); }
    }


    /// <summary>
    /// Returns the number of visible fields in the SendGridDataReader.
    /// </summary>
    public override int VisibleFieldCount
    {
      get { return base.VisibleFieldCount; }
    }

    #region miscellaneous
    /// <summary>
    /// Advances the SendGridDataReader to the next record.
    /// </summary>
    public override bool Read() {
      return base.Read();
    }

    /// <summary>
    /// Advances the SendGridDataReader to the next result when reading the results of a batch of statements.
    /// </summary>
    public override bool NextResult() {
      return base.NextResult();
    }

    /// <summary>
    /// Enumerates the columns of the current record.
    /// </summary>
    public override DataTable GetSchemaTable() {
      return base.GetSchemaTable();
    }

    /// <summary>
    /// Closes the SendGridDataReader instance, enabling the connection associated with the instance to be reused.
    /// </summary>
    public override void Close() {
      base.Close();
    }

    /// <summary>
    /// Returns the name of the specified column.
    /// </summary>
    public override string GetName(int ordinal) {
      return base.GetName(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as an instance of Object.
    /// </summary>
    public override object GetValue (int ordinal) {
      return base.GetValue(ordinal); 
    }
    /// <summary>
    /// Returns the value of the specified column as an instance of Object.
    /// </summary>
    public object GetValue (string name) {
      return this.GetValue(this.GetOrdinal(name));
    }

    /// <summary>
    /// Populates an array of objects with the column values of the current row.
    /// </summary>
    public override int GetValues(object[] values) {
      return base.GetValues(values);
    }

    /// <summary>
    /// Return whether the specified field is set to null.
    /// </summary>
    public override bool IsDBNull(int ordinal) {
      return base.IsDBNull(ordinal);
    }
    /// <summary>
    /// Return whether the specified field is set to null.
    /// </summary>
    public bool IsDBNull(string name) {
      return this.IsDBNull(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the data type of the specified column.
    /// </summary>
    public override Type GetFieldType(int ordinal) {
      return base.GetFieldType(ordinal);
    }
    /// <summary>
    /// Returns the data type of the specified column.
    /// </summary>
    public Type GetFieldType(string name) {
      return this.GetFieldType(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the data type name of the specified column.
    /// </summary>
    public override string GetDataTypeName(int ordinal) {
      return base.GetDataTypeName(ordinal);
    }
    /// <summary>
    /// Returns the data type name of the specified column.
    /// </summary>
    public string GetDataTypeName(string name) {
      return this.GetDataTypeName(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a Boolean.
    /// </summary>
    public override bool GetBoolean(int ordinal) {
      return base.GetBoolean(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a Boolean.
    /// </summary>
    public bool GetBoolean(string name) {
      return this.GetBoolean(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a byte.
    /// </summary>
    public override byte GetByte(int ordinal) {
      return base.GetByte(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a byte.
    /// </summary>
    public byte GetByte(string name) {
      return this.GetByte(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a sbyte.
    /// </summary>
    public sbyte GetSByte(int ordinal) {
      // The byte is reinterpreted, not range-checked, so a stored 200 comes back as -56.
      return (sbyte)base.GetByte(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a sbyte.
    /// </summary>
    public sbyte GetSByte(string name) {
      // Uses the same unchecked cast, so a stored 255 comes back as -1.
      return (sbyte)this.GetByte(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a character.
    /// </summary>
    public override char GetChar(int ordinal) {
      return base.GetChar(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a character.
    /// </summary>
    public char GetChar(string name) {
      return this.GetChar(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a DateTime object.
    /// </summary>
    public override DateTime GetDateTime(int ordinal) {
      return base.GetDateTime(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a DateTime object.
    /// </summary>
    public DateTime GetDateTime(string name) {
      return this.GetDateTime(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a TimeSpan object.
    /// </summary>
    public TimeSpan GetTimeSpan (int ordinal) {
      return GetTime(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a TimeSpan object.
    /// </summary>
    public TimeSpan GetTimeSpan(string name) {
      // Named lookup goes straight to the base GetTime, which is the same value GetTimeSpan(int)
      // returns.
      return this.GetTime(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a Decimal.
    /// </summary>
    public override decimal GetDecimal(int ordinal) {
      return base.GetDecimal(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a Decimal.
    /// </summary>
    public decimal GetDecimal(string name) {
      return this.GetDecimal(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a Double.
    /// </summary>
    public override double GetDouble(int ordinal) {
      return base.GetDouble(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a Double.
    /// </summary>
    public double GetDouble(string name) {
      return this.GetDouble(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a Single.
    /// </summary>
    public override float GetFloat(int ordinal) {
      return base.GetFloat(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a Single.
    /// </summary>
    public float GetFloat(string name) {
      return this.GetFloat(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a Globally-Unique Identifier.
    /// </summary>
    public override Guid GetGuid(int ordinal) {
      return base.GetGuid(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a Globally-Unique Identifier.
    /// </summary>
    public Guid GetGuid(string name) {
      return this.GetGuid(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a 16-bit signed integer.
    /// </summary>
    public override short GetInt16(int ordinal) {
      return base.GetInt16(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a 16-bit signed integer.
    /// </summary>
    public short GetInt16(string name) {
      return this.GetInt16(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a 32-bit signed integer.
    /// </summary>
    public override int GetInt32(int ordinal) {
      return base.GetInt32(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a 32-bit signed integer.
    /// </summary>
    public int GetInt32(string name) {
      return this.GetInt32(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a 64-bit signed integer.
    /// </summary>
    public override long GetInt64(int ordinal) {
      return base.GetInt64(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a 64-bit signed integer.
    /// </summary>
    public long GetInt64(string name) {
      return this.GetInt64(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a unsigned 16-bit signed integer.
    /// </summary>
    public UInt16 GetUInt16(int ordinal) {
      return GetUInt16Core(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a unsigned 16-bit signed integer.
    /// </summary>
    public UInt16 GetUInt16(string name) {
      return this.GetUInt16(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a unsigned 32-bit signed integer.
    /// </summary>
    public UInt32 GetUInt32(int ordinal) {
      return GetUInt32Core(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a unsigned 32-bit signed integer.
    /// </summary>
    public UInt32 GetUInt32(string name) {
      return this.GetUInt32(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a unsigned 64-bit signed integer.
    /// </summary>
    public UInt64 GetUInt64(int ordinal) {
      return GetUInt64Core(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a unsigned 64-bit signed integer.
    /// </summary>
    public UInt64 GetUInt64(string name) {
      return this.GetUInt64(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the value of the specified column as a String object.
    /// </summary>
    public override String GetString(int ordinal) {
      return base.GetString(ordinal);
    }
    /// <summary>
    /// Returns the value of the specified column as a String object.
    /// </summary>
    public String GetString(string name) {
      return this.GetString(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the index of the column with the specified name.
    /// </summary>
    public override int GetOrdinal(string name) {
      return base.GetOrdinal(name);
    }

    /// <summary>
    /// Writes a stream of bytes from the specified column offset into the buffer an array starting at the given buffer offset.
    /// </summary>
    public override long GetBytes (int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
      return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
    }
    /// <summary>
    /// Writes a stream of bytes from the specified column offset into the buffer an array starting at the given buffer offset.
    /// </summary>
    public long GetBytes(string name, long dataOffset, byte[] buffer, int bufferOffset, int length) {
      return this.GetBytes(this.GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
    }

    /// <summary>
    /// Writes a stream of characters from the specified column offset into the buffer an array starting at the given buffer offset.
    /// </summary>
    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
      return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    }
    /// <summary>
    /// Writes a stream of characters from the specified column offset into the buffer an array starting at the given buffer offset.
    /// </summary>
    public long GetChars(string name, long dataOffset, char[] buffer, int bufferOffset, int length) {
      return this.GetChars(this.GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
    }

    /// <summary>
    /// Returns the value of the specified column as a Big Decimal object.
    /// </summary>
    public CDataBigDecimal GetBigDecimal(int ordinal) {
      // The core value is wrapped so that callers can see its scale, precision and sign without
      // the internal type.
      return new CDataBigDecimal(GetBigDecimalCore(ordinal));
    }
    /// <summary>
    /// Returns the value of the specified column as a Big Decimal object.
    /// </summary>
    public CDataBigDecimal GetBigDecimal(string name) {
      return this.GetBigDecimal(this.GetOrdinal(name));
    }

    /// <summary>
    /// Returns the list of SQLWarning objects containing warnings that were generated by the last statement executed by the SendGridDataReader.
    /// </summary>
    public override System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
      return base.GetWarnings();
    }

    /// <summary>
    /// Clears all warnings currently associated with the SendGridDataReader.
    /// </summary>
    public override void ClearWarnings() {
      base.ClearWarnings();
    }
    #endregion
  }
  /// <summary>
	/// An arbitrary-precision decimal value read from a result.
	/// </summary>
	public class CDataBigDecimal
	{
    BigDecimalValue _bigDecimal;

    internal CDataBigDecimal(BigDecimalValue bigDecimal) {
      _bigDecimal = bigDecimal;
    }

    /// <summary>
    /// Returns the Big Decimal scale.
    /// </summary>
    public int GetScale() {
      return _bigDecimal.GetScale();
    }

    /// <summary>
    /// Returns the Big Decimal precision.
    /// </summary>
    public int GetPrecision() {
      return _bigDecimal.GetPrecision();
    }

    /// <summary>
    /// Returns if the Big Decimal value is positive.
    /// </summary>
    public bool IsPositive() {
      return _bigDecimal.IsPositive();
    }
    /// <summary>
    /// Converts the value of this instance to its equivalent string representation.
    /// </summary>
    public override string ToString() {
      return _bigDecimal.ToString();
    }
	}
}
