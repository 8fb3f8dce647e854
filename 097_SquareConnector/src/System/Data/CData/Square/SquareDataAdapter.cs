using System;
using System.Data;
using System.Data.CData;
using System.Data.CData.Square;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;

using SquareConnector;

namespace System.Data.CData.Square {
  internal sealed class TemplateRowUpdatingEventArgs : RowUpdatingEventArgs {
		public TemplateRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
		}
  }

  internal sealed class TemplateRowUpdatedEventArgs : RowUpdatedEventArgs {
	/// <summary>
	/// Creates an instance of the TemplateRowUpdatedEventArgs class.
	/// </summary>
	/// <param name="row">The DataRow that is in the process of being updated.</param>
	/// <param name="command">The Command being used for the update.</param>
	/// <param name="statementType">The SQL command type.</param>
	/// <param name="tableMapping">The DataTableMapping that is in the process of being filled or updated.</param>
	public TemplateRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
	}
  }

  
  
  /// <summary>
  /// Represents a set of data commands and database connections that are used to fill a DataSet and update the data source.
  /// </summary>
  [ToolboxItem("System.Data.CData.Square.SquareDataAdapterToolboxItem, System.Data.CData.Square.Designer, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")] 
  [Designer("System.Data.CData.Square.SquareDataAdapterDesigner, System.Data.CData.Square.Designer, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class SquareDataAdapter : DataAdapterBase, IDbDataAdapter, IDataAdapter {
    private SquareCommand selectCommand;
    private SquareCommand insertCommand;
    private SquareCommand updateCommand;
    private SquareCommand deleteCommand;
  
    /// <summary>
    /// Information about the component.
    /// </summary>
    [ParenthesizePropertyName(true)]    
    [DefaultValue("CData ADO.NET Provider for Square 2023 - www.provider.example")]
    [Editor(typeof(AboutSquareConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    public string About {
      get { return "CData ADO.NET Provider for Square 2023 [Build 8771]"; }
      set {}
    }

    /// <summary>
    /// Initializes a new instance of the SquareDataAdapter class.
    /// </summary>
	public SquareDataAdapter() {
	}

    /// <summary>
    /// Initializes a new instance of the SquareDataAdapter class.
    /// </summary>
	/// <param name="command">An command being used for the selection of source data in the SquareDataAdapter.</param>
	public SquareDataAdapter(SquareCommand command) : base() {
		// Only the select command is set; insert, update and delete stay null until assigned.
		selectCommand = command;
	}

    /// <summary>
    /// Initializes a new instance of the SquareDataAdapter class.
    /// </summary>
	/// <param name="commandText">The text of the query.</param>
	/// <param name="connection">The SquareConnection.</param>
	public SquareDataAdapter(string commandText, SquareConnection connection) : base() {
		selectCommand = new SquareCommand(commandText, connection);
	}

    /// <summary>
    /// Initializes a new instance of the SquareDataAdapter class.
    /// </summary>
	/// <param name="commandText">The text of the query.</param>
	/// <param name="connectionString">The connection string.</param>
	public SquareDataAdapter(string commandText, string connectionString) : base() {
		// The adapter creates this connection itself from the string.
		selectCommand = new SquareCommand(commandText, new SquareConnection(connectionString));
    }


    /// <summary>
    /// Gets or sets the number of rows that are processed in each round-trip to the server.
    /// </summary>
    public override int UpdateBatchSize {
		get {
			// Stored by the base class.
			return GetUpdateBatchSize();
		}
		set {
			SetUpdateBatchSize(value);
		}
    }

    /// <summary>
    /// Gets or sets the command used to select records in the data source.
    /// </summary>
    public SquareCommand SelectCommand {
		get {
			return selectCommand;
		}
		set {
			selectCommand = value;
		}
    }

    
    IDbCommand IDbDataAdapter.SelectCommand {
		get {
			return selectCommand;
		}
		set {
			// The cast throws InvalidCastException for any command type other than SquareCommand.
			selectCommand = (SquareCommand)value;
		}
    }

    /// <summary>
    /// Gets or sets the command used to insert records into the data source.
    /// </summary>
    public SquareCommand InsertCommand {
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
			// Same cast rule as SelectCommand.
			insertCommand = (SquareCommand)value;
		}
    }

    /// <summary>
    /// Gets or sets the command used to update records in the data source.
    /// </summary>
    public SquareCommand UpdateCommand {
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
			// Same cast rule as SelectCommand.
			updateCommand = (SquareCommand)value;
		}
    }

    /// <summary>
    /// Gets or sets the command used to delete records from the data source.
    /// </summary>
    public SquareCommand DeleteCommand {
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
			// Same cast rule as SelectCommand.
			deleteCommand = (SquareCommand)value;
		}
    }

    /// <summary>
    /// Updates the data source with the given DataTable of changes.
    /// </summary>
	/// <param name="dataTable">The DataTable to update the data source with.</param>
	/// <returns>Returns the number of rows affected.</returns>
	public new int Update(DataTable dataTable) {
        return base.Update(dataTable);
    }

    /// <summary>
    /// Initializes a new instance of the RowUpdatedEventArgs class.
    /// </summary>
	/// <param name="dataRow">ADO.NET DataRow to update.</param>
	/// <param name="command">Command to execute during Update.</param>
	/// <param name="statementType">StatmentType.</param>
	/// <param name="tableMapping">The DataTableMapping that is in the process of being filled or updated.</param>
	/// <returns>The newly initialized RowUpdaedEventArgs.</returns>
    protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
        return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
	}

    /// <summary>
    /// Initializes a new instance of the RowUpdatingEventArgs class.
    /// </summary>
	/// <param name="dataRow">ADO.NET DataRow to update.</param>
	/// <param name="command">Command to execute during Update.</param>
	/// <param name="statementType">StatmentType.</param>
	/// <param name="tableMapping">The DataTableMapping that is in the process of being filled or updated.</param>
	/// <returns>The newly initialized RowUpdatingEventArgs.</returns>
    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
        return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }
  
    /// <summary>
    /// Creates the RowUpdating event.
    /// </summary>
	/// <param name="value">Arguments sent with this event.</param>
    protected override void OnRowUpdating(RowUpdatingEventArgs value) {
		// Null event arguments are ignored instead of being passed to handlers.
		if (((RowUpdatingEventHandler)Events[EventRowUpdating]) != null && value != null) {
	  		((RowUpdatingEventHandler)Events[EventRowUpdating])(this, value);
		}
    }

    /// <summary>
    /// Creates the RowUpdated event.
    /// </summary>
	/// <param name="value">Arguments sent with this event.</param>
    protected override void OnRowUpdated(RowUpdatedEventArgs value) {
		if (((RowUpdatedEventHandler)Events[EventRowUpdated]) != null && value != null) {
	  		((RowUpdatedEventHandler)Events[EventRowUpdated])(this, value);
		}
    }

    /// <summary>
    /// Create a typed DbException object.
    /// </summary>
    protected override DbException CreateDbException(string message, Exception innerException) {
      // Adapter errors are reported with code 500.
      return ExceptionFactory.Create(500, message, innerException);
    }

    /// <summary>
    /// Get the underlying connection.
    /// </summary>
    protected override ConnectionBase GetConnection() {
      // Commands are checked in the order select, insert, update, delete; the first with a
      // connection wins, and null means none has one.
      if (selectCommand != null && selectCommand.Connection != null) {
        return selectCommand.Connection;
      }
      if (insertCommand != null && insertCommand.Connection != null) {
        return insertCommand.Connection;
      }
      if (updateCommand != null && updateCommand.Connection != null) {
        return updateCommand.Connection;
      }
      if (deleteCommand != null && deleteCommand.Connection != null) {
        return deleteCommand.Connection;
      }
      return null;
    }
    
   /// <summary>
    /// Occurs during Update before a command is executed against the data source.
    /// </summary>
    public event RowUpdatingEventHandler RowUpdating {
		add {
	  		Events.AddHandler(EventRowUpdating, value);
		}
		remove {
	  		Events.RemoveHandler(EventRowUpdating, value);
		}
    }

    /// <summary>
    /// Occurs during Update after a command is executed against the data source.
    /// </summary>
    public event RowUpdatedEventHandler RowUpdated {
		add {
	  		Events.AddHandler(EventRowUpdated, value);
		}
		remove {
	  		Events.RemoveHandler(EventRowUpdated, value);
		}
    }

    /// <summary>
    /// Keys for the Events list; each event needs its own distinct object.
    /// </summary>
    private static readonly object EventRowUpdated = new object();
    private static readonly object EventRowUpdating = new object();
  }
}
