namespace fbo220A {
	using System.Collections.Generic;
	using EvdeFen.Sql;

	/// <summary>An operation the provider registers (ProviderOptions.CommandTypes).</summary>
	internal interface ICommand {
		void Execute(IDataContext context);
	}

	/// <summary>A command that runs another one with its parameters (ListTablesCommand).</summary>
	internal interface ICommandOwner {
	}

	/// <summary>
	/// What an operation runs in: its input and statement (GetContextData: "query", "connection" or an input name),
	/// the HTTP client of its requests (GetConnection), and the rows it gives (SetContextData, then NextRow).
	/// </summary>
	internal interface IDataContext {
		object GetContextData(string name);

		void SetContextData(string name, object value);

		void NextRow();

		object GetConnection();

		ParameterSet[] ExecuteCommand(ICommand command, ParameterSet parameters);

		void RunCommand(ICommand command, ParameterSet parameters, ICommandOwner owner);
	}

	/// <summary>The state the obfuscated classes read: uS gives a value of the context.</summary>
	internal abstract class lkl {
		public object uS(string name) {
			return ((IDataContext)this).GetContextData(name);
		}
	}

	/// <summary>The context of one run of an operation on a data connection.</summary>
	internal class DataContext : lkl, IDataContext {
		private readonly BusinessCentralDataConnection connection;
		private readonly SqlParser query;
		private readonly HttpConnection http;
		private ParameterSet current = new ParameterSet();
		internal readonly ParameterSet Input;
		internal readonly List<ParameterSet> Rows = new List<ParameterSet>();

		public DataContext(BusinessCentralDataConnection connection, ParameterSet input, SqlParser query) {
			this.connection = connection;
			this.query = query;
			Input = input;
			http = new HttpConnection(connection);
		}

		public object GetContextData(string name) {
			if (name == "query") {
				return query;
			}
			if (name == "connection") {
				return connection;
			}
			return Input.Get(name);
		}

		public void SetContextData(string name, object value) {
			current.Set(name, value == null ? null : value.ToString());
		}

		public void NextRow() {
			Rows.Add(current);
			current = new ParameterSet();
		}

		public object GetConnection() {
			return http;
		}

		public ParameterSet[] ExecuteCommand(ICommand command, ParameterSet parameters) {
			DataContext context = new DataContext(connection, new ParameterSet(parameters), query);
			command.Execute(context);
			return context.Rows.ToArray();
		}

		public void RunCommand(ICommand command, ParameterSet parameters, ICommandOwner owner) {
			command.Execute(new DataContext(connection, new ParameterSet(parameters), query));
		}
	}
}
