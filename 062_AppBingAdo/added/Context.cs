namespace App.BingAdo {
	using System;
	using System.Collections.Generic;

	using EvdeFen.Sql;

	/// <summary>
	/// An item of the part's operations: named text values (any case). It is an operation's input, a request's settings
	/// or a row of an answer. Its attributes (GetAttributes) map a name to the name of the value it reads (a column to
	/// its field in the answer, SchemaHelper.ApplyColumns); the rows of one answer share them, and Get reads a name
	/// through them when the item has no value of that name itself.
	/// </summary>
	internal class PropStore {
		private readonly ItemMap values = new ItemMap();
		private readonly ItemMap attributes;

		public PropStore() : this(new ItemMap()) {
		}

		public PropStore(ItemMap attributes) {
			this.attributes = attributes;
		}

		public string Get(string name) {
			object value = values.Get(name);
			object source = value == null ? attributes.Get(name) : null;
			if (source != null) {
				value = values.Get((string)source);
			}
			return value == null ? null : value.ToString();
		}

		public void Set(string name, string value) {
			values.Put(name, value);
		}

		public ItemMap GetAttributes() {
			return attributes;
		}

		public ICollection<string> GetNames() {
			return new List<string>(values.Keys);
		}
	}

	/// <summary>An operation the part registers (BingAdoConfig.RegisteredTypes): it runs on a context; GetBody gives the text it posts (none).</summary>
	internal interface IScriptOperation {
		void Execute(ScriptContext context);

		string GetBody();
	}

	/// <summary>Takes the rows an operation that another one dispatched gives (ScriptContext.Dispatch), one by one.</summary>
	internal interface Dispatcher {
		void ProcessRow(PropStore row);
	}

	/// <summary>
	/// The context an operation runs in: its input (Get reads it), the objects it is given ("connection", "query"), the
	/// item it is filling (CurrentItem, SetOutput) and where its rows go (Advance hands the item on and starts a new
	/// one). The rows of a context made for a run of the data-access chain are kept in Rows.
	/// </summary>
	internal sealed class ScriptContext {
		private readonly PropStore input;
		private readonly KeyValueMap<string, object> objects;
		private readonly Action<PropStore> sink;
		private PropStore current = new PropStore();

		public readonly List<PropStore> Rows = new List<PropStore>();

		public ScriptContext(PropStore input, KeyValueMap<string, object> objects) {
			this.input = input ?? new PropStore();
			this.objects = objects ?? new KeyValueMap<string, object>();
			sink = Rows.Add;
		}

		private ScriptContext(PropStore input, KeyValueMap<string, object> objects, Action<PropStore> sink) {
			this.input = input ?? new PropStore();
			this.objects = objects;
			this.sink = sink;
		}

		public PropStore GetInput() {
			return input;
		}

		public string Get(string name) {
			return input.Get(name);
		}

		/// <summary>An input holds one value per name: Count is 1 when it is set, GetAt(name, 0) gives it.</summary>
		public int Count(string name) {
			return KeywordParser.IsEmpty(input.Get(name)) ? 0 : 1;
		}

		public string GetAt(string name, int index) {
			return index == 0 ? input.Get(name) : null;
		}

		public object GetObject(string name) {
			return objects.Get(name);
		}

		public PropStore NewItem() {
			return new PropStore();
		}

		public PropStore CurrentItem() {
			return current;
		}

		/// <summary>Starts a new current item (a reader filling its next row).</summary>
		public void StartItem(PropStore item) {
			current = item;
		}

		public void SetOutput(string name, string value) {
			current.Set(name, value);
		}

		/// <summary>Hands the current item on as a row and starts a new one.</summary>
		public void Advance() {
			PropStore row = current;
			current = new PropStore();
			sink(row);
		}

		/// <summary>Runs an operation on an input; its rows are this context's rows.</summary>
		public void Run(IScriptOperation operation, PropStore operationInput) {
			operation.Execute(new ScriptContext(operationInput, objects, row => {
				current = row;
				Advance();
			}));
		}

		/// <summary>
		/// Runs an operation on an input; each of its rows becomes this context's current item and goes to target, which
		/// advances this context to keep it.
		/// </summary>
		public void Dispatch(IScriptOperation operation, PropStore operationInput, Dispatcher target) {
			operation.Execute(new ScriptContext(operationInput, objects, row => {
				current = row;
				target.ProcessRow(row);
			}));
		}
	}

	/// <summary>Puts the connection's properties into a request's item (its input is copied over them afterwards).</summary>
	internal static class InputMapper {
		public static void Apply(ScriptContext context, PropStore item) {
			DataConnection connection = context.GetObject("connection") as DataConnection;
			if (connection == null) {
				return;
			}
			foreach (string name in connection.ListConnectionPropertyNames()) {
				item.Set(name, connection.GetConnectionProperty(name));
			}
		}
	}
}
